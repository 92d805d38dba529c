using Knight;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Linq;

namespace BelteRel
{
    /// <summary>
    /// A CustomPage object functions as a single page within a HMI application.  It contains zero or more elements.
    /// </summary>
    public class CustomPage
    {
        #region Constructor
        public CustomPage(CustomPageContainer ParentContainer, string Name)
        {
            this.ParentContainer = ParentContainer;
            this.Name = Name;
        }

        #endregion


        public CustomPageContainer ParentContainer;
        /// <summary>
        /// Used to identify this tree node in selections and for searching/sorting
        /// </summary>
        public string SelectionID { get { return ("Page:" + Name); } }

        #region Custom Properties
        /// <summary>
        /// Used only when the parent container is Standard. For HMI pages these stay at 100 and are
        /// ignored.
        /// </summary>
        private int PageWidth = 100;
        private int PageHeight = 100;
        /// <summary>
        /// Get the width of this page.  If the page is part of an HMI container, then the width of the page will always be
        /// the width of the HMI page.  Standard pages are allowed to have individual, unique sizes.
        /// </summary>
        public int Width
        {
            // ParentContainer must be non-null. The container type is checked on every read, so
            // pages follow a change to it at once.
            get { return (ParentContainer.Type == CustomPageContainerType.HMI ? ParentContainer.Width : PageWidth); }
            set
            {
                // On an HMI page the value is dropped and an error is logged through
                // WorkspaceManager. The call throws if the container has no WorkspaceManager.
                if (ParentContainer.Type == CustomPageContainerType.Standard)
                    PageWidth = value;
                else
                    ParentContainer.WorkspaceManager.AddDebugEntry("Error", "CustomPage.Width", "Size can not be set for a HMI page.");
            }
        }
        /// <summary>
        /// Get the height of this page.  If the page is part of an HMI container, then the height of the page will always be
        /// the height of the HMI page.  Standard pages are allowed to have individual, unique sizes.
        /// </summary>
        public int Height
        {
            get { return (ParentContainer.Type == CustomPageContainerType.HMI ? ParentContainer.Height : PageHeight); }
            set
            {
                if (ParentContainer.Type == CustomPageContainerType.Standard)
                    PageHeight = value;
                else
                    ParentContainer.WorkspaceManager.AddDebugEntry("Error", "CustomPage.Height", "Size can not be set for a HMI page.");
            }
        }

        #endregion

        #region Fields
        public List<CustomPageElement> Elements = new List<CustomPageElement> { };
        public string Name = "";
        public string PageID = "0";
        public int TimerCount = 0;
        public Color BackgroundColor = Color.White;
        /// <summary>
        /// Placeholder image, so the background is non-null until an image is loaded or assigned.
        /// </summary>
        public NamedImage BackgroundImage = new NamedImage("", "", null);
        #endregion



        #region Derived Properties
        /// <summary>
        /// These link properties each build a new list on every read by concatenating element lists
        /// in element order. Repeated reads during evaluation allocate each time.
        /// </summary>
        public List<DataElementLink> InputDataLinks
        {
            get
            {
                List<DataElementLink> AllDataLinks = new List<DataElementLink> { };

                foreach (CustomPageElement Element in Elements)
                    AllDataLinks.AddRange(Element.InputDataLinks);

                return (AllDataLinks);
            }
        }
        public List<DataElementLink> ActiveInputDataLinks
        {
            get
            {
                List<DataElementLink> AllDataLinks = new List<DataElementLink> { };

                foreach (CustomPageElement Element in Elements)
                    AllDataLinks.AddRange(Element.ActiveInputDataLinks);

                return (AllDataLinks);
            }
        }
        public List<DataElementLink> OutputDataLinks
        {
            get
            {
                List<DataElementLink> AllDataLinks = new List<DataElementLink> { };

                foreach (CustomPageElement Element in Elements)
                    AllDataLinks.AddRange(Element.OutputDataLinks);

                return (AllDataLinks);
            }
        }
        public List<DataElementLink> AllDataLinks
        {
            get
            {
                List<DataElementLink> AllDataLinks = new List<DataElementLink> { };

                foreach (CustomPageElement Element in Elements)
                    AllDataLinks.AddRange(Element.AllDataLinks);

                return (AllDataLinks);
            }
        }
        public List<PageLink> AllNavigationLinks
        {
            get
            {
                List<PageLink> NavigationLinks = new List<PageLink> { };

                foreach (CustomPageElement Element in Elements)
                    NavigationLinks.AddRange(Element.AllNavigationLinks);

                return (NavigationLinks);
            }
        }


        #endregion

        /// <summary>
        /// Reset the page to make it come online afresh.
        /// </summary>
        public void Reset()
        {
            // Restarts the page's timer count, which shift expressions use as the timer input,
            // before each element resets its own state.
            TimerCount = 0;

            foreach (CustomPageElement Element in Elements)
                Element.Reset();
        }


        #region XML Serialization Methods
        /// <summary>
        /// Read attributes from a sub-node of the XML that represents a CustomPage object.
        /// </summary>
        /// <param name="CustomPageXML">The XML node of the full XML document that represents this CustomPage.  Specifically,
        /// it is the == <CustomPage> == tag that indicates the start of this page.</param>
        public void LoadAttributesFromXML(XElement CustomPageXML, ImageManager ImageManager)
        {
            PageID = klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "PageID");
            // A missing or empty PageID attribute is normalised to "0", matching the field
            // default, so saved files always round-trip a value.
            PageID = PageID == "" ? "0" : PageID;
            BackgroundColor = Utilities.ColorFromStringARGB(klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "BackgroundColor"));
            // The local variable hides the field. When the image is not found, the existing
            // placeholder is kept rather than set to null.
            NamedImage BackgroundImage = ImageManager.GetImage(klibXMLAgent.XMLAgent.GetAttribute(CustomPageXML, "BackgroundImage"));
            if (BackgroundImage != null)
                this.BackgroundImage = BackgroundImage;
            
            // Size is loaded only for Standard pages. HMI pages take their size from the
            // container, and the setter would log an error if called here.
            if (ParentContainer.Type == CustomPageContainerType.Standard)
            {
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
            XElement CustomPageXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.CustomPage));
            klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "Name", Name);
            klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "PageID", PageID);
            klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "BackgroundColor", Utilities.StringARGBFromColor(BackgroundColor));
            // The placeholder image writes its empty name, which on load looks up an image by that
            // name.
            klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "BackgroundImage", BackgroundImage?.Name);

            if (ParentContainer.Type == CustomPageContainerType.Standard)
            {
                // Written only for Standard pages, matching LoadAttributesFromXML. HMI page size
                // lives on the container element.
                klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "Width", Width.ToString());
                klibXMLAgent.XMLAgent.SetAttribute(CustomPageXML, "Height", Height.ToString());
            }

            return (CustomPageXML);
        }
        #endregion
    }
}
