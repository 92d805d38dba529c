namespace BelneNo
{
    /// <summary>
    /// Debug trace lines tagged with the name of the part that writes them.
    /// </summary>
    public class DebugOut
    {
        private readonly string Name;

        public DebugOut(string name)
        {
            Name = name;
        }

        public void Dbg(string s)
        {
            System.Diagnostics.Debug.WriteLine(Name + ": " + s);
        }
    }
}
