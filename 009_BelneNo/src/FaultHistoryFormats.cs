/*
 * Names the fault history formats; None is zero, the default value.
 */
namespace BelneNo
{
    public enum FaultHistoryFormats
    {
        None, U5K, Clx
    }
}
