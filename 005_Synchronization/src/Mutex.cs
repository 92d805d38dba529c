/*
 * Int-based lock where 1 means free and 0 means held.
 */
namespace Synchronization
{
    public static class Mutex
    {
        /// <summary>
        /// Returns true only when it atomically swapped 1 to 0.
        /// </summary>
        public static bool GetMutex(ref int obj) => System.Threading.Interlocked.CompareExchange(ref obj, 0, 1) == 1;

        public static void ReleaseMutex(ref int obj) => System.Threading.Interlocked.Exchange(ref obj, 1);
    }
}
