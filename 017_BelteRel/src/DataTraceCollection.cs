/*
 * Names a list of trace elements and reports the list's count as Size. The XML it generates
 * carries only the Name attribute, not the elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using klibXMLAgent;

namespace BelteRel
{
	public class DataTraceCollection
	{
		public int Size
		{
			get
			{
				return TraceElements.Count;
			}
		}

		public string Name = "";
		/// <summary>
		/// Elements locate themselves by their position in this list, so reordering it changes each
		/// element's Index and saved XML element name.
		/// </summary>
		public List<DataTraceElement> TraceElements = new List<DataTraceElement>();

		public DataTraceCollection(string Name)
		{
			this.Name = Name;
		}

		public void LoadAttributesFromXML(XElement DataTraceCollectionXML, DeviceManager DeviceManager)
		{}
		public XElement GenerateXML()
		{
			XElement DataTraceCollectionXML = new XElement("DataTraceCollection");
			XMLAgent.SetAttribute(DataTraceCollectionXML, "Name", Name);
			return DataTraceCollectionXML;
		}
	}
}
