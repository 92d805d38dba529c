/*
 * Represents one quick-view entry, pointing to a data element through a link, with an optional
 * edited description. It knows the list that holds it, and its position there supplies its XML
 * element name. Loading reads split link attributes for V1_0 files and a single link ID otherwise,
 * and saving writes the single-ID form.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using klibXMLAgent;

namespace BelteRel
{
	public class QuickViewElement
	{
		private DeviceManager DeviceManager;

		public List<QuickViewElement> ParentCollection = null;
		public int Index
		{
			get
			{
				// This is a linear search by reference and returns -1 if the entry is missing from
				// its list.
				return ParentCollection.IndexOf(this);
			}
		}

		public DataElementLink DataLink = null;

		public string Description_File = "";   /* Only saved in project file if description has been edited. */
		public string Description_Display
		{
			get
			{
				if(Description_File == "")
				{
					// An unresolved link with no edited description displays an empty string.
					return DataLink.DataElement == null ? "" : DataLink.DataElement.Description;
				}
				else
				{
					return Description_File;
				}
			}
		}

		public QuickViewElement(List<QuickViewElement> ParentCollection, DeviceManager DeviceManager)
		{
			this.ParentCollection = ParentCollection;
			this.DeviceManager = DeviceManager;
			// Starts with an unlinked link, which loading replaces only when a link is stored.
			DataLink = new DataElementLink(DeviceManager);
		}

		public void LoadAttributesFromXML(XElement QuickViewXML, KSPVersion Version)
		{
			Description_File = XMLAgent.GetAttribute(QuickViewXML, "Description");

			switch(Version)
			{
				case KSPVersion.V1_0:
				{
					string LinkDevice = XMLAgent.GetAttribute(QuickViewXML, "DataLinkDevice");
					string LinkContainer = XMLAgent.GetAttribute(QuickViewXML, "DataLinkContainer");
					string LinkStructure = XMLAgent.GetAttribute(QuickViewXML, "DataLinkStructure");
					int LinkIndex = Utilities.IntFromString(XMLAgent.GetAttribute(QuickViewXML, "DataLinkIndex"));
					DataLink = new DataElementLink(DeviceManager, LinkDevice, LinkContainer, LinkStructure, LinkIndex);
					break;
				}
				// Unknown versions are read like V1_1 to V1_5, as a single DataLink attribute.
				default:
				case KSPVersion.V1_1:
				case KSPVersion.V1_2:
				case KSPVersion.V1_3:
				case KSPVersion.V1_4:
				case KSPVersion.V1_5:
				{
					string LinkID = XMLAgent.GetAttribute(QuickViewXML, "DataLink");

					// A missing or empty ID keeps the constructor's unlinked default.
					if(string.IsNullOrEmpty(LinkID) == false)
					{
						DataLink = new DataElementLink(DeviceManager, LinkID);
					}
					break;
				}
			}
		}
		public XElement GenerateXML()
		{
			// The element name is the list position with a leading underscore, for example "_0"
			// for the first entry.
			XElement QuickViewXML = new XElement("_" + Index);
			XMLAgent.SetAttribute(QuickViewXML, "Description", Description_File);
			XMLAgent.SetAttribute(QuickViewXML, "DataLink", DataLink?.XMLID);
			return QuickViewXML;
		}
	}
}
