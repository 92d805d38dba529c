/*
 * Identifies a custom page by an optional device name, a container name and a page name. It
 * converts between these names and a delimited saved ID, and builds a readable path from them. The
 * actual page is resolved through the project manager on each read.
 */
using System.Linq;

namespace BelteRel
{
    public class PageLink
    {
        public string PageContainerDeviceName = "";
        public string PageContainerName = "";
        public string PageName = "";

        private ProjectManager ProjectManager;

        /// <summary>
        /// "(Exit)" counts as defined without any container and is never reported as broken.
        /// </summary>
        private bool SpecialDestination
        {
            get
            {
                return PageName == "(Exit)";
            }
        }

        public PageLink(ProjectManager ProjectManager, string PageContainerDeviceName, string PageContainerName, string PageName)
        {
            this.ProjectManager = ProjectManager;
            this.PageContainerDeviceName = PageContainerDeviceName;
            this.PageContainerName = PageContainerName;
            this.PageName = PageName;
        }

        /// <summary>
        /// Parses a saved ID: two parts are container and page, and three add the device in front.
        /// Any other count, or an empty ID, leaves all names empty.
        /// </summary>
        public PageLink(ProjectManager ProjectManager, string XMLID)
        {
            this.ProjectManager = ProjectManager;

            if (XMLID != "")
            {
                var XMLParts = XMLID.Split(new string[] { XMLDelimiter }, System.StringSplitOptions.None);
                if (XMLParts.Count() == 2)
                {
                    PageContainerName = XMLParts[0];
                    PageName = XMLParts[1];
                }
                else if (XMLParts.Count() == 3)
                {
                    PageContainerDeviceName = XMLParts[0];
                    PageContainerName = XMLParts[1];
                    PageName = XMLParts[2];
                }
            }
        }

        private static string XMLDelimiter = "|~|";

        public bool Defined
        {
            get
            {
                // && binds tighter than ||, so this is either the special exit or a link with both
                // container and page named.
                return SpecialDestination || !string.IsNullOrEmpty(PageContainerName) && !string.IsNullOrEmpty(PageName);
            }
        }

        public bool Undefined
        {
            get
            {
                return !Defined;
            }
        }

        public bool Broken
        {
            get
            {
                // Resolved on every read: true when the link is named but the project manager
                // returns no page for it.
                return Defined && !SpecialDestination && Page == null;
            }
        }

        public string XMLID
        {
            get
            {
                // Gives "Dev|~|Main|~|Home", or "Main|~|Home" without a device; the parser accepts
                // both forms.
                return (string.IsNullOrEmpty(PageContainerDeviceName) ? "" : PageContainerDeviceName + XMLDelimiter) + PageContainerName + XMLDelimiter + PageName;
            }
        }

        public string DisplayID
        {
            get
            {
                // Puts ">" only between adjacent non-empty names, e.g. "Dev>Main>Home" or
                // "Main>Home".
                return PageContainerDeviceName + (!(string.IsNullOrEmpty(PageContainerDeviceName) || string.IsNullOrEmpty(PageContainerName)) ? ">" : "") + PageContainerName + (!(string.IsNullOrEmpty(PageContainerName) || string.IsNullOrEmpty(PageName)) ? ">" : "") + PageName;
            }
        }

        public CustomPage Page
        {
            get
            {
                return ProjectManager.GetCustomPage(this);
            }
            // Copies the names from the page; a container with no parent device clears the device
            // name.
            set
            {
                PageContainerDeviceName = value.ParentContainer.ParentDevice == null ? "" : value.ParentContainer.ParentDevice.Name;
                PageContainerName = value.ParentContainer.Name;
                PageName = value.Name;
            }
        }
    }
}
