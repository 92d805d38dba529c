/*
 * Represents one trace in a DataTraceCollection: a data element link, a colour, an optional edited
 * description, and the plotted points with their tracked extremes. Its position in the parent's
 * list supplies both its Index and its XML element name, so reordering the list changes how it is
 * saved. Loading reads either the split link attributes of V1_0 files or a single link ID,
 * depending on the file version. Saving writes the single-ID form.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;
using OxyPlot;
using System.Linq;
using klibXMLAgent;

namespace BelteRel
{
	public class DataTraceElement
	{
		private DeviceManager DeviceManager;

		public DataTraceCollection ParentCollection;

		public int Index
		{
			get
			{
				// This is a linear search by reference and returns -1 if the element is not in its
				// parent's list.
				return ParentCollection.TraceElements.IndexOf(this);
			}
		}

		public DataElementLink DataLink = null;
		public Color TraceColor = Color.Black;
		/// <summary>
		/// Empty means the description has not been edited, so the linked element's own description
		/// is displayed instead.
		/// </summary>
		public string Description_File = "";   /* Only saved in project file if description has been edited. */
		public string Description_Display
		{
			get
			{
				if(Description_File == "")
				{
					// A broken link with no edited description gives an empty text.
					return DataLink.DataElement?.Description ?? "";
				}
				else
				{
					return Description_File;
				}
			}
		}

		public List<DataPoint> DataPoints = new List<DataPoint>();
		public bool Active = true;
		public double MinValue = 0;
		public double MinValueTime = 0;
		public double MaxValue = 0;
		public double MaxValueTime = 0;
		/// <summary>
		/// Ties keep the earlier point because the comparison is strict. For example, (0,5), (1,2),
		/// (2,2) gives MinValue 2 at time 1. An empty list leaves the previous values untouched.
		/// </summary>
		public void UpdateMinValue()
		{
			if(DataPoints.Count > 0)
			{
				DataPoint MinDataPoint = DataPoints.Aggregate((agg, next) => (next.Y < agg.Y) ? next : agg);
				MinValue = MinDataPoint.Y;
				MinValueTime = MinDataPoint.X;
			}
		}
		/// <summary>
		/// On ties the earlier point wins, as in UpdateMinValue. An empty list leaves MaxValue and
		/// MaxValueTime as they were.
		/// </summary>
		public void UpdateMaxValue()
		{
			if(DataPoints.Count > 0)
			{
				DataPoint MaxDataPoint = DataPoints.Aggregate((agg, next) => (next.Y > agg.Y) ? next : agg);
				MaxValue = MaxDataPoint.Y;
				MaxValueTime = MaxDataPoint.X;
			}
		}

		public DataTraceElement(DataTraceCollection ParentCollection, DeviceManager DeviceManager)
		{
			this.ParentCollection = ParentCollection;
			this.DeviceManager = DeviceManager;
			// Starts with a link built from the device manager alone, so DataLink is non-null
			// before any XML is loaded.
			DataLink = new DataElementLink(DeviceManager);
		}

		public void LoadAttributesFromXML(XElement DataTraceElementXML, KSPVersion Version)
		{
			Description_File = XMLAgent.GetAttribute(DataTraceElementXML, "Description");
			TraceColor = Utilities.ColorFromStringARGB(XMLAgent.GetAttribute(DataTraceElementXML, "TraceColor"));

			switch(Version)
			{
				case KSPVersion.V1_0:
				{
					string LinkDevice = XMLAgent.GetAttribute(DataTraceElementXML, "DataLinkDevice");
					string LinkContainer = XMLAgent.GetAttribute(DataTraceElementXML, "DataLinkContainer");
					string LinkStructure = XMLAgent.GetAttribute(DataTraceElementXML, "DataLinkStructure");
					int LinkIndex = Utilities.IntFromString(XMLAgent.GetAttribute(DataTraceElementXML, "DataLinkIndex"));
					DataLink = new DataElementLink(DeviceManager, LinkDevice, LinkContainer, LinkStructure, LinkIndex);
					break;
				}
				// Unknown versions fall into the single-ID branch together with V1_1 to V1_5.
				default:
				case KSPVersion.V1_1:
				case KSPVersion.V1_2:
				case KSPVersion.V1_3:
				case KSPVersion.V1_4:
				case KSPVersion.V1_5:
				{
					string LinkID = XMLAgent.GetAttribute(DataTraceElementXML, "DataLink");

					// With a missing or empty DataLink attribute, the constructor's unlinked
					// default is kept.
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
			// The element name is the list position with a leading underscore, for example "_2"
			// for the third trace, since XML names cannot start with a digit.
			XElement DataTraceElementXML = new XElement("_" + Index);
			XMLAgent.SetAttribute(DataTraceElementXML, "Description", Description_File);
			XMLAgent.SetAttribute(DataTraceElementXML, "TraceColor", Utilities.StringARGBFromColor(TraceColor));
			XMLAgent.SetAttribute(DataTraceElementXML, "DataLink", DataLink?.XMLID);
			return DataTraceElementXML;
		}
	}
}
