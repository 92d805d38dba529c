/*
 * Holds one variable's name, size and element count, all set by the constructor.
 */
namespace SD3UserProgramEditor
{
    public class RegisterMapEntry
    {

        public string VarName;
        public int VarSize;
        public int ElementCount;

        public RegisterMapEntry(string n, int v, int c)
        {
            VarName = n;
            VarSize = v;
            ElementCount = c;
        }


    }
}
