/*
 * Pairs an image with the name it is found by and its path inside the project archive.
 */
namespace BelteRel {
    using System.Drawing;

    public class NamedImage {

        public string Name;
        public string RelativePath;
        public Image Image;

        public NamedImage(string Name, string RelativePath, Image Image) {
            this.Name = Name;
            this.RelativePath = RelativePath;
            this.Image = Image;
        }
    }
}
