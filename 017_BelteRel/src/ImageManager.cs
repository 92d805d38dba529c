/*
 * Keeps a project's images in memory as named entries, each paired with a path under media/, so
 * other code can add, find, list, remove and reload them. Images come from a file on disk, from an
 * Image already in memory, or from the media/ entries of a project zip. Failures in removing
 * images and in loading from the zip are written to the workspace debug log instead of being
 * thrown.
 */
namespace BelteRel {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.IO.Compression;

    public class ImageManager {
        public ProjectManager ProjectManager;
        private List<NamedImage> Images = new List<NamedImage>();

        public ImageManager(ProjectManager ProjectManager) {
            this.ProjectManager = ProjectManager;
        }

        public void AddImage(string ImagePath) {
            // For C:\pics\logo.png this gives the name logo.png and the path media/logo.png, so
            // same-named files from different folders clash.
            string ImageName = Path.GetFileName(ImagePath);
            string RelativeImagePath = "media/" + ImageName;
            if (Images.Find(NI => NI.Name == ImageName) != null) {
                throw new Exception("Image with name " + ImageName + " already exists.");
            }
            try {
                Images.Add(new NamedImage(ImageName, RelativeImagePath, Image.FromFile(ImagePath)));
            } catch {
                throw new Exception("Image file error.");
            }
        }

        public void AddImage(string ImageName, Image ImageToAdd) {
            string RelativeImagePath = "media/" + ImageName;
            if (Images.Find(NI => NI.Name == ImageName) != null) {
                throw new Exception("Image with name " + ImageName + " already exists.");
            }
            Images.Add(new NamedImage(ImageName, RelativeImagePath, ImageToAdd));
        }

        public NamedImage GetImage(string ImageName) {
            // Returns null when no image has this exact, case-sensitive name.
            return Images.Find(NI => NI.Name == ImageName);
        }

        public NamedImage GetImage(Image Image) {
            // Matches by reference, so only the stored Image instance itself is found.
            return Images.Find(NI => NI.Image == Image);
        }

        public List<NamedImage> GetImages() {
            // Returns the internal list itself, not a copy.
            return Images;
        }

        public List<string> GetImageNames() {
            List<string> ReturnNames = new List<string>();
            foreach (NamedImage NI in Images) {
                ReturnNames.Add(NI.Name);
            }
            return ReturnNames;
        }

        public void RemoveImage(NamedImage ImageToRemove) {
            if (!Images.Remove(ImageToRemove)) {
                ProjectManager.WorkspaceManager.AddDebugEntry("Warning", "ImageManager.RemoveImage", "Image with name " + ImageToRemove.Name + " was not found.");
            }
        }

        public void ClearImages() {
            Images.Clear();
        }

        public void LoadImagesFromProjectZip(ZipArchive ProjectZip) {
            ClearImages();
            try {
                foreach (ZipArchiveEntry Entry in ProjectZip.Entries) {
                    // For media/logo.png the name is logo.png and the full path is kept.
                    if (Entry.FullName.Contains("media/")) {
                        MemoryStream MS = new MemoryStream();
                        Entry.Open().CopyTo(MS);
                        // Rewinds after copying so decoding starts at the first byte.
                        MS.Position = 0;
                        Images.Add(new NamedImage(Entry.Name, Entry.FullName, Image.FromStream(MS)));
                    }
                }
            } catch (Exception e) {
                ProjectManager.WorkspaceManager.AddDebugEntry("Error", "ImageManager.LoadImagesFromProjectZip", e.Message);
            }
        }
    }
}
