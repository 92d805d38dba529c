namespace BelteRel.Properties
{
    /// <summary>
    /// The images of Resources.resx (blank placeholders), read through a ResourceManager.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("BelteRel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap warning_icon
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("warning_icon"); }
        }

        internal static global::System.Drawing.Bitmap Loading_Circle
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Loading_Circle"); }
        }
    }
}
