using System.Xml.Linq;

namespace klibXMLAgent
{
    /// <summary>
    /// Reads and writes XML attributes by name; called both as static methods and as XElement
    /// extensions.
    /// </summary>
    public static class XMLAgent
    {
        /// <summary>
        /// The attribute's value, or "" when the element has no attribute of that name.
        /// </summary>
        public static string GetAttribute(this XElement Element, string Name)
        {
            XAttribute Attribute = Element.Attribute(Name);
            return Attribute == null ? "" : Attribute.Value;
        }

        /// <summary>
        /// Adds or replaces the attribute; a null value is written as "", so it reads back as
        /// GetAttribute gives a missing one.
        /// </summary>
        public static void SetAttribute(this XElement Element, string Name, string Value)
        {
            Element.SetAttributeValue(Name, Value ?? "");
        }
    }
}
