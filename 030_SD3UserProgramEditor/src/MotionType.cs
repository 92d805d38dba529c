/*
 * Loads MotionType elements from an XML file, and each one reads its four position labels straight
 * from the element's own attributes rather than from child elements. Missing attributes take
 * default labels, and MotionString joins the four labels with slashes. Load errors appear in a
 * message box, and the method returns the types read so far.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

namespace SD3UserProgramEditor
{
    public class MotionType
    {
        private string work, home, atwork, athome;


        /// <summary>
        /// A null node gives all four default labels.
        /// </summary>
        public MotionType(XmlNode? node = null)
        {
            work = GetAttributeValue(node, "work") ?? "Work";
            home = GetAttributeValue(node, "home") ?? "Home";
            atwork = GetAttributeValue(node, "atwork") ?? "AtWorkPos";
            athome = GetAttributeValue(node, "athome") ?? "AtHomePos";

        }

        public string MotionString
        {
            get
            {
                // The order is fixed as work, home, atwork, athome, so the defaults give
                // "Work/Home/AtWorkPos/AtHomePos".
                return work + "/" + home + "/" + atwork + "/" + athome;
            }
        }

        public static List<MotionType> LoadMotionTypes(string fname)
        {
            List<MotionType> templs = new List<MotionType>();

            XmlDocument motiontypes = new XmlDocument();

            try
            {
                motiontypes.Load(fname);

                XmlNodeList mtlist = motiontypes.SelectNodes("//MotionType");
                foreach (XmlNode mt in mtlist)
                {
                    templs.Add(new MotionType(mt));
                }
            }
            catch (System.Exception e)
            {
                MessageBox.Show("Error opening motion template file: " + e.Message, "Import Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return templs;
        }



        private static string? GetAttributeValue(XmlNode? node, string name)
        {
            return node?.Attributes?[name]?.Value ?? null;
        }


    }
}
