using Knight;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace BelteRel
{
    /// <summary>
    /// DataLinkedText encapsulates text with placements where live data may be inserted and calculated in real time.
    /// 
    /// The text expression set, for example, see 'TH = 3 and CP = 12. Live, This = %{DSC:I1>0}%  That = #{(I2 + HEX:I3) / 27}#',
    /// would include a distinct text expression in the list as:
    /// 
    /// 'TH = 3 and CP = 12.'
    /// 'Live, This = '
    /// '%{DSC:I1>0}%'
    /// '  That = '
    /// '#{(I2 + HEX:I3) / 27}#'
    /// TextOutput will be:
    /// 
    /// 'TH = 3 and CP = 12. Live, This = I1 >= LL  That = 0.3697'
    /// 
    /// where I1 is the name of an input data link, and there is a textual datatype link that has the human readable name like: 'I1 >= LL' whose truth depends on the
    /// state of the input's value and the lower limit.
    /// 
    /// </summary>
    public class DataLinkedText
    {
        #region Fields
        public bool VariedInputListsSelected = false;
        /// <summary>
        /// Position in this list defines each input's "In" ID used in TextExpression, so the order
        /// must be kept.
        /// </summary>
        public List<DataElementLink> Inputs = new List<DataElementLink> { };
        public string TextExpression = "";

        #endregion

        #region Run-time fields
        /// <summary>
        /// This latch makes TextOutput throw only once per run of failures. It is cleared by the
        /// next evaluation without a failure.
        /// </summary>
        private bool EvaluationFailure = false;
        private string EvaluationFailureMessage = "";

        #endregion

        #region Derived properties
        /// <summary>
        /// Get a copy of the text expression with all of the input expressions replaced with their current online value.
        /// Numerical expressions are not evaluated.
        /// </summary>
        public string UnevaluatedTextOutput
        {
            get
            {
                // Clears the message at the start of each evaluation. TextOutput then adds to it
                // after this getter returns.
                EvaluationFailureMessage = "";
                string Expr = TextExpression;
                foreach (DataElementLink Link in Inputs)
                {
                    // Unresolved links are skipped, so their tokens stay in the output as literal
                    // text.
                    if (Link.DataElement == null)
                        continue;

                    string ID = GetInputID(Link);

                    #region Offline / Live
                    // Function tokens are replaced before the bare ID. Replacing "I1" first would
                    // corrupt "OFL:I1" into "OFL:" followed by the value.
                    string ConvOffStr = Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, ID);
                    if (Expr.Contains(ConvOffStr))
                    {
                        // Any exception while replacing a token is swallowed, and the token is
                        // left in the text unchanged.
                        try { Expr = Expr.Replace(ConvOffStr, Link.DataElement.OfflineValue); }
                        catch { }
                    }

                    string DescriptionFnStr = Utilities.GetFunctionExpression(OperationGroup.DescriptionFunctionName, ID);
                    if (Expr.Contains(DescriptionFnStr))
                    {
                        try { Expr = Expr.Replace(DescriptionFnStr, Link.DataElement.Description); }
                        catch { }
                    }
                    string DescriptionUcFnStr = Utilities.GetFunctionExpression(OperationGroup.DescriptionUpperCaseFunctionName, ID);
                    if (Expr.Contains(DescriptionUcFnStr))
                    {
                        try { Expr = Expr.Replace(DescriptionUcFnStr, Link.DataElement.Description.ToUpper()); }
                        catch { }
                    }

                    string LLFuncStr = Utilities.GetFunctionExpression(OperationGroup.LowerLimitFunctionName, ID);
                    if (Expr.Contains(LLFuncStr))
                    {
                        try { Expr = Expr.Replace(LLFuncStr, Link.DataElement.LowerLimit); }
                        catch { }
                    }

                    string ULFuncStr = Utilities.GetFunctionExpression(OperationGroup.UpperLimitFunctionName, ID);
                    if (Expr.Contains(ULFuncStr))
                    {
                        try { Expr = Expr.Replace(ULFuncStr, Link.DataElement.UpperLimit); }
                        catch { }
                    }

                    // Hex forms of the online value. Int8 and Int16 are widened to Int16, so a
                    // negative value such as -1 prints as FFFF and not FF. Float and Double are
                    // parsed as integers, so a fractional value fails the parse and the token
                    // stays.
                    string HexFuncStr = Utilities.GetFunctionExpression("HEX", ID);
                    if (Expr.Contains(HexFuncStr))
                    {
                        try
                        {
                            switch (Link.DataElement.DataType)
                            {
                                case DataType.Int8:
                                    Expr = Expr.Replace(HexFuncStr, Convert.ToString((Int16)sbyte.Parse(Link.DataElement.OnlineValue), 16).ToUpper());
                                    break;
                                case DataType.Int16:
                                    Expr = Expr.Replace(HexFuncStr, Convert.ToString((Int16)Int16.Parse(Link.DataElement.OnlineValue), 16).ToUpper());
                                    break;
                                case DataType.Int32:
                                case DataType.Float:
                                    Expr = Expr.Replace(HexFuncStr, Convert.ToString(Int32.Parse(Link.DataElement.OnlineValue), 16).ToUpper());
                                    break;
                                case DataType.Int64:
                                case DataType.Double:
                                    Expr = Expr.Replace(HexFuncStr, Convert.ToString(Int64.Parse(Link.DataElement.OnlineValue), 16).ToUpper());
                                    break;
                            }
                        }
                        catch { }
                    }
                    // "HEXO" is checked after "HEX". Its token only starts with the "HEX" token if
                    // GetFunctionExpression puts the ID before the function name.
                    string HexOFuncStr = Utilities.GetFunctionExpression("HEXO", ID);
                    if (Expr.Contains(HexOFuncStr))
                    {
                        try
                        {
                            switch (Link.DataElement.DataType)
                            {
                                case DataType.Int8:
                                    Expr = Expr.Replace(HexOFuncStr, Convert.ToString((Int16)sbyte.Parse(Link.DataElement.OfflineValue), 16).ToUpper());
                                    break;
                                case DataType.Int16:
                                    Expr = Expr.Replace(HexOFuncStr, Convert.ToString((Int16)Int16.Parse(Link.DataElement.OfflineValue), 16).ToUpper());
                                    break;
                                case DataType.Int32:
                                case DataType.Float:
                                    Expr = Expr.Replace(HexOFuncStr, Convert.ToString(Int32.Parse(Link.DataElement.OfflineValue), 16).ToUpper());
                                    break;
                                case DataType.Int64:
                                case DataType.Double:
                                    Expr = Expr.Replace(HexOFuncStr, Convert.ToString(Int64.Parse(Link.DataElement.OfflineValue), 16).ToUpper());
                                    break;
                            }
                        }
                        catch { }
                    }

                    // Binary output gets no padding, so 5 becomes "101".
                    string BinFuncStr = Utilities.GetFunctionExpression("BIN", ID);
                    if (Expr.Contains(BinFuncStr))
                    {
                        try
                        {
                            switch (Link.DataElement.DataType)
                            {
                                case DataType.Int8:
                                    Expr = Expr.Replace(BinFuncStr, Convert.ToString((Int16)sbyte.Parse(Link.DataElement.OnlineValue), 2));
                                    break;
                                case DataType.Int16:
                                    Expr = Expr.Replace(BinFuncStr, Convert.ToString((Int16)Int16.Parse(Link.DataElement.OnlineValue), 2));
                                    break;
                                case DataType.Int32:
                                case DataType.Float:
                                    Expr = Expr.Replace(BinFuncStr, Convert.ToString(Int32.Parse(Link.DataElement.OnlineValue), 2));
                                    break;
                                case DataType.Int64:
                                case DataType.Double:
                                    Expr = Expr.Replace(BinFuncStr, Convert.ToString(Int64.Parse(Link.DataElement.OnlineValue), 2));
                                    break;
                            }
                        }
                        catch { }
                    }
                    string BinOFuncStr = Utilities.GetFunctionExpression("BINO", ID);
                    if (Expr.Contains(BinOFuncStr))
                    {
                        try
                        {
                            switch (Link.DataElement.DataType)
                            {
                                case DataType.Int8:
                                    Expr = Expr.Replace(BinOFuncStr, Convert.ToString((Int16)sbyte.Parse(Link.DataElement.OfflineValue), 2));
                                    break;
                                case DataType.Int16:
                                    Expr = Expr.Replace(BinOFuncStr, Convert.ToString((Int16)Int16.Parse(Link.DataElement.OfflineValue), 2));
                                    break;
                                case DataType.Int32:
                                case DataType.Float:
                                    Expr = Expr.Replace(BinOFuncStr, Convert.ToString(Int32.Parse(Link.DataElement.OfflineValue), 2));
                                    break;
                                case DataType.Int64:
                                case DataType.Double:
                                    Expr = Expr.Replace(BinOFuncStr, Convert.ToString(Int64.Parse(Link.DataElement.OfflineValue), 2));
                                    break;
                            }
                        }
                        catch { }
                    }
                    #endregion

                    // DataElement is never null by this point because of the skip above, so this
                    // branch always substitutes the online value. The bare ID is only replaced
                    // where no further digit follows, so "I1" does not match inside "I12".
                    if (Expr.Contains(ID))
                        if (Link.DataElement == null)
                            EvaluationFailureMessage += "Broken data link for " + ID + "\n";
                        else
                            Expr = Regex.Replace(Expr, Regex.Escape(ID) + @"(?!\d)", m => Link.DataElement.OnlineValue);
                }

                return (Expr);
            }
        }

        /// <summary>
        /// Get a copy of the text expression with all of the input expressions replaced with their current online value.
        /// Numerical expressions are replaced with their evaluated text.
        /// </summary>
        public string TextOutput
        {
            get
            {
                string UnevalExpr = UnevaluatedTextOutput;

                #region Evaluate Numerical Expressions
                // The non-greedy match pairs each "#{" with the nearest following "}#". Nested
                // blocks are not supported.
                List<string> NumExprs = (from Match m in Regex.Matches(UnevalExpr, "#{.*?}#")
                               select m.Value).ToList();
                foreach (string NumExpr in NumExprs)
                {
                    // Trim strips '#', '{' and '}' only from the ends, so a value whose text
                    // itself starts or ends with '}' loses those characters.
                    string RawExpr = NumExpr.Trim(new char[] { '#', '{', '}' });
                    try
                    {
                        DataTable dt = new DataTable();
                        // DataTable.Compute uses its own expression syntax, for example "(10 + 5)
                        // / 2" gives 7.5. The result goes through the current culture's ToString,
                        // so the decimal separator depends on the locale.
                        string Result = Convert.ToDouble(dt.Compute(RawExpr, null)).ToString();
                        // Replace changes every identical occurrence, so a repeated block is
                        // evaluated once and substituted everywhere.
                        UnevalExpr = UnevalExpr.Replace(NumExpr, Result);
                    }
                    catch
                    {
                        UnevalExpr = UnevalExpr.Replace(NumExpr, "?");
                        EvaluationFailureMessage += "Failed to evaluate linked text numerical expression: " + RawExpr + "\n";
                    }
                }
                #endregion
                #region Evaluate Boolean Expressions
                // Boolean blocks are evaluated after the numeric ones, so a "%{...}%" block can
                // compare results produced by "#{...}#" blocks.
                List<string> BoolExprs = (from Match m in Regex.Matches(UnevalExpr, "%{.*?}%")
                               select m.Value).ToList();
                foreach (string BoolExpr in BoolExprs)
                {
                    string RawExpr = BoolExpr.Trim(new char[] { '%', '{', '}' });
                    try
                    {
                        DataTable dt = new DataTable();
                        // A non-boolean result makes the cast throw, and the block becomes "?".
                        bool Result = (bool)dt.Compute(RawExpr, null);
                        UnevalExpr = UnevalExpr.Replace(BoolExpr, Result ? "TRUE" : "FALSE");
                    }
                    catch
                    {
                        UnevalExpr = UnevalExpr.Replace(BoolExpr, "?");
                        EvaluationFailureMessage += "Failed to evaluate linked text boolean expression: " + RawExpr + "\n";
                    }
                }
                #endregion

                // Throws only on the first failing evaluation after a success. Later failures
                // return text containing "?" without throwing, until an evaluation has no failure.
                if (string.IsNullOrEmpty(EvaluationFailureMessage))
                {
                    EvaluationFailure = false;
                }
                else if (!EvaluationFailure)
                {
                    EvaluationFailure = true;
                    throw new Exception(EvaluationFailureMessage);
                }

                return (UnevalExpr);
            }
        }
        public bool InputsValid { get { return (Inputs.FindAll(I => I.DataElement == null).Count == 0); } }
        /// <summary>
        /// Unlike OperationGroup, every input must be initialised here, including ones the
        /// expression never references.
        /// </summary>
        public bool InputsInitialized { get { return (InputsValid ? (Inputs.FindAll(I => !I.DataElement.ClientDataInitialized).Count == 0) : false); } }

        #endregion

        #region Support functions
        /// <summary>
        /// Generate a exact copy of the data linked text.
        /// </summary>
        /// <param name="DeviceManager"></param>
        /// <returns></returns>
        public DataLinkedText GenerateDuplicate(DeviceManager DeviceManager)
        {
            // Runtime failure state is not copied, so the duplicate starts without a latched
            // failure.
            DataLinkedText NewDataLinkedText = new DataLinkedText();
            foreach (DataElementLink Link in Inputs)
                NewDataLinkedText.Inputs.Add(new DataElementLink(DeviceManager, Link.XMLID));

            NewDataLinkedText.TextExpression = TextExpression;
            NewDataLinkedText.VariedInputListsSelected = VariedInputListsSelected;

            return (NewDataLinkedText);
        }

        /// <summary>
        /// Get the human-readable ID for an input, whether it is bound or not bound to a data element.  This is the name that needs to be used in an operation
        /// expression when referring to a specific input.
        /// </summary>
        /// <param name="Input">The input DataElementLink to find the human-readable ID for.</param>
        /// <returns>Human readable ID of the input link.</returns>
        public string GetInputID(DataElementLink Input)
        {
            return (Inputs.Contains(Input) ? "I" + (Inputs.IndexOf(Input) + 1).ToString() : "I?");
        }
        #endregion

        #region XML Serialization Methods
        /// <summary>
        /// Read attributes from a sub-node of the XML that represents a DataLinkedText object.
        /// </summary>
        /// <param name="AttributeSetXML">The XML node of the full XML document that represents this DataLinkedText.</param>
        public void LoadAttributesFromXML(XElement AttributeSetXML, DeviceManager DeviceManager)
        {
            TextExpression = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, "TextExpression");

            string DataLinkXML;
            int Scans = 0;
            Inputs.Clear();
            do
            {
                // Scanning stops at the first missing index, in the same way as OperationGroup.
                DataLinkXML = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, "TextInput" + Scans);
                if (!string.IsNullOrEmpty(DataLinkXML))
                {
                    DataElementLink NewLink = new DataElementLink(DeviceManager, DataLinkXML);
                    Inputs.Add(NewLink);
                }
                Scans++;
            }
            while (!string.IsNullOrEmpty(DataLinkXML));
        }
        /// <summary>
        /// Generate an XML attributes to represent this data in XML serialization.
        /// </summary>
        /// <returns>Generated XML</returns>
        public List<XAttribute> GenerateXMLAttributes()
        {
            List<XAttribute> DataLinkedTextXML = new List<XAttribute> { };

            DataLinkedTextXML.Add(new XAttribute("TextExpression", TextExpression)); // Text expression
            foreach (DataElementLink Link in Inputs)
                DataLinkedTextXML.Add(new XAttribute("TextInput" + Inputs.IndexOf(Link), Link.XMLID)); // List of Name=IOTag line entries
            
            return (DataLinkedTextXML);
        }
        #endregion
    }
}
