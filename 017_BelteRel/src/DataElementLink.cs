/*
 * Holds a reference to one data element by names and position rather than by object: device name,
 * container name, structure name and element index. Device and DataElement look the element up
 * again through the DeviceManager on every read, so a link keeps working across reloads but must
 * have its DeviceName changed when a device is renamed. XMLID joins the four parts with a
 * delimiter, and the string constructor splits them back, so links can round-trip through project
 * XML. An empty name or a negative index makes every ID string empty.
 */
using System;
using System.Linq;

namespace BelteRel
{
    public class DataElementLink
    {
        /// <summary>
        /// Used only to resolve DeviceName; when it is null, Device and DataElement both return
        /// null.
        /// </summary>
        private DeviceManager DeviceManager = null;

        /// <summary>
        /// A name that itself contains this sequence splits into more than four parts, and the
        /// XMLID constructor rejects it.
        /// </summary>
        private static string XMLDelimiter = "|~|";
        public string DeviceName = "";
        public string ContainerName = "";
        public string StructureName = "";
        /// <summary>
        /// -1 marks an unset link; each ID property treats a negative index as incomplete and
        /// returns "".
        /// </summary>
        public int ElementIndex = -1;

        public string strElementIndex { get { return (ElementIndex < 0) ? "" : ElementIndex.ToString(); } }
        /// <summary>
        /// Pads to eight digits so that text order matches number order: index 3 becomes 00000003
        /// and sorts before 00000012, whereas plain text would put 12 before 3.
        /// </summary>
        private string strSortableElementIndex { get { return (ElementIndex < 0) ? "" : ElementIndex.ToString("D8"); } }
        /// <summary>
        /// Example: device Pump, container Main, structure Params and index 3 give
        /// Pump-Main:Params[3].
        /// </summary>
        public string LinkID { get { return (string.IsNullOrEmpty(DeviceName) || string.IsNullOrEmpty(ContainerName) || string.IsNullOrEmpty(StructureName) || ElementIndex < 0) ? "" : DeviceName + "-" + ContainerName + ":" + StructureName + "[" + strElementIndex + "]"; } }
        public string SortableLinkID { get { return (string.IsNullOrEmpty(DeviceName) || string.IsNullOrEmpty(ContainerName) || string.IsNullOrEmpty(StructureName) || ElementIndex < 0) ? "" : DeviceName + "-" + ContainerName + ":" + StructureName + "[" + strSortableElementIndex + "]"; } }
        /// <summary>
        /// Leaves out the device name, so links to the same position on two devices have the same
        /// short ID.
        /// </summary>
        public string ShortLinkID { get { return (string.IsNullOrEmpty(ContainerName) || string.IsNullOrEmpty(StructureName) || ElementIndex < 0) ? "" : ContainerName + ":" + StructureName + "[" + strElementIndex + "]"; } }
        public string XMLID { get { return (string.IsNullOrEmpty(DeviceName) || string.IsNullOrEmpty(ContainerName) || string.IsNullOrEmpty(StructureName) || ElementIndex < 0) ? "" : DeviceName + XMLDelimiter + ContainerName + XMLDelimiter + StructureName + XMLDelimiter + strElementIndex; } }

        /// <summary>
        /// Compares XMLID strings, so two links that each have an empty part both give "" and
        /// compare equal.
        /// </summary>
        public bool Equals(DataElementLink LinkToCompare)
        {
            return LinkToCompare.XMLID == XMLID;
        }

        public KnightDevice Device
        {
            get
            {
                return DeviceManager?.GetDevice(DeviceName);
            }
        }

        public DataElement DataElement
        {
            get
            {
                return Device?.GetDataElement(ContainerName, StructureName, ElementIndex);
            }
            set
            {
                // Assigning null is logged, and the link keeps its current target.
                if (value == null)
                {
                    DeviceManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElementLink.DataElement", "Attempted to set value to null");
                    return;
                }

                DeviceName = value.ParentDevice.Name;
                ContainerName = value.ParentContainer.Name;
                StructureName = value.ParentStructure.Name;
                // Index is the element's position in its parent's list at this moment; later
                // reordering of that list does not update the link.
                ElementIndex = value.Index;
            }
        }

        public DataElementLink(DeviceManager DeviceManager)
        {
            this.DeviceManager = DeviceManager;
        }

        public DataElementLink(DeviceManager DeviceManager, string DeviceName, string ContainerName, string StructureName, int ElementIndex)
        {
            this.DeviceManager = DeviceManager;

            // If any name is empty, nothing is stored: the link keeps its defaults, including
            // index -1, and the error is logged.
            if (!string.IsNullOrEmpty(DeviceName) && !string.IsNullOrEmpty(ContainerName) && !string.IsNullOrEmpty(StructureName))
            {
                this.DeviceName = DeviceName;
                this.ContainerName = ContainerName;
                this.StructureName = StructureName;
                this.ElementIndex = ElementIndex;
                return;
            }

            DeviceManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElementLink Constructor", "Null argument provided to constructor");
        }

        public DataElementLink(DeviceManager DeviceManager, string XMLID)
        {
            this.DeviceManager = DeviceManager;

            try
            {
                if (string.IsNullOrEmpty(XMLID))
                    throw new Exception("Empty XML ID string");

                // Example: "Pump|~|Main|~|Params|~|3" gives four parts with index 3, while
                // "Pump|~|Main|~|Params" gives three parts and is rejected.
                string[] Elements = XMLID.Split(new string[] { XMLDelimiter }, StringSplitOptions.None);
                if (Elements.Count() != 4)
                    throw new Exception("Invalid number of ID elements");

                DeviceName = Elements[0];
                ContainerName = Elements[1];
                StructureName = Elements[2];

                // TryParse writes straight into ElementIndex and leaves 0 there on failure; the
                // catch block then resets it to -1.
                if (!int.TryParse(Elements[3], out ElementIndex))
                    throw new Exception("Invalid index");
            }
            catch (Exception e)
            {
                // Any failure clears all four fields, so a partly parsed ID never leaves a
                // half-filled link.
                DeviceName = "";
                ContainerName = "";
                StructureName = "";
                ElementIndex = -1;

                DeviceManager.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElementLink Constructor", e.Message);
            }
        }

        public DataElementLink(DeviceManager DeviceManager, DataElement DataElement)
        {
            this.DeviceManager = DeviceManager;

            // A null element leaves the link at its defaults and, unlike the other constructors,
            // writes no log entry.
            if (DataElement != null)
            {
                DeviceName = DataElement.ParentDevice.Name;
                ContainerName = DataElement.ParentContainer.Name;
                StructureName = DataElement.ParentStructure.Name;
                ElementIndex = DataElement.Index;
            }
        }
    }
}
