/*
 * Works out a shifted location (X, Y) or size (W, H) for a page element from one text expression
 * per axis. Inputs, the timer count and limit functions are substituted into the expression, which
 * DataTable.Compute then evaluates. The constructor sizes ShiftExpressions and EvaluationFailures
 * to match ShiftAxes, and each method indexes all three lists by ShiftAxes.IndexOf, so the lists
 * must stay aligned. A per-axis latch makes GetShiftedAxisValue throw once per run of failures.
 * The serialization methods write and read the expressions and inputs under names built from the
 * axis and the group type.
 */
using Knight;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;

namespace BelteRel
{
    public class ShiftExpressionGroup
    {
        #region Constructor
        public ShiftExpressionGroup(ShiftGroupType GroupType)
        {
            this.GroupType = GroupType;
            
            // For Location or Size this adds two entries. Every expression starts as "0", which
            // GetShiftedAxisValue treats as no shift.
            foreach (ShiftAxis Axis in ShiftAxes)
            {
                ShiftExpressions.Add("0");
                EvaluationFailures.Add(false);
            }
        }

        #endregion

        /// <summary>
        /// Generate a exact copy of the Shift expression group.
        /// </summary>
        /// <param name="DeviceManager"></param>
        /// <returns></returns>
        public ShiftExpressionGroup GenerateDuplicate(DeviceManager DeviceManager)
        {
            // A new group of the same type has the same number of axes, so the indexed copy below
            // cannot run past the end of its lists.
            ShiftExpressionGroup NewShiftExpressionGroup = new ShiftExpressionGroup(GroupType);
            foreach (DataElementLink Link in Inputs)
                NewShiftExpressionGroup.Inputs.Add(new DataElementLink(DeviceManager, Link.XMLID));
            for (int i = 0; i < ShiftExpressions.Count; i++)
                NewShiftExpressionGroup.ShiftExpressions[i] = ShiftExpressions[i];

            NewShiftExpressionGroup.VariedInputListsSelected = VariedInputListsSelected;

            return (NewShiftExpressionGroup);
        }


        #region Derived Properties
        /// <summary>
        /// Built anew on each call; an axis's position in this list is the index into
        /// ShiftExpressions and EvaluationFailures. Location gives [X, Y] and Size gives [W, H].
        /// </summary>
        public List<ShiftAxis> ShiftAxes
        {
            get
            {
                List<ShiftAxis> ShiftAxes = new List<ShiftAxis> { };
                switch (GroupType)
                {
                    case ShiftGroupType.Location:
                        ShiftAxes.Add(ShiftAxis.X);
                        ShiftAxes.Add(ShiftAxis.Y);
                        break;
                    case ShiftGroupType.Size:
                        ShiftAxes.Add(ShiftAxis.W);
                        ShiftAxes.Add(ShiftAxis.H);
                        break;
                }

                return (ShiftAxes);
            }
        }
        #endregion

        /// <summary>
        /// Get the human-readable ID for an input, whether it is bound or not bound to a data element.  This is the name that needs to be used in an operation
        /// expression when referring to a specific input.
        /// </summary>
        /// <param name="Input">The input DataElementLink to find the human-readable ID for.</param>
        /// <returns>Human readable ID of the input link.</returns>
        public string GetInputID(DataElementLink Input)
        {
            // One-based by position: Inputs[0] is "I1". A link not in the list gets "I?".
            return (Inputs.Contains(Input) ? "I" + (Inputs.IndexOf(Input) + 1).ToString() : "I?");
        }

        #region Fields
        public bool VariedInputListsSelected = false;
        public ShiftGroupType GroupType = ShiftGroupType.Location;
        public List<DataElementLink> Inputs = new List<DataElementLink> { };
        public List<string> ShiftExpressions = new List<string> { };

        #endregion

        #region Run-time fields
        /// <summary>
        /// One latch per axis, index-aligned with ShiftAxes. It is set when an exception is thrown
        /// for that axis and cleared only after a successful compute.
        /// </summary>
        private List<bool> EvaluationFailures = new List<bool> { };

        #endregion

        /// <summary>
        /// Evaluate and return the shifted value for a particular axis of this shift expression group.
        /// </summary>
        /// <param name="Axis">Which axis to evaluate</param>
        /// <param name="Origin">The starting point for this axis</param>
        /// <returns>The shifted value of the axis.</returns>
        public int GetShiftedAxisValue(ShiftAxis Axis, int Origin, int TimerCount)
        {
            string EvaluationFailureMessage = "";
            int NewValue = Origin;
            // Axis must be one of this group's ShiftAxes; otherwise IndexOf returns -1 and the
            // list index throws.
            string Expr = ShiftExpressions[ShiftAxes.IndexOf(Axis)];

            if (!string.IsNullOrEmpty(Expr))
            {
                // The timer tag is replaced before the inputs, so the timer count can be used like
                // any input value.
                Expr = Expr.Replace(Utilities.GetUserEnvironmentInputTag(UserEnvironmentInput.TimerCount), TimerCount.ToString());
                // Later inputs go first, so I1 does not match inside I12.
                foreach (DataElementLink Link in Inputs.Reverse<DataElementLink>())
                {
                    string ID = GetInputID(Link);

                    #region Offline / Live
                    string ConvOffStr = Utilities.GetFunctionExpression(OperationGroup.OfflineFunctionName, ID);
                    if (Expr.Contains(ConvOffStr))
                    {
                        // A null DataElement throws here and the exception is swallowed. The
                        // reference is left in place, and the Contains check below then records
                        // the broken link.
                        try { Expr = Expr.Replace(ConvOffStr, Link.DataElement.OfflineValue); }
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
                    #endregion

                    // A bound input whose client data is not initialized stays as plain text. A
                    // failure is recorded and the compute below will probably fail as well.
                    if (Expr.Contains(ID))
                        if (Link.DataElement == null)
                            EvaluationFailureMessage += "Broken data link for " + ID + "\n";
                        else if (!Link.DataElement.ClientDataInitialized)
                            EvaluationFailureMessage += "Client data not initialized for " + ID + "\n";
                        else
                            Expr = Expr.Replace(ID, Link.DataElement.OnlineValue);
                }

                try
                {
                    // An expression of exactly "0" skips the compute, so the result is Origin.
                    if (Expr != "0")
                    {
                        DataTable dt = new DataTable();
                        // Example: Origin 100 with "I1 * 2" and an online value of 5 becomes "5 *
                        // 2", giving 110. Convert.ToInt32 rounds a fractional result to the
                        // nearest even number, so "7 / 2" adds 4.
                        NewValue = Origin + Convert.ToInt32(dt.Compute(Expr, null));
                        EvaluationFailures[ShiftAxes.IndexOf(Axis)] = false;
                    }
                }
                catch (Exception Ex)
                {
                    // On failure the value falls back to Origin, so the element stays unshifted
                    // rather than leaving its position undefined.
                    NewValue = Origin;
                    EvaluationFailureMessage += "Failed to evaluate " + Utilities.StringFromShiftAxis(Axis) + " shift expression: " + Expr + "\n" + Ex.Message + "\n";
                }
            }

            // Throws only when this axis is not already latched, so a repeated failure returns
            // Origin quietly. A compute can succeed and clear the latch while an input failure is
            // still recorded; this line then throws for that input.
            if (!EvaluationFailures[ShiftAxes.IndexOf(Axis)] && !string.IsNullOrEmpty(EvaluationFailureMessage))
            {
                EvaluationFailures[ShiftAxes.IndexOf(Axis)] = true;
                throw new Exception(EvaluationFailureMessage);
            }

            return (NewValue);
        }

        #region XML Serialization Methods
        /// <summary>
        /// Read attributes from a sub-node of the XML that represents a ShiftExpressionGroup object.
        /// </summary>
        /// <param name="AttributeSetXML">The XML node of the full XML document that represents this ShiftExpressionGroup.</param>
        public void LoadAttributesFromXML(XElement AttributeSetXML, DeviceManager DeviceManager)
        {
            foreach (ShiftAxis Axis in ShiftAxes)
            {
                string ShiftExpression = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, Utilities.StringFromShiftAxis(Axis) + "ShiftExpression");
                // An empty or missing attribute becomes "0", which keeps the index-aligned entry
                // non-empty and means no shift.
                ShiftExpression = ShiftExpression == "" ? "0" : ShiftExpression;
                ShiftExpressions[ShiftAxes.IndexOf(Axis)] = ShiftExpression;
            }

            string DataLinkXML;
            int Scans = 0;
            Inputs.Clear();
            do
            {
                // Names look like the group type's string followed by "ShiftInput0"; reading stops
                // at the first missing or empty index.
                DataLinkXML = klibXMLAgent.XMLAgent.GetAttribute(AttributeSetXML, Utilities.StringFromShiftGroupType(GroupType) + "ShiftInput" + Scans);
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
            List<XAttribute> ShiftExpressionGroupXML = new List<XAttribute> { };

            foreach (ShiftAxis Axis in ShiftAxes)
                ShiftExpressionGroupXML.Add(new XAttribute(Utilities.StringFromShiftAxis(Axis) + "ShiftExpression", ShiftExpressions[ShiftAxes.IndexOf(Axis)]));
            
            // The attribute index comes from the link's position, so it matches the zero-based
            // order that LoadAttributesFromXML reads back.
            foreach (DataElementLink Link in Inputs)
                ShiftExpressionGroupXML.Add(new XAttribute(Utilities.StringFromShiftGroupType(GroupType) + "ShiftInput" + Inputs.IndexOf(Link), Link.XMLID));
            
            return (ShiftExpressionGroupXML);
        }
        #endregion
    }
}
