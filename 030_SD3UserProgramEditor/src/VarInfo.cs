namespace SD3UserProgramEditor
{
    /// <summary>
    /// One variable of the project: name, C type and description.
    /// </summary>
    public class VarInfo
    {
        public string VarName = string.Empty;
        public string VarType = string.Empty;
        public string VarDesc = string.Empty;

        public VarInfo()
        {
        }

        public VarInfo(string name, string type, string desc)
        {
            VarName = name;
            VarType = type;
            VarDesc = desc;
        }
    }
}
