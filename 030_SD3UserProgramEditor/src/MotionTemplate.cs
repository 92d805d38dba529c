/*
 * Builds motion templates from an XML file: each MotionTemplate element becomes an object whose
 * fields come from its child Attribute elements, keyed by their name attribute, with defaults
 * filling anything absent. FindMotion picks a template by name, falling back to the template whose
 * name is the empty string and then to an all-default one. A failed load is shown in a message
 * box, and the method returns whatever templates were collected before the failure.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace SD3UserProgramEditor
{
    public class MotionTemplate
    {
        public string? MotionName;
        public string? MotionType;
        public string? Enabled;
        public string? WorkClr;
        public string? WorkManualPB;
        public string? WorkAutoStart;
        public string? HomeClr;
        public string? HomeManualPB;
        public string? HomeAutoStart;

        /// <summary>
        /// A null node yields a template made only of defaults: the name "None" and every flag "0".
        /// </summary>
        public MotionTemplate(XmlNode? node = null)
        {
            MotionName = GetMotionName(node);
            // This default matches MotionType.MotionString when that class uses its own default
            // labels.
            MotionType = GetAttributeValue(node, "MotionType") ?? "Work/Home/AtWorkPos/AtHomePos";
            Enabled = GetAttributeValue(node, "Enabled") ?? "0";
            WorkClr = GetAttributeValue(node, "WorkClr") ?? "0";
            WorkManualPB = GetAttributeValue(node, "WorkManualPB") ?? "0";
            WorkAutoStart = GetAttributeValue(node, "WorkAutoStart") ?? "0";
            HomeClr = GetAttributeValue(node, "HomeClr") ?? "0";
            HomeManualPB = GetAttributeValue(node, "HomeManualPB") ?? "0";
            HomeAutoStart = GetAttributeValue(node, "HomeAutoStart") ?? "0";
        }



        public static List<MotionTemplate> LoadMotionTemplates(string fname)
        {
            List<MotionTemplate> templs = new List<MotionTemplate>();

            XmlDocument motiontemplates = new XmlDocument();

            try
            {
                motiontemplates.Load(fname);

                // The "//" path matches MotionTemplate elements at any depth, not only directly
                // under the root.
                XmlNodeList mtlist = motiontemplates.SelectNodes("//MotionTemplate");
                foreach (XmlNode mt in mtlist)
                {
                    templs.Add(new MotionTemplate(mt));
                }
            }
            catch (Exception e)
            {
                MessageBox.Show("Error opening motion template file: " + e.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return templs;
        }

        /// <summary>
        /// Recursion goes at most one level: an unmatched name retries with the empty string, and
        /// an unmatched empty string returns a fresh default template. Example: "Clamp", with no
        /// "Clamp" entry and no empty-named entry, gives a template named "None".
        /// </summary>
        public static MotionTemplate FindMotion(string name, List<MotionTemplate> motions)
        {
            foreach (MotionTemplate mt in motions)
            {
                if (mt.MotionName == name) return mt;
            }

            if (name == string.Empty)
                return new MotionTemplate(null);
            else
                return FindMotion(string.Empty, motions);
        }


        private string? GetAttributeValue(XmlNode? node, string name)
        {
            if (node?.ChildNodes != null)
            {
                foreach (XmlNode xn in node.ChildNodes)
                {
                    // The first child Attribute element whose name matches wins, and other kinds
                    // of child element are skipped.
                    if ((xn?.Name ?? string.Empty) == "Attribute" &&
                        (xn?.Attributes?["name"]?.Value ?? string.Empty) == name)
                    {
                        return xn.Attributes["value"].Value;
                    }

                }
            }

            return null;

        }



        private string? GetMotionName(XmlNode? node)
        {
            return node?.Attributes?["name"]?.Value?.ToString() ?? "None";
        }
        
        
    }
}
