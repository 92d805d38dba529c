/*
 * Reads and writes editor colours and a code font as an XML file shaped Preferences > Editor >
 * Pref elements, each Pref carrying a name and value attribute. Colours are stored as "R, G, B"
 * text and the font as "Name, Size", using private helper pairs that format and parse those
 * strings in matching forms. Loading starts from built-in defaults, overrides each value named by
 * a recognised Pref, and then replaces Theme with a new EditorTheme. Saving builds a fresh
 * skeleton document, fills its Editor element from Theme and writes the file, so Theme must
 * already be set by loading or by SetThemeDefaults.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using TextColorizer;

namespace UiElements
{
    /// <summary>
    /// EditorPreferences contains the UI element's preferences. It reads
    /// and writes the editor theme as an Xml configuration file.
    /// Note that the path can contain environment variables.
    /// </summary>

    public class EditorPreferences
    {
        /// <summary>
        /// Null until LoadPreferenceFile or SetThemeDefaults assigns it; both build a new
        /// EditorTheme rather than changing the existing one.
        /// </summary>
        public EditorTheme Theme;

        /// <summary>
        /// Create and save a new preferences file in the specified Xml file.
        /// If there was already an existing file, it will be overwritten
        /// with the new file.
        /// </summary>
        /// <param name="filename">Full path of desired file.</param>
        static public void NewPreferenceFile(string filename)
        {
            EditorPreferences pref = new EditorPreferences();

            // Defaults must be set first, because SavePreferenceFile reads every value from Theme.
            pref.SetThemeDefaults();
            pref.SavePreferenceFile(filename);
        }

        /// <summary>
        /// Seek and read configuration file.
        /// </summary>
        /// <param name="filename">Name of desired file, including any environment variables.</param>
        public void LoadPreferenceFile(string filename)
        {
            XmlDocument prefDoc = new XmlDocument();
            // These starting values match SetThemeDefaults, so a file that omits some Pref entries
            // still yields a complete theme.
            Color fc = Color.Black;
            Color bc = Color.White;
            Color kw = Color.Blue;
            Color ml = Color.Magenta;
            Color dk = Color.Purple;
            Color cm = Color.Green;
            Color ex = Color.SlateBlue;
            Color qt = Color.Goldenrod;
            Font fn = new Font("Lucida Console", 10, FontStyle.Bold, GraphicsUnit.Point);

            // Load throws on a missing file or malformed XML; Theme is only assigned at the end,
            // so a failed load leaves the previous theme in place.
            prefDoc.Load(Environment.ExpandEnvironmentVariables(filename));

            // Parse preferences file as Xml.
            foreach (XmlNode docNode in prefDoc)
            {
                // Only a root element named "Preferences" is searched; the XML declaration and
                // other top-level nodes fall to default, and sibling sections other than "Editor"
                // are ignored.
                switch (docNode.Name)
                {
                    case "Preferences":
                        foreach (XmlNode prefNode in docNode.ChildNodes)
                        {
                            switch (prefNode.Name)
                            {
                                case "Editor":
                                    foreach (XmlNode node in prefNode.ChildNodes)
                                    {
                                        if (node.Name == "Pref")
                                        {
                                            // A Pref without a name attribute matches no case;
                                            // when a name appears twice, the later entry wins.
                                            switch (node.Attributes?["name"]?.Value ?? String.Empty)
                                            {
                                                case "ForeColor":
                                                    // A missing value attribute becomes an empty string,
                                                    // which GetColorFromString turns into Black rather
                                                    // than the default for that slot.
                                                    fc = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "BackColor":
                                                    bc = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "KeywordColor":
                                                    kw = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "MacroColor":
                                                    ml = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "PredefColor":
                                                    dk = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "CommentColor":
                                                    cm = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "ExtraColor":
                                                    ex = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "QuoteColor":
                                                    qt = GetColorFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                case "Font":
                                                    // As with colours, an empty or one-part value resets
                                                    // the font to Lucida Console 10 bold.
                                                    fn = GetFontFromString(node.Attributes?["value"]?.Value ?? String.Empty);
                                                    break;
                                                default: break;
                                            }
                                        }
                                    }
                                    break;
                                default: break;
                            }
                        }
                        break;
                    default: break;
                }

            }

            // The argument order puts background before foreground, the same order
            // SetThemeDefaults uses.
            Theme = new EditorTheme(bc, fc, kw, ml, dk, cm, ex, qt,fn);
        }

        /// <summary>
        /// Save the current preferences to a specified Xml file.
        /// </summary>
        /// <param name="filename"></param>
        public void SavePreferenceFile(string filename)
        {
            // The existing file is never read, so the save rewrites the whole file and drops
            // anything else it held.
            XmlDocument prefDoc = NewXmlSkeleton();

            // Parse preferences file as Xml.
            foreach (XmlNode docNode in prefDoc)
            {
                switch (docNode.Name)
                {
                    case "Preferences":
                        foreach (XmlNode prefNode in docNode.ChildNodes)
                        {
                            switch (prefNode.Name)
                            {
                                case "Editor":             
                                    // Replaces the Editor element's children with nine Pref
                                    // elements in a fixed order; loading matches on name, so the
                                    // order is not relied on.
                                    prefNode.InnerXml =
                                         NewPreferenceNode("ForeColor", ColorToRgbString(Theme.EditorForeColor)) +
                                         NewPreferenceNode("BackColor", ColorToRgbString(Theme.EditorBackColor)) +
                                         NewPreferenceNode("KeywordColor", ColorToRgbString(Theme.KeywordColor)) +
                                         NewPreferenceNode("MacroColor", ColorToRgbString(Theme.MacroColor)) +
                                         NewPreferenceNode("PredefColor", ColorToRgbString(Theme.PreDefColor)) +
                                         NewPreferenceNode("CommentColor", ColorToRgbString(Theme.CommentColor)) +
                                         NewPreferenceNode("ExtraColor", ColorToRgbString(Theme.ExtraCommentColor)) +
                                         NewPreferenceNode("QuoteColor", ColorToRgbString(Theme.LiteralColor)) +
                                         NewPreferenceNode("Font", FontToFontString(Theme.CodeFont));
                                    break;
                                default: break;
                            }
                        }
                        break;
                    default: break;
                }

            }

            // Environment variables are expanded on both load and save, so the same unexpanded
            // path works for either call.
            prefDoc.Save(Environment.ExpandEnvironmentVariables(filename));
        }

        static private XmlDocument NewXmlSkeleton()
        {
            XmlDocument prefDoc = new XmlDocument();
            // The skeleton provides the Preferences/Editor path that SavePreferenceFile walks to
            // find the element it fills.
            prefDoc.LoadXml("" +
                 "<?xml version=\"1.0\" encoding=\"utf-8\" ?>\r\n"+
                 "<Preferences>\r\n"+
                 "<Editor>\r\n"+
                 "</Editor>\r\n"+
                 "</Preferences>\r\n");
            return prefDoc;
        }

        static private Color GetColorFromString(string rgb)
        {
            Color c = Color.Black;
            // For "255, 128, 0" the parts are "255", " 128" and " 0"; int.TryParse accepts the
            // leading spaces, giving an RGB of 255, 128, 0.
            string[] args = rgb.Split(',');

            // Fewer than three parts, or any part that is not an integer, leaves Black; parts
            // after the third are ignored.
            if (args.Length > 2)
            {
                if (int.TryParse(args[0], out int r) &&
                    int.TryParse(args[1], out int g) &&
                    int.TryParse(args[2], out int b))
                {
                    // Color.FromArgb throws ArgumentException if a component is outside 0 to 255.
                    c = Color.FromArgb(r, g, b);
                }
            }

            return c;
        }

        static private Font GetFontFromString(string font)
        {
            Font fnt = new Font("Lucida Console", 10, FontStyle.Bold, GraphicsUnit.Point);
            // For "Consolas, 12" the name is "Consolas" and the size is 12; the style is always
            // bold and the unit is always points.
            string[] args = font.Split(',');

            if (args.Length > 1)
            {
                // The name part is used at size 10 first, so an unparsable size still keeps the
                // named font.
                fnt = new Font(args[0], 10, FontStyle.Bold, GraphicsUnit.Point);
                if (float.TryParse(args[1], out float sz))
                {
                    fnt = new Font(args[0], sz, FontStyle.Bold, GraphicsUnit.Point);
                }
            }

            return fnt;
        }

        static private string ColorToRgbString(Color color)
        {
            // The ", " separator matches the split in GetColorFromString; alpha is not written, so
            // loaded colours are always opaque.
            return color.R.ToString() + ", " + color.G.ToString() + ", " + color.B.ToString();
        }

        static private string FontToFontString(Font font)
        {
            // Style is not written; GetFontFromString applies Bold on every load regardless of the
            // saved font's style.
            return font.Name + ", " + font.Size.ToString();
        }

        static private string NewPreferenceNode(string name="", string value="")
        {
            // For example, ("Font", "Lucida Console, 10") gives <Pref name="Font" value="Lucida
            // Console, 10" />.
            return "<Pref name=\"" + name + "\" value=\"" + value + "\" />";
        }

        /// <summary>
        /// Create a default theme.
        /// </summary>
        private void SetThemeDefaults()
        {
            // Same colours and font as the starting values in LoadPreferenceFile, so a new file
            // and an empty load agree.
            Color cBlack = Color.Black;
            Color cWhite = Color.White;
            Color cBlue = Color.Blue;
            Color cMagenta = Color.Magenta;
            Color cPurple = Color.Purple;
            Color cGreen = Color.Green;
            Color cSlate = Color.SlateBlue;
            Color cGold = Color.Goldenrod;
            Font fnt = new Font("Lucida Console", 10, FontStyle.Bold, GraphicsUnit.Point);

            Theme = new EditorTheme(
               cWhite, cBlack, cBlue, cMagenta, cPurple, cGreen, cSlate, cGold,
               fnt);
        }


    }
}
