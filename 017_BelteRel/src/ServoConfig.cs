/*
 * Models configuration structures for a drive and the entries inside them, and provides a small
 * text-input dialog. Definition records carry the descriptive values of a structure and of each of
 * its elements. A DataStructureElement is built against a parent DataStructure, creates its
 * DriveVar in the constructor, and then takes its attributes from XML or from a definition record.
 * Once the element is loaded, the type stored in ClientData.VarType governs how every active, new,
 * file and limit value is parsed, compared and formatted, and GenerateXML writes the element back
 * out. For an Array parent, each element reads type, address, access, input style and display
 * format from the parent; a Collection element keeps its own.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Xml.Linq;
using BelneNo;
using Microsoft.WindowsAPICodePack.Dialogs;
using WeifenLuo.WinFormsUI.Docking;
using klibXMLAgent;

namespace BelteRel
{
    #region Structures

    /// <summary>
    /// Holds the values a structure is described with; the constructor fills every field except
    /// ElementDefinitions, which stays null until a caller assigns a list.
    /// </summary>
    public class StructureDefinition
    {
        public DataStructureType Type;
        public bool CommitRequired;
        public string Name;
        public int Size;
        public string DataType;
        public string Access;
        public string InputStyle;
        public string DisplayFormat;
        public string Address;
        public List<DataElementDefinition> ElementDefinitions;

        public StructureDefinition(DataStructureType Type, bool CommitRequired, string Name, int Size, string DataType, string Access,
            string InputStyle, string DisplayFormat, string Address)
        {
            this.Type = Type;
            this.CommitRequired = CommitRequired;
            this.Name = Name;
            this.Size = Size;
            this.DataType = DataType;
            this.Access = Access;
            this.InputStyle = InputStyle;
            this.DisplayFormat = DisplayFormat;
            this.Address = Address;
        }
    }

    /// <summary>
    /// Per-element description; LoadAttributesFromDefinition copies its type, address, access,
    /// input style and display format onto collection elements and does not read Index.
    /// </summary>
    public class DataElementDefinition
    {
        public int Index;
        public string DataType;
        public string Access;
        public string InputStyle;
        public string DisplayFormat;
        public string Address;

        public DataElementDefinition(int Index, string DataType, string Access, string InputStyle, string DisplayFormat, string Address)
        {
            this.Index = Index;
            this.DataType = DataType;
            this.Access = Access;
            this.InputStyle = InputStyle;
            this.DisplayFormat = DisplayFormat;
            this.Address = Address;
        }
    }
    
    /// <summary>
    /// One entry of a DataStructure, holding a live value read through ClientData, a pending user
    /// value, a value loaded from file, and optional limits.
    /// </summary>
    public class DataStructureElement
    {
        /// <summary>
        /// Every property branches on this parent's Type, so it must be assigned before any
        /// property or InitializeClientData is used, as the constructor does.
        /// </summary>
        public DataStructure ParentStructure;
        public int Index = 0;
        public string Description = "";
        /// <summary>
        /// These backing fields are only read or written when the parent is a Collection; array
        /// elements read the parent's values instead.
        /// </summary>
        private string ElementAccess = "";
        private string ElementInputStyle = "";
        private string ElementDisplayFormat = "";
        private string ElementDataType = "";
        private string ElementAddress = "";
        /// <summary>
        /// Its VarType decides how every value string of this element is parsed, so limits and
        /// values set before the type is known are checked against whatever type is current.
        /// </summary>
        public DriveVar ClientData;
        /// <summary>
        /// Not set in this class; until it is true, ActiveValue is "?" and PendingNewValue is
        /// false.
        /// </summary>
        public bool ClientDataInitialized = false;
        private string NewVal = "";
        private string ElementFileValue = "";
        private string ElementLowerLimit = "";
        private string ElementUpperLimit = "";
        /// <summary>
        /// Cleared whenever NewValue is set to an empty or parseable value; while it is true,
        /// PendingNewValue reports false.
        /// </summary>
        public bool CommError = false;

        #region Public properties

        public string Access
        {
            // Getters test for Array and setters test for Collection, so on an array element a set
            // is only logged and the parent's value keeps being returned.
            get
            {
                if (ParentStructure.Type == DataStructureType.Array)
                {
                    return ParentStructure.Access.ToString();
                }
                else
                {
                    return ElementAccess;
                }
            }
            set
            {
                if (ParentStructure.Type == DataStructureType.Collection)
                {
                    ElementAccess = value;
                }
                else
                {
                    Debug.WriteLine("DataStructureElement: Access cannot be set for an array element.");
                }
            }
        }

        public string InputStyle
        {
            get
            {
                if (ParentStructure.Type == DataStructureType.Array)
                {
                    return ParentStructure.InputStyle.ToString();
                }
                else
                {
                    return ElementInputStyle;
                }
            }
            set
            {
                if (ParentStructure.Type == DataStructureType.Collection)
                {
                    ElementInputStyle = value;
                }
                else
                {
                    Debug.WriteLine("DataStructureElement: Input style cannot be set for an array element.");
                }
            }
        }

        public string DisplayFormat
        {
            get
            {
                if (ParentStructure.Type == DataStructureType.Array)
                {
                    return ParentStructure.DisplayFormat;
                }
                else
                {
                    return ElementDisplayFormat;
                }
            }
            set
            {
                if (ParentStructure.Type == DataStructureType.Collection)
                {
                    ElementDisplayFormat = value;
                }
                else
                {
                    Debug.WriteLine("DataStructureElement: Display format cannot be set for an array element.");
                }
            }
        }

        public string DataType
        {
            get
            {
                if (ParentStructure.Type == DataStructureType.Array)
                {
                    return ParentStructure.DataType.ToString();
                }
                else
                {
                    return ElementDataType;
                }
            }
            // Updates ClientData.VarType for both parent types, so later parsing follows the new
            // type even on an array element whose reported DataType still comes from the parent.
            set
            {
                ClientData.VarType = Interop.ParseValueType(value);
                if (ParentStructure.Type == DataStructureType.Collection)
                {
                    ElementDataType = value;
                }
            }
        }

        public string Address
        {
            get
            {
                if (ParentStructure.Type == DataStructureType.Array)
                {
                    return ParentStructure.Address;
                }
                else
                {
                    return ElementAddress;
                }
            }
            // For a collection this stores the bare address; for an array element only ClientData
            // is changed, e.g. value "Gains" with Index 3 gives StartAddress "Gains[3]".
            set
            {
                if (ParentStructure.Type == DataStructureType.Collection)
                {
                    ElementAddress = value;
                    ClientData.StartAddress = value;
                }
                else
                {
                    ClientData.StartAddress = value + "[" + Index.ToString() + "]";
                }
            }
        }

        /// <summary>
        /// Formats the first string of ClientData with bit masking on, so a bit-mask element
        /// reports the single bit 0 or 1 rather than the whole word.
        /// </summary>
        public string ActiveValue
        {
            get
            {
                if (ClientDataInitialized)
                {
                    return ApplyFormat(ClientData.ToStringArray()[0], true);
                }
                else
                {
                    return "?";
                }
            }
        }

        public string NewValue
        {
            // Only R/W elements have a new value; for any other access the getter returns "" and
            // the setter ignores input.
            get
            {
                if (Access == "R/W")
                {
                    return NewVal;
                }
                else
                {
                    return "";
                }

            }
            // Valid input is stored as the ToString of the parsed object, so the text follows the
            // type's own formatting; unparseable input is logged and the previous value kept.
            set
            {
                if (Access == "R/W")
                {
                    if (value == "")
                    {
                        NewVal = "";
                        CommError = false;
                    }
                    else if (Interop.TryParseValue(ClientData.VarType, value, out object DummyObject))
                    {
                        NewVal = DummyObject.ToString();
                        CommError = false;
                    }
                    else
                    {
                        Debug.WriteLine("Invalid NewValue");
                    }
                }
            }
        }

        /// <summary>
        /// True only when a non-empty new value is within limits, the client data is initialized,
        /// no communication error is set, and the parsed new value differs from the parsed
        /// ActiveValue.
        /// </summary>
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
                    if (CheckLimits(NewValue) && ClientDataInitialized && !CommError)
                    {
                        // ActiveValue is the formatted text, so the comparison uses the displayed
                        // value: with "Decimal:XXX" an active 1.23456 shows as 1.23, and a new
                        // value of 1.23 is not pending.
                        if (Interop.TryParseValue(ClientData.VarType, NewValue, out object NewValueAsObj) &&
                            Interop.TryParseValue(ClientData.VarType, ActiveValue, out object ActiveValueAsObj))
                        {
                            return !Interop.ValuesAreEqual(NewValueAsObj, ActiveValueAsObj);
                        }
                        else
                        {
                            Debug.WriteLine("Failure to parse in PendingNewValue");
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// CheckLimits also fails on text that does not parse, so this is true for out-of-range and
        /// unparseable new values alike.
        /// </summary>
        public bool NewValueLimitError
        {
            get
            {
                if (NewValue == "")
                {
                    return false;
                }
                else
                {
                    return !CheckLimits(NewValue);
                }
            }
        }

        public string FileValue
        {
            get
            {
                if (ElementFileValue == "")
                {
                    return "";
                }
                else
                {
                    return ApplyFormat(ElementFileValue, false);
                }
                
            }
            // Accepts "" or a value that passes CheckLimits against the limits held at that
            // moment; anything else is logged and the previous file value is kept.
            set
            {
                if (value == "" || CheckLimits(value))
                {
                    ElementFileValue = value;
                }
                else
                {
                    Debug.WriteLine("Invalid FileValue");
                }
            }
        }

        /// <summary>
        /// Checks the formatted FileValue, so a Decimal format is tested after rounding.
        /// </summary>
        public bool FileValueLimitError
        {
            get
            {
                if (FileValue == "")
                {
                    return false;
                }
                else
                {
                    return !CheckLimits(FileValue);
                }
            }
        }

        /// <summary>
        /// Read-only and toggle elements report no limit, which also makes GenerateXML write an
        /// empty limit; the stored value is kept and returns if access or style changes.
        /// </summary>
        public string LowerLimit
        {
            get
            {
                if (Access == "RO" || InputStyle == "Toggle")
                {
                    return "";
                }
                else
                {
                    return ElementLowerLimit;
                }
            }
            // Only "" or text that parses under the current VarType is stored; other text is
            // logged and ignored.
            set
            {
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
                    Debug.WriteLine("Invalid LowerLimit");
                }
            }
        }

        public string UpperLimit
        {
            get
            {
                if (Access == "RO" || InputStyle == "Toggle")
                {
                    return "";
                }
                else
                {
                    return ElementUpperLimit;
                }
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
                    Debug.WriteLine("Invalid UpperLimit");
                }
            }
        }
        #endregion

        /// <summary>
        /// For a collection, ClientData is built here from still-empty fields; the DataType and
        /// Address setters called during loading replace its type and start address.
        /// </summary>
        public DataStructureElement(DataStructure ParentStructure, int Index)
        {
            //If the parent structure is a collection, all properties are initilized
            //If the parent structure is an array, properties of the parent structure are used for all properties except Description

            this.ParentStructure = ParentStructure;
            this.Index = Index;

            InitializeClientData();
        }

        /// <summary>
        /// Replaces ClientData with a new DriveVar, discarding its previous buffer;
        /// ClientDataInitialized is not changed here.
        /// </summary>
        public void InitializeClientData()
        {
            ClientData = new DriveVar();

            if (ParentStructure.Type == DataStructureType.Collection)  //Elements stand alone
            {
                ClientData.VarType = Interop.ParseValueType(ElementDataType);
                // The "[0]" suffix is only applied here; the Address setter later assigns the bare
                // address for a collection.
                ClientData.StartAddress = ElementAddress + "[0]";
                ClientData.Buffer.Add(new Union_Generic());
            }
            else if (ParentStructure.Type == DataStructureType.Array) //Elements are all part of an array
            {
                // Valid indexes run from 0 to Size - 1, e.g. Size 4 allows 0 to 3; otherwise the
                // buffer stays empty and StartAddress stays unset.
                if (Index < ParentStructure.Size)
                {
                    ClientData.VarType = Interop.ParseValueType(ParentStructure.DataType.ToString());
                    ClientData.StartAddress = ParentStructure.Address + "[" + Index.ToString() + "]";
                    // The element's single buffer entry is taken from the parent's buffer at
                    // Index, and later reads use Buffer[0].
                    ClientData.Buffer.Add(ParentStructure.ClientData.Buffer[Index]);
                }
                else
                {
                    Debug.WriteLine("DataStructureElement: Index exceeds size of parent structure.");
                }
            }
            else  //Invalid
            {
                Debug.WriteLine("DataStructureElement: Invalid organization. ClientData is uninitialized.");
            }
        }

        /// <summary>
        /// Only Description and the value attributes are read for array elements, because their
        /// other properties come from the parent.
        /// </summary>
        public void LoadAttributesFromXML(XElement DataStructureElementXML)
        {
            Description = XMLAgent.GetAttribute(DataStructureElementXML, "Description");
            if (ParentStructure.Type == DataStructureType.Collection) //Load element properties from XML
            {
                // DataType is assigned first so ClientData.VarType is set before the file value
                // and limits below are parsed.
                DataType = XMLAgent.GetAttribute(DataStructureElementXML, "DataType");
                Address = XMLAgent.GetAttribute(DataStructureElementXML, "Address");
                Access = XMLAgent.GetAttribute(DataStructureElementXML, "Access");
                InputStyle = XMLAgent.GetAttribute(DataStructureElementXML, "InputStyle");
                DisplayFormat = XMLAgent.GetAttribute(DataStructureElementXML, "DisplayFormat");
            }
            //Load values from XML
            FileValue = XMLAgent.GetAttribute(DataStructureElementXML, "Value");
            LowerLimit = XMLAgent.GetAttribute(DataStructureElementXML, "LowerLimit");
            UpperLimit = XMLAgent.GetAttribute(DataStructureElementXML, "UpperLimit");
        }

        /// <summary>
        /// Does nothing for array elements, and never touches Description, values or limits.
        /// </summary>
        public void LoadAttributesFromDefinition(DataElementDefinition Definition)
        {
            if (ParentStructure.Type == DataStructureType.Collection) //Load element properties from the definition
            {
                DataType = Definition.DataType;
                Address = Definition.Address;
                Access = Definition.Access;
                InputStyle = Definition.InputStyle;
                DisplayFormat = Definition.DisplayFormat;
            }
        }

        public XElement GenerateXML()
        {
            // Index 5 gives the element name "_5".
            XElement Result = new XElement("_" + Index.ToString()); //All tags must start with an alpha character
            XMLAgent.SetAttribute(Result, "Description", Description);
            // The getters write formatted text, so a Decimal format saves the rounded value and
            // read-only or toggle elements save empty limits.
            XMLAgent.SetAttribute(Result, "Value", FileValue);
            XMLAgent.SetAttribute(Result, "LowerLimit", LowerLimit);
            XMLAgent.SetAttribute(Result, "UpperLimit", UpperLimit);

            if (ParentStructure.Type == DataStructureType.Collection)
            {
                XMLAgent.SetAttribute(Result, "Access", Access);
                XMLAgent.SetAttribute(Result, "InputStyle", InputStyle);
                XMLAgent.SetAttribute(Result, "DisplayFormat", DisplayFormat);
                XMLAgent.SetAttribute(Result, "DataType", DataType);
                XMLAgent.SetAttribute(Result, "Address", Address);
            }

            return Result;
        }

        #region Helper methods

        /// <summary>
        /// Returns false when the input does not parse; otherwise each limit that parses under
        /// VarType is compared with the input through Interop, and a failed comparison returns
        /// false.
        /// </summary>
        private bool CheckLimits(string Input)
        {
            if (Interop.TryParseValue(ClientData.VarType, Input, out object ParsedInput))
            {
                if(Interop.TryParseValue(ClientData.VarType, LowerLimit, out object ParsedLower))
                {
                    if(Interop.ValueIsLess(ParsedLower, ParsedInput))
                    {
                        return false;
                    }
                }
                    
                if (Interop.TryParseValue(ClientData.VarType, UpperLimit, out object ParsedUpper))
                {
                    if(Interop.ValueIsGreater(ParsedUpper, ParsedInput))
                    {
                        return false;
                    }
                }

                //None of the provided values were out of bounds
                return true;
            }
            else
            {
                if (Input != "") { Debug.WriteLine("Failure to parse in CheckLimits"); }
                else { Debug.WriteLine("CheckLimits: Input value not defined"); }
                return false;
            }
        }

        private bool ParseableValue(string Input)
        {
            return Interop.TryParseValue(ClientData.VarType, Input, out object DummyObject);
        }

        /// <summary>
        /// Returns Input unchanged when it does not parse, when no format applies, or when the
        /// format's type case does not match, e.g. Decimal on an integer type.
        /// </summary>
        private string ApplyFormat(string Input, bool ApplyBitMask)
        {
            if (ParseableValue(Input))
            {
                if (DisplayFormat.Contains("Decimal:"))
                {
                    // Counts every 'X' in the format minus one as optional decimals, e.g.
                    // "Decimal:XXX" gives 2 and the pattern "0.##", so 3.14159 shows as 3.14 and
                    // 2.5 as 2.5.
                    int DigitsToDisplay = DisplayFormat.Count(x => x == 'X')-1;
                    string SignificantDigits = "0.";
                    for(int i = 0;i < DigitsToDisplay; i++)
                    {
                        SignificantDigits += "#";
                    }
                                        
                    if (ClientData.VarType == typeof(float))
                    {
                        return float.Parse(Input).ToString(SignificantDigits);
                    }
                    else if (ClientData.VarType == typeof(double))
                    {
                        return double.Parse(Input).ToString(SignificantDigits);
                    }
                }
                else if (DisplayFormat.Contains("Bit Mask") & ApplyBitMask)
                {
                    // The bit number is the text after the first colon, e.g. "Bit Mask:3" selects
                    // bit 3.
                    if(int.TryParse(DisplayFormat.Split(':')[1], out int BitNumber))
                    {
                        // The result is read from ClientData.Buffer[0], not from Input.
                        return Utilities.GetBitValue(ClientData.Buffer[0], BitNumber).ToString();
                    }
                    else
                    {
                        Debug.WriteLine("ApplyFormat: Invalid bit mask");
                    }
                }
                else if (InputStyle == "Toggle")
                {
                    if (ClientData.VarType == typeof(bool))
                    {
                        // Maps zero to "0" and any other integer text to "1".
                        return ulong.Parse(Input) == 0 ? "0" : "1";
                    }
                }
            }
            else
            {
                Debug.WriteLine("ApplyFormat: Failure to parse input");
            }
            

            return Input;
        }

        /// <summary>
        /// Works on a local copy of Buffer[0] and stores it back at the end, so after either logged
        /// failure the original union is stored back unchanged.
        /// </summary>
        public void CopyNewValueToClientData()
        {
            Union_Generic ValueUnion = ClientData.Buffer[0];

            if (DisplayFormat.Contains("Bit Mask"))
            {
                if (int.TryParse(DisplayFormat.Split(':')[1], out int Bit))
                {
                    // Only the exact text "0" clears the bit; any other new value, including "",
                    // sets it.
                    Utilities.SetBitValue(ref ValueUnion, Bit, NewValue == "0" ? 0 : 1);
                }
                else
                {
                    Debug.WriteLine("CopyNewValueToClientData failed: Invalid bit mask. ClientData not modified.");
                }
            }
            else
            {
                if (Interop.TryParseValue(ClientData.VarType, NewValue, out object ValueAsObject))
                {
                    Interop.InsertIntoUnion(ValueAsObject, ref ValueUnion);
                }
                else
                {
                    Debug.WriteLine("CopyNewValueToClientData failed: Failure to parse NewValue");
                }
            }

            ClientData.Buffer[0] = ValueUnion;
        }

        /// <summary>
        /// Writes the formatted active value directly, skipping the FileValue limit check, so it
        /// can store "?" or, for a bit-mask format, the single bit.
        /// </summary>
        public void ForceCopyActiveValueToFileValue()
        {
            ElementFileValue = ActiveValue;
        }

        /// <summary>
        /// Goes through the NewValue setter, so the file value is parsed and normalized, and an
        /// empty file value clears the new value.
        /// </summary>
        public void CopyFileValueToNewValue()
        {
            if (Access == "R/W")
            {
                NewValue = FileValue;
            }
        }

        #endregion
    }

    #endregion

    #region Helper Classes

    /// <summary>
    /// Builds a small fixed dialog with a label, a text box and an OK button.
    /// </summary>
    public static class Prompt
    {
        public static string ShowDialog(string text, string caption, bool MaskInput)
        {
            Form prompt = new Form()
            {
                Width = 200,
                Height = 140,
                FormBorderStyle = FormBorderStyle.FixedDialog,
                Text = caption,
                StartPosition = FormStartPosition.CenterScreen
            };
            Label textLabel = new Label() { Left = 25, Top = 20, Text = text };
            TextBox inputBox = new TextBox() { Left = 25, Top = 40, Width = 130};
            // Masking only changes how the text is displayed; the returned string is the plain
            // typed text.
            if(MaskInput)
            {
                inputBox.PasswordChar = '*';
            }
            Button confirmation = new Button()  { Text = "OK", Left = 80, Width = 75, Top = 65, DialogResult = DialogResult.OK };
            confirmation.Click += (sender, e) => { prompt.Close(); };
            prompt.Controls.Add(inputBox);
            prompt.Controls.Add(confirmation);
            prompt.Controls.Add(textLabel);
            // Pressing Enter triggers OK as well.
            prompt.AcceptButton = confirmation;

            // Closing the dialog any other way returns "", the same as confirming an empty box.
            return prompt.ShowDialog() == DialogResult.OK ? inputBox.Text : "";
        }
    }

    #endregion

    
}
