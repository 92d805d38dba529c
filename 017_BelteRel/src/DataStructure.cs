/*
 * Models one named structure in a container, of one of two types. An Array structure's elements
 * share one address, data type and set of display settings, and each element uses one slot of a
 * single client buffer. A Collection structure's elements carry their own settings. Size keeps the
 * element list at exactly that length. Each change to Size, Address or DataType rebuilds the
 * client data of the structure and then of each element. XML load and save skip the array-only
 * settings for collections.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using BelneNo;
using klibXMLAgent;

namespace BelteRel
{
    public class DataStructure
    {
        public DataStructureContainer ParentContainer;
        public KnightDevice ParentDevice { get { return ParentContainer.ParentDevice; } }
        public List<DataElement> DataElements = new List<DataElement>();
        /// <summary>
        /// Built only for Array structures; each element takes the entry of its Buffer at its own
        /// index.
        /// </summary>
        public DriveVar ClientData = null;

        public string Name = "";
        public string PageID = "0";
        public DataStructureType Type = DataStructureType.Array;
        public bool CommitRequired = false;

        private int StructSize = 0;
        /// <summary>
        /// Values of zero or less are ignored, so the previous size and elements stay.
        /// </summary>
        public int Size { get { return StructSize; }
            set
            {
                if (value > 0)
                {
                    StructSize = value;

                    if (StructSize < DataElements.Count)
                    {
                        // Shrinking drops elements from the end: going from 4 to 2 removes
                        // positions 2 and 3, so the remaining elements keep their indexes.
                        DataElements.RemoveRange(StructSize, DataElements.Count - StructSize);
                    }
                    else if (StructSize > DataElements.Count)
                    {
                        while (DataElements.Count < StructSize)
                        {
                            // Growing appends new elements; going from 2 to 5 adds three.
                            DataElements.Add(new DataElement(this));
                        }
                    }

                    // Runs after the resize, so every element, new ones included, is rebuilt
                    // against a buffer of the new length.
                    InitializeClientData();
                }
            }
        }

        private string StructAddress = "";
        public string Address { get { return StructAddress; }
            set
            {
                StructAddress = value;
                InitializeClientData();
            }
        }

        private DataType StructDataType = DataType.Float;
        public DataType DataType { get { return StructDataType; }
            set
            {
                StructDataType = value;
                InitializeClientData();
            }
        }

        public DataAccessLevel Access = DataAccessLevel.RW;
        public string DisplayFormat = "Decimal";
        public DataInputStyle InputStyle = DataInputStyle.Numeric;

        public DataStructure(DataStructureContainer ParentContainer, string Name)
        {
            this.ParentContainer = ParentContainer;
            this.Name = Name;
        }

        /// <summary>
        /// For Array, the structure buffer is filled before the element loop because each element
        /// reads its own entry from it by index. For Collection, the structure's ClientData is left
        /// unchanged and each element builds its own.
        /// </summary>
        public void InitializeClientData()
        {
            if (Type == DataStructureType.Array)
            {
                ClientData = new DriveVar();
                ClientData.VarType = Utilities.TypeFromDataType(DataType);
                ClientData.StartAddress = Address;
                for (int i = 0; i < StructSize; i++)
                {
                    ClientData.Buffer.Add(new Union_Generic());
                }
            }
            foreach (DataElement element in DataElements)
            {
                element.InitializeClientData();
            }
        }

        public void LoadAttributesFromXML(XElement DataStructureXML)
        {
            PageID = XMLAgent.GetAttribute(DataStructureXML, "PageID");
            // A missing PageID falls back to "0".
            PageID = (PageID == "") ? "0" : PageID;

            // Type is read before Size, so the client data that the Size setter rebuilds already
            // follows the loaded type.
            Type = Utilities.DataStructureTypeFromString(XMLAgent.GetAttribute(DataStructureXML, "Type"));
            Size = Utilities.IntFromString(XMLAgent.GetAttribute(DataStructureXML, "Size"));
            // Only the exact text "Yes" sets the flag; anything else, including a missing
            // attribute, clears it.
            CommitRequired = (XMLAgent.GetAttribute(DataStructureXML, "CommitRequired") == "Yes") ? true : false;

            if (Type == DataStructureType.Array)
            {
                // The Address and DataType setters each rebuild the client data again, so after
                // loading an array the buffer reflects size, address and type together.
                Address = XMLAgent.GetAttribute(DataStructureXML, "Address");
                DataType = Utilities.DataTypeFromString(XMLAgent.GetAttribute(DataStructureXML, "DataType"));
                Access = Utilities.DataAccessLevelFromString(XMLAgent.GetAttribute(DataStructureXML, "Access"));
                DisplayFormat = XMLAgent.GetAttribute(DataStructureXML, "DisplayFormat");
                InputStyle = Utilities.DataInputStyleFromString(XMLAgent.GetAttribute(DataStructureXML, "InputStyle"));
            }
        }

        public XElement GenerateXML()
        {
            XElement DataStructureXML = new XElement(Utilities.StringFromWorkspaceNodeType(WorkspaceNodeType.DataStructure));

            // Name is written here, but LoadAttributesFromXML does not read it back; the
            // constructor supplies it.
            XMLAgent.SetAttribute(DataStructureXML, "Name", Name);
            XMLAgent.SetAttribute(DataStructureXML, "PageID", PageID);
            XMLAgent.SetAttribute(DataStructureXML, "Type", Utilities.StringFromDataStructureType(Type));
            XMLAgent.SetAttribute(DataStructureXML, "CommitRequired", (CommitRequired) ? "Yes" : "No");
            XMLAgent.SetAttribute(DataStructureXML, "Size", Size.ToString());

            if (Type == DataStructureType.Array)
            {
                XMLAgent.SetAttribute(DataStructureXML, "Address", Address);
                // The data type text depends on the device protocol, so ParentContainer and its
                // device must already be set.
                XMLAgent.SetAttribute(DataStructureXML, "DataType", Utilities.StringFromDataType(DataType, ParentDevice.Protocol));
                XMLAgent.SetAttribute(DataStructureXML, "Access", Utilities.StringFromDataAccessLevel(Access));
                XMLAgent.SetAttribute(DataStructureXML, "DisplayFormat", DisplayFormat);
                XMLAgent.SetAttribute(DataStructureXML, "InputStyle", Utilities.StringFromDataInputStyle(InputStyle));
            }

            return DataStructureXML;
        }
    }
}
