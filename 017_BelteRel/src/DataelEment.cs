/*
 * Represents one value slot inside a DataStructure and keeps three views of it: the offline value
 * stored in the project, a pending new value to be written, and the online value read from its
 * DriveVar client data. For Array structures, address, data type, access, display format and input
 * style come from the parent; Collection structures use the element's own settings. Parsing, limit
 * checks and formatting all depend on ClientData.VarType, so InitializeClientData must run before
 * any value or limit setter is used. The copy methods move values between the three views.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using BelneNo;
using klibXMLAgent;

namespace BelteRel
{
    public class DataElement
    {
        public DataStructure ParentStructure;
        public DataStructureContainer ParentContainer { get { return ParentStructure.ParentContainer; } }
        public KnightDevice ParentDevice { get { return ParentStructure.ParentContainer.ParentDevice; } }

        /// <summary>
        /// Not set by this class; until it is true, OnlineValue shows "?" and PendingNewValue stays
        /// false.
        /// </summary>
        public bool ClientDataInitialized = false;
        /// <summary>
        /// Cleared whenever NewValue is set or cleared successfully; while it is set,
        /// PendingNewValue reports false.
        /// </summary>
        public bool CommError = false;
        public DriveVar ClientData = null;
        /// <summary>
        /// Found by searching the parent's list on each call, so it shifts when earlier elements
        /// are removed and is -1 once this element is no longer in the list.
        /// </summary>
        public int Index { get { return ParentStructure.DataElements.IndexOf(this); } }
        private string ElementAddress = "";
        public string Address
        {
            get
            {
                // For arrays, the element's own address is ignored on read, although the setter
                // still stores it and rebuilds client data.
                return (ParentStructure.Type == DataStructureType.Array) ? ParentStructure.Address : ElementAddress;
            }
            set
            {
                ElementAddress = value;
                InitializeClientData();
            }
        }

        private DataType ElementDataType = DataType.Float;
        public DataType DataType
        {
            get
            {
                return (ParentStructure.Type == DataStructureType.Array) ? ParentStructure.DataType : ElementDataType;
            }
            set
            {
                ElementDataType = value;
                InitializeClientData();
            }
        }

        private DataAccessLevel ElementAccess = DataAccessLevel.RW;
        public DataAccessLevel Access
        {
            get
            {
                return (ParentStructure.Type == DataStructureType.Array) ? ParentStructure.Access : ElementAccess;
            }
            set
            {
                ElementAccess = value;
            }
        }

        private string ElementDisplayFormat = "Decimal";
        public string DisplayFormat
        {
            get
            {
                return (ParentStructure.Type == DataStructureType.Array) ? ParentStructure.DisplayFormat : ElementDisplayFormat;
            }
            set
            {
                ElementDisplayFormat = value;
            }
        }

        private DataInputStyle ElementInputStyle = DataInputStyle.Numeric;
        public DataInputStyle InputStyle
        {
            get
            {
                return (ParentStructure.Type == DataStructureType.Array) ? ParentStructure.InputStyle : ElementInputStyle;
            }
            set
            {
                ElementInputStyle = value;
            }
        }

        public string Description = "";
        private string ElementLowerLimit = "";
        private string ElementUpperLimit = "";

        public string LowerLimit
        {
            get
            {
                // RO and Toggle elements report no limits whatever is stored, and because
                // GenerateXML writes through this getter, such stored limits are saved as empty.
                return (Access == DataAccessLevel.RO || InputStyle == DataInputStyle.Toggle) ? "" : ElementLowerLimit;
            }
            set
            {
                // Empty clears the limit; text that does not parse as the element's type is logged
                // and the old limit stays.
                if (value == "")
                {
                    ElementLowerLimit = "";
                }
                else if (ParseableValue(value))
                {
                    ElementLowerLimit = value;
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.LowerLimit", "Invalid value");
                }
            }
        }
        public string UpperLimit
        {
            get
            {
                return (Access == DataAccessLevel.RO || InputStyle == DataInputStyle.Toggle) ? "" : ElementUpperLimit;
            }
            set
            {
                if (value == "")
                {
                    ElementUpperLimit = "";
                }
                else if (ParseableValue(value))
                {
                    ElementUpperLimit = value;
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.UpperLimit", "Invalid value");
                }
            }
        }

        private string OfflineVal = "0";
        public string OfflineValue
        {
            get
            {
                // The bit mask is not applied here, so a bit-mask element shows its whole stored
                // value offline.
                return (OfflineVal == "") ? OfflineVal : ApplyFormat(OfflineVal, false);
            }
            set
            {
                // A value that fails the limit check is logged and not stored.
                if (value == "" || CheckLimits(value))
                {
                    OfflineVal = value;
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.OfflineValue", "Invalid value");
                }
            }
        }

        private string NewVal = "";
        public string NewValue
        {
            get
            {
                // Only read-write elements carry a new value: for other elements the getter
                // returns "" and the setter does nothing.
                return (Access == DataAccessLevel.RW) ? NewVal : "";
            }
            set
            {
                if (Access == DataAccessLevel.RW)
                {
                    if (value == "")
                    {
                        NewVal = "";
                        CommError = false;
                    }
                    else
                    {
                        object NewValueAsVarType;
                        if (Interop.TryParseValue(ClientData.VarType, value, out NewValueAsVarType))
                        {
                            // Stores the parsed value's own text rather than the input, so the
                            // string is normalized through the element's type.
                            NewVal = NewValueAsVarType.ToString();
                            CommError = false;
                        }
                        else
                        {
                            ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.NewValue", "Invalid value");
                        }
                    }
                }
            }
        }
        public string OnlineValue
        {
            get
            {
                // Only the first entry of ToStringArray is shown, with the bit mask applied.
                return (ClientDataInitialized) ? ApplyFormat(ClientData.ToStringArray()[0], true) : "?";
            }
        }

        public DataElement(DataStructure ParentStructure)
        {
            this.ParentStructure = ParentStructure;
        }

        public void InitializeClientData()
        {
            ClientData = new DriveVar();
            ClientData.VarType = Utilities.TypeFromDataType(DataType);

            // A Collection element has its own one-slot buffer at its own address.
            if (ParentStructure.Type == DataStructureType.Collection)
            {
                ClientData.StartAddress = ElementAddress;
                ClientData.Buffer.Add(new Union_Generic());
            }
            else if (ParentStructure.Type == DataStructureType.Array)
            {
                // Needs the parent's ClientData to hold at least Size entries;
                // DataStructure.InitializeClientData builds those entries before it calls this
                // method.
                if (Index < ParentStructure.Size)
                {
                    // Example: array address N7 and index 2 give start address N7[2] and take
                    // entry 2 of the structure's buffer.
                    ClientData.StartAddress = string.Format("{0}[{1}]", ParentStructure.Address, Index);
                    ClientData.Buffer.Add(ParentStructure.ClientData.Buffer[Index]);
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.InitializeClientData", "DataElement.Index exceeds size of parent structure.");
                }
            }
        }

        public void LoadAttributesFromXML(XElement DataElementXML)
        {
            Description = XMLAgent.GetAttribute(DataElementXML, "Description");

            // For Collection elements, the Address and DataType setters rebuild client data, which
            // the value and limit setters below need for parsing.
            if (ParentStructure.Type == DataStructureType.Collection)
            {
                Address = XMLAgent.GetAttribute(DataElementXML, "Address");
                DataType = Utilities.DataTypeFromString(XMLAgent.GetAttribute(DataElementXML, "DataType"));
                Access = Utilities.DataAccessLevelFromString(XMLAgent.GetAttribute(DataElementXML, "Access"));
                DisplayFormat = XMLAgent.GetAttribute(DataElementXML, "DisplayFormat");
                InputStyle = Utilities.DataInputStyleFromString(XMLAgent.GetAttribute(DataElementXML, "InputStyle"));
            }

            // The value is set before the limits, so it is checked against the limits held before
            // this call, not the ones being loaded.
            OfflineValue = XMLAgent.GetAttribute(DataElementXML, "Value");
            LowerLimit = XMLAgent.GetAttribute(DataElementXML, "LowerLimit");
            UpperLimit = XMLAgent.GetAttribute(DataElementXML, "UpperLimit");
        }

        public XElement GenerateXML()
        {
            // XML names cannot start with a digit, so index 3 becomes the element name _3.
            XElement DataElementXML = new XElement(string.Format("_{0}", Index));

            XMLAgent.SetAttribute(DataElementXML, "Description", Description);
            // Written through the getters, so the saved value carries the decimal format, and
            // limits are saved empty for RO or Toggle elements.
            XMLAgent.SetAttribute(DataElementXML, "Value", OfflineValue);
            XMLAgent.SetAttribute(DataElementXML, "LowerLimit", LowerLimit);
            XMLAgent.SetAttribute(DataElementXML, "UpperLimit", UpperLimit);

            if (ParentStructure.Type == DataStructureType.Collection)
            {
                XMLAgent.SetAttribute(DataElementXML, "Address", Address);
                XMLAgent.SetAttribute(DataElementXML, "DataType", Utilities.StringFromDataType(DataType, ParentDevice.Protocol));
                XMLAgent.SetAttribute(DataElementXML, "Access", Utilities.StringFromDataAccessLevel(Access));
                XMLAgent.SetAttribute(DataElementXML, "DisplayFormat", DisplayFormat);
                XMLAgent.SetAttribute(DataElementXML, "InputStyle", Utilities.StringFromDataInputStyle(InputStyle));
            }

            return DataElementXML;
        }

        public bool PendingNewValue
        {
            get
            {
                if (NewValue == "")
                {
                    return false;
                }
                else
                {
                    // Nothing counts as pending while the new value breaks a limit, client data is
                    // not ready, or a communication error is flagged.
                    if (CheckLimits(NewValue) && ClientDataInitialized && !CommError)
                    {
                        object NewValueAsVarType;
                        object OnlineValueAsVarType;
                        // The online side is the formatted OnlineValue text, so the comparison
                        // uses the value after decimal rounding or bit extraction.
                        if (Interop.TryParseValue(ClientData.VarType, NewValue, out NewValueAsVarType) && Interop.TryParseValue(ClientData.VarType, OnlineValue, out OnlineValueAsVarType))
                        {
                            return (!Interop.ValuesAreEqual(NewValueAsVarType, OnlineValueAsVarType));
                        }
                        else
                        {
                            ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.PendingNewValue", "Failure to parse.");
                        }
                    }
                    return false;
                }
            }
        }

        public bool NewValueLimitError
        {
            get
            {
                // An empty value counts as no limit error.
                if (NewValue != "" && !CheckLimits(NewValue))
                    return true;
                else
                    return false;
            }
        }

        public bool OfflineValueLimitError
        {
            get
            {
                if (OfflineValue != "" && !CheckLimits(OfflineValue))
                    return true;
                else
                    return false;
            }
        }

        private bool CheckLimits(string Input)
        {
            object InputAsVarType;

            // Parses the input with the element's type; a limit that does not parse is skipped, so
            // only limits that parse can reject the input.
            if (Interop.TryParseValue(ClientData.VarType, Input, out InputAsVarType))
            {
                object LowerLimitAsVarType;
                if (Interop.TryParseValue(ClientData.VarType, LowerLimit, out LowerLimitAsVarType))
                {
                    if (Interop.ValueIsLess(LowerLimitAsVarType, InputAsVarType))
                    {
                        return false;
                    }
                }

                object UpperLimitAsVarType;
                if (Interop.TryParseValue(ClientData.VarType, UpperLimit, out UpperLimitAsVarType))
                {
                    if (Interop.ValueIsGreater(UpperLimitAsVarType, InputAsVarType))
                    {
                        return false;
                    }
                }

                return true;
            }
            else
            {
                // An empty input and an input that does not parse are logged with different
                // messages, and both fail the check.
                if (Input != "")
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.CheckLimits", "Failure to parse.");
                else
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.CheckLimits", "Input value not defined.");
                return false;
            }
        }

        private bool ParseableValue(string Input)
        {
            object InputAsVarType;
            return Interop.TryParseValue(ClientData.VarType, Input, out InputAsVarType);
        }

        private string ApplyFormat (string Input, bool ApplyBitMask)
        {
            if (ParseableValue(Input))
            {
                // Example: "Decimal:XXX" has three X, so XCount is 2 and the pattern is 0.##, and
                // 3.14159 shows as 3.14. Only float and double are rounded; other types fall
                // through unchanged, as does plain "Decimal" with no colon.
                if (DisplayFormat.Contains("Decimal:"))
                {
                    int XCount = DisplayFormat.Count(x => x == 'X') - 1;
                    string DecimalFormat = "0.";
                    for (int i = 0; i < XCount; i++)
                        DecimalFormat += "#";

                    if (ClientData.VarType == typeof(float))
                        return float.Parse(Input).ToString(DecimalFormat);
                    else if (ClientData.VarType == typeof(double))
                        return double.Parse(Input).ToString(DecimalFormat);
                }
                else if (DisplayFormat.Contains("Bit Mask") & ApplyBitMask)
                {
                    int BitMask;
                    // The mask is the text after the first colon, so "Bit Mask:5" gives 5; the bit
                    // is read from the first buffer entry of ClientData, not from Input.
                    if (int.TryParse(DisplayFormat.Split(':')[1], out BitMask))
                    {
                        return Utilities.GetBitValue(ClientData.Buffer[0], BitMask).ToString();
                    }
                    else
                    {
                        ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.ApplyFormat", "Invalid bit mask.");
                    }
                }
                else if (InputStyle == DataInputStyle.Toggle)
                {
                    if (ClientData.VarType == typeof(bool))
                    {
                        // Any nonzero number shows as 1.
                        return (ulong.Parse(Input) == 0) ? "0" : "1";
                    }
                }
            }
            else
            {
                ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.ApplyFormat", "Failure to parse input.");
            }

            // Every unmatched case and every failure returns the input unchanged.
            return Input;
        }

        public void CopyNewValueToClientData()
        {
            object ValueAsVarType;
            Union_Generic TargetUnion = ClientData.Buffer[0];

            // Bit-mask elements change only that bit: a new value of "0" clears it, and any other
            // value sets it.
            if (DisplayFormat.Contains("Bit Mask"))
            {
                int BitMask;
                if (int.TryParse(DisplayFormat.Split(':')[1], out BitMask))
                {
                    Utilities.SetBitValue(ref TargetUnion, BitMask, (NewValue == "0") ? 0 : 1);
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.CopyNewValueToClientData", "Invalid bit mask. ClientData not modified.");
                }
            }
            else
            {
                // Other elements overwrite the whole first buffer entry with the parsed new value.
                if (Interop.TryParseValue(ClientData.VarType, NewValue, out ValueAsVarType))
                {
                    Interop.InsertIntoUnion(ValueAsVarType, ref TargetUnion);
                }
                else
                {
                    ParentDevice.ProjectManager.WorkspaceManager.AddDebugEntry("Error", "DataElement.CopyNewValueToClientData", "Failure to parse NewValue");
                }
            }
        }

        public void ForceCopyOnlineValueToOfflineValue()
        {
            if (ClientDataInitialized)
            {
                // Writes the backing field directly, so the OfflineValue setter's limit check is
                // bypassed; the copied text is the formatted online value.
                OfflineVal = OnlineValue;
            }
        }

        public void CopyOfflineValueToNewValue()
        {
            if (Access == DataAccessLevel.RW)
            {
                // Goes through the NewValue setter, so the formatted offline value is parsed and
                // normalized, and a value that does not parse is logged while NewValue stays
                // unchanged.
                NewValue = OfflineValue;
            }
        }
    }
}
