using System.Text;
using System.Xml;

namespace cyvilixXMLAgent
{
    /// <summary>
    /// XML helpers of the console tools.
    /// </summary>
    public static class XMLAgent
    {
        /// <summary>
        /// Turns free text such as a prompt into a valid XML name: characters a name cannot hold
        /// become '_', and a name that cannot start with its first character gets a leading '_'.
        /// "Backup file path" gives "Backup_file_path"; "2nd value" gives "_2nd_value".
        /// </summary>
        public static string GenerateXMLSafeName(string Name)
        {
            StringBuilder safeName = new StringBuilder();
            foreach (char c in Name ?? "")
            {
                safeName.Append(XmlConvert.IsNCNameChar(c) ? c : '_');
            }
            if (safeName.Length == 0 || !XmlConvert.IsStartNCNameChar(safeName[0]))
            {
                safeName.Insert(0, '_');
            }
            return safeName.ToString();
        }
    }
}
