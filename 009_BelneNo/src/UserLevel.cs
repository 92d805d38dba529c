/*
 * Ranks user levels by their numeric values.
 */
namespace BelneNo
{
    public enum UserLevel
    {
        /// <summary>
        /// The last two levels are pinned at the top of int's range.
        /// </summary>
        Users, Maintenance, OEM, SoldaRio = int.MaxValue - 1, InternalUse = int.MaxValue
    }
}
