/*
 * Holds the inputs, outputs and operation texts of one operation group, and copies, checks and
 * serializes them. GenerateDuplicate and LoadAttributesFromXML rebuild every link from its XMLID
 * through a DeviceManager. The static function names mark the forms of an input reference that do
 * not need live client data, which InputsInitialized relies on. Inputs and outputs are referred to
 * by their one-based IDs (I1, O1 and so on), so their positions in the lists are part of each
 * stored expression.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace BelteRel
{
    /// <summary>
    /// OpertationGroup encapsulates a set of data inputs, data outputs, and operations set.
    /// 
    /// Operations may be in the form: param1 = 3 + 2, param2 = (0.6 * param3) - 10, would include a distinct operation in the list as:
    /// param1 = 3 + 2
    /// param2 = (0.6 * param3) - 10
    /// </summary>
    public class OperationGroup
    {
        #region Constructor
        public OperationGroup(OperationGroupType GroupType)
        {
            this.GroupType = GroupType;
        }
        #endregion

        #region Statics
        /// <summary>
        /// Function names given to Utilities.GetFunctionExpression to build the text that refers to
        /// a function of one input; the same names are used by DataLinkedText and
        /// ShiftExpressionGroup.
        /// </summary>
        public static string DataLinkInitializedFunctionName = "DLI";
        public static string OfflineFunctionName = "OFL";
        public static string DescriptionFunctionName = "DSC";
        public static string DescriptionUpperCaseFunctionName = "DSCU";
        public static string LowerLimitFunctionName = "LL";
        public static string UpperLimitFunctionName = "UL";
        public static string OutputToOfflinePrefix = "|>OFL<|";
        #endregion


        /// <summary>
        /// Generate a exact copy of the operation group.
        /// </summary>
        /// <param name="DeviceManager"></param>
        /// <returns></returns>
        public OperationGroup GenerateDuplicate(DeviceManager DeviceManager)
        {
            // The copy binds to the given DeviceManager, because each link is rebuilt from its
            // XMLID rather than shared with this group.
            OperationGroup NewOperationGroup = new OperationGroup(GroupType);
            foreach (DataElementLink Link in Inputs)
                NewOperationGroup.Inputs.Add(new DataElementLink(DeviceManager, Link.XMLID));
            foreach (DataElementLink Link in Outputs)
                NewOperationGroup.Outputs.Add(new DataElementLink(DeviceManager, Link.XMLID));
            foreach (string Expression in Operations)
                NewOperationGroup.Operations.Add(Expression);

            NewOperationGroup.VariedInputListsSelected = VariedInputListsSelected;
            NewOperationGroup.VariedOutputListsSelected = VariedOutputListsSelected;

            return (NewOperationGroup);
        }

        /// <summary>
        /// IDs are one-based by list position, so Inputs[0] is "I1" and Inputs[2] is "I3"; a link
        /// not in the list gets "I?". Removing or reordering inputs changes the IDs that existing
        /// operations refer to.
        /// </summary>
        public string GetInputID(DataElementLink Input)
        {
            return (Inputs.Contains(Input) ? "I" + (Inputs.IndexOf(Input) + 1).ToString() : "I?");
        }
        /// <summary>
        /// Outputs[0] maps to "O1", Outputs[1] to "O2", by the same one-based rule as GetInputID.
        /// </summary>
        public string GetOutputID(DataElementLink Output)
        {
            return (Outputs.Contains(Output) ? "O" + (Outputs.IndexOf(Output) + 1).ToString() : "I?");
        }



        public bool VariedInputListsSelected = false;
        public bool VariedOutputListsSelected = false;
        public OperationGroupType GroupType = OperationGroupType.Numeric;
        public List<DataElementLink> Inputs = new List<DataElementLink> { };
        public List<DataElementLink> Outputs = new List<DataElementLink> { };
        /// <summary>
        /// Operations[i] belongs to Outputs[i]; LoadAttributesFromXML fills both in one loop so
        /// their indexes match.
        /// </summary>
        public List<string> Operations = new List<string> { };

        /// <summary>
        /// True only when every input is bound to a data element; an empty Inputs list is valid.
        /// </summary>
        public bool InputsValid { get { return (Inputs.FindAll(I => I.DataElement == null).Count == 0); } }
        public bool InputsInitialized
        {
            get
            {
                // The checks below read Link.DataElement, which can only be done once every input
                // is known to be bound.
                if (!InputsValid)
                    return (false);

                #region Remove all valid op expressions
                // Offline, description, upper-case description and limit references are replaced
                // by "_" first. What is left shows which inputs an operation reads as live values;
                // only those need initialized client data.
                List<string> Exprs = new List<string> { };
                foreach (string OpExpr in Operations)
                {
                    string Expr = OpExpr;
                    foreach (DataElementLink Link in Inputs)
                    {
                        // IDs are rebuilt from each link's position, so the text matches what
                        // GetInputID gives for the same link.
                        Expr = Expr.Replace(Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, GetInputID(Link)), "_");
                        Expr = Expr.Replace(Utilities.GetFunctionExpression(OperationGroup.DescriptionFunctionName, GetInputID(Link)), "_");
                        Expr = Expr.Replace(Utilities.GetFunctionExpression(OperationGroup.DescriptionUpperCaseFunctionName, GetInputID(Link)), "_");
                        Expr = Expr.Replace(Utilities.GetFunctionExpression(OperationGroup.LowerLimitFunctionName, GetInputID(Link)), "_");
                        Expr = Expr.Replace(Utilities.GetFunctionExpression(OperationGroup.UpperLimitFunctionName, GetInputID(Link)), "_");
                    }
                    Exprs.Add(Expr);
                }
                #endregion

                #region Check if client data was initialized
                // Returns false on the first operation that still names an input whose client data
                // is not yet initialized. With no operations, or with inputs used only through the
                // functions above, the result is true.
                foreach (string Expr in Exprs)
                    foreach (DataElementLink Link in Inputs)
                        if (Expr.Contains(GetInputID(Link)))
                            if (!Link.DataElement.ClientDataInitialized)
                                return (false);
                #endregion

                return (true);
            }
        }


        #region XML Serialization Methods
        /// <summary>
        /// Read attributes from a sub-node of the XML that represents a OperationGroup object.
        /// </summary>
        /// <param name="AttributeSetXML">The XML node of the full XML document that represents this OperationGroup.  Specifically,
        /// it is the == <TileElement> == tag that indicates this custom page element.</param>
        public void LoadAttributesFromXML(XElement AttributeSetXML, DeviceManager DeviceManager)
        {
            #region Inputs
            string DataLinkXML;
            int Scans = 0;
            Inputs.Clear();
            // Reads OperationInput0, OperationInput1 and so on, stopping at the first missing or
            // empty attribute; any input stored after a gap is not loaded.
            do
            {
                DataLinkXML = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, "OperationInput" + Scans);
                if (!string.IsNullOrEmpty(DataLinkXML))
                {
                    DataElementLink NewLink = new DataElementLink(DeviceManager, DataLinkXML);
                    Inputs.Add(NewLink);
                }
                Scans++;
            }
            while (!string.IsNullOrEmpty(DataLinkXML));
            #endregion
            #region Outputs
            Scans = 0;
            Outputs.Clear();
            // Cleared together with Outputs so that the two lists stay index-aligned.
            Operations.Clear();
            do
            {
                // Output N and its Operation N attribute are read as a pair. Loading stops at the
                // first empty output, so an operation whose output is missing is not loaded.
                DataLinkXML = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, "OperationOutput" + Scans);
                if (!string.IsNullOrEmpty(DataLinkXML))
                {
                    DataElementLink NewLink = new DataElementLink(DeviceManager, DataLinkXML);
                    Outputs.Add(NewLink);

                    // The operation text is added directly to Operations, so the while test
                    // checks only the output link text.
                    Operations.Add(klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, "Operation" + Scans));
                }
                Scans++;
            }
            while (!string.IsNullOrEmpty(DataLinkXML));
            #endregion
        }
        /// <summary>
        /// Generate an XML attributes to represent this data in XML serialization.
        /// </summary>
        /// <returns>Generated XML</returns>
        public List<XAttribute> GenerateXMLAttributes()
        {
            List<XAttribute> OperationGroupXML = new List<XAttribute> { };

            // Attribute indexes are zero-based (OperationInput0), while the IDs used in
            // expressions are one-based (I1).
            for (int i = 0; i < Inputs.Count; i++)
                OperationGroupXML.Add(new XAttribute("OperationInput" + i, Inputs[i].XMLID)); // IOLink Element
            for (int i = 0; i < Outputs.Count; i++)
                OperationGroupXML.Add(new XAttribute("OperationOutput" + i, Outputs[i].XMLID)); // IOLink Element
            for (int i = 0; i < Operations.Count; i++)
                OperationGroupXML.Add(new XAttribute("Operation" + i, Operations[i])); // Operation expression

            return (OperationGroupXML);
        }
        #endregion
    }
}
