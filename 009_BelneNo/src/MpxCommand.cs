/*
 * Lists the commands as enum members numbered from zero in declaration order.
 */
namespace BelneNo
{
    public enum MpxCommand
    {
        /// <summary>
        /// Inserting a member renumbers every later one; NoOp is the default value.
        /// </summary>
        NoOp,
        GetParams,
        SetParams,
        GetFStatus,
        GetIStatus,
        FaultReset,
        GetTestData,
        SetTestParams,
        EnableTestMode,
        StartTest,
        DisableTestMode,
        GetSingleParameter,
        SetSingleParameter,
        GetTestMoveCount,
        CommitChanges,
        CancelEdits,
        GetFaultHist
    }
}
