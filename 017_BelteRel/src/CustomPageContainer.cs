using System.Collections.Generic;
using System.Xml.Linq;

namespace BelteRel
{
    /// <summary>
    /// CustomPageContainer ojects group multiple custom pages.  CustomPageContainers are two general types: HMI or Standard page containers.
    /// • Standard page containers function as independent containers that can hold many pages, but have no inputs or outputs
    /// • HMI page containers are associated with a device and contain their own input/output data links 
    /// 
    /// All CustomPages are housed within a single CumstomPageContainer
    /// </summary>
    public class CustomPageContainer
    {
        #region Public Fields
        /// <summary>
        /// Used for searching / sorting
        /// </summary>
        public string IDTag { get { return (ParentDevice == null ? Name : ParentDevice.Name + ">" + Name); } }
        /// <summary>
        /// Null until a caller sets it, so CustomPage size setters on an HMI page rely on it being
        /// assigned before they log.
        /// </summary>
        public WorkspaceManager WorkspaceManager = null;
        public CustomPageContainerType Type = CustomPageContainerType.Standard;
        /// <summary>
        /// Stays null for Standard containers. IDTag and AssignToParentDevice are the only shown
        /// users.
        /// </summary>
        public KnightDevice ParentDevice = null;
        /// <summary>
        /// The collection of pages that this container holds.
        /// </summary>
        public List<CustomPage> Pages = new List<CustomPage>();
        public string Name = "";
        /// <summary>
        /// Null means no start page has been chosen. It is written to and read from XML only for
        /// HMI containers.
        /// </summary>
        public string StartPageName = null;
        /// <summary>
        /// Read by every page of an HMI container in place of the page's own size, so changing it
        /// resizes all of those pages together.
        /// </summary>
        public int Width = 1920;
        public int Height = 1080;

        #endregion



        public CustomPageContainer(WorkspaceManager WorkspaceManager, string Name, CustomPageContainerType Type)
        {
            this.WorkspaceManager = WorkspaceManager;
            this.Name = Name;
            this.Type = Type;
        }

        #region Derived Properties
        /// <summary>
        /// Built fresh on every read by flattening each page's links in page order. Adding to the
        /// returned list never changes any page.
        /// </summary>
        public List<DataElementLink> AllDataLinks
        {
            get
            {
                List<DataElementLink> AllDataLinks = new List<DataElementLink> { };

                foreach (CustomPage Page in Pages)
                    AllDataLinks.AddRange(Page.AllDataLinks);

                return (AllDataLinks);
            }
        }
        public List<PageLink> AllNavigationLinks
        {
            get
            {
                List<PageLink> NavigationLinks = new List<PageLink> { };

                foreach (CustomPage Page in Pages)
                    NavigationLinks.AddRange(Page.AllNavigationLinks);

                return (NavigationLinks);
            }
        }


        #endregion

        /// <summary>
        /// Link a CustomPageContainer to its parent KnightDevice.  Only HMI-type containers may share this relationship.
        /// </summary>
        /// <param name="ParentDevice">The parent device to assign to this container.</param>
        public void AssignToParentDevice(KnightDevice ParentDevice)
        {
            // No type check is made here, so a Standard container can also be given a parent
            // device. IDTag then gains the "Device>" prefix.
            this.ParentDevice = ParentDevice;
        }

        #region XML Serialization Methods
        /// <summary>
        /// Read attributes from a sub-node of the XML that represents a CustomPageContainer object.
        /// </summary>
        /// <param name="CustomPageXML">The XML node of the full XML document that represents this CustomPageContainer.  Specifically,
        /// it is the == <HMIPage> or <StandardPage> == tag that indicates the start of this page.</param>
        public void LoadAttributesFromXML(XElement CustomPageXML)
        {
            // Standard containers keep their defaults of 1920 by 1080 and a null start page,
            // because their pages carry their own size.
            if (Type == CustomPageContainerType.HMI)
            {
                StartPageName = klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "StartPage");
                // Whatever IntFromString returns for a missing or malformed attribute becomes the
                // size of every page in this container.
                Width = Utilities.IntFromString(klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "Width"));
                Height = Utilities.IntFromString(klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "Height"));
            }
        }
        /// <summary>
        /// Generate an XML element to represent this data in XML serialization.
        /// </summary>
        /// <returns>Generated XML</returns>
        public XElement GenerateXML()
        {
            // The element name tells the container type when read back, because Type is not
            // written as an attribute.
            WorkspaceNodeType NodeType = WorkspaceNodeType.StandardPageContainer;
            if (Type == CustomPageContainerType.HMI)
                NodeType = WorkspaceNodeType.HMIPageContainer;

            XElement MotionPageXML = new XElement(Utilities.StringFromWorkspaceNodeType(NodeType));
            klibXMLAgent.XMLAgent.SetAttribute(MotionPageXML, "Name", Name);

            if (Type == CustomPageContainerType.HMI)
            {
                // StartPageName may be null here when no start page was set.
                klibXMLAgent.XMLAgent.SetAttribute(MotionPageXML, "StartPage", StartPageName);
                klibXMLAgent.XMLAgent.SetAttribute(MotionPageXML, "Width", Width.ToString());
                klibXMLAgent.XMLAgent.SetAttribute(MotionPageXML, "Height", Height.ToString());
            }

            return (MotionPageXML);
        }
        #endregion
    }
}
