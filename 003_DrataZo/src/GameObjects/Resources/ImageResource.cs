using System;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using DrataZo.Utility;

namespace DrataZo.GameObjects.Resources
{
    /// <summary>
    /// An image of the project, kept in the images folder under its name and the first directly
    /// supported extension (png).
    /// </summary>
    [Serializable]
    public class ImageResource : Resource
    {
        private BitmapImage m_bitmap;

        public ImageResource()
        {
            m_type = "image";
        }

        /// <summary>
        /// Brings the file into the project's images folder: a png is copied, any other image is
        /// converted to png. A path that is not rooted names a file already in that folder. A file
        /// that already is the project copy is taken as it is.
        /// </summary>
        public ImageResource(string path) : this()
        {
            string folder = ProjectManager.Instance.FullProjectPath + Globals.GSImagesPath;
            if (!Path.IsPathRooted(path))
            {
                path = folder + path;
            }

            Name = Path.GetFileNameWithoutExtension(path);
            string fileName = Name + "." + Constants.DirectlySupportedImageExtensions.ElementAt(0);
            string target = folder + fileName;

            if (path != target)
            {
                if (string.Equals(Path.GetExtension(path), Path.GetExtension(target), StringComparison.OrdinalIgnoreCase))
                {
                    File.Copy(path, target, true);
                }
                else
                {
                    using (var input = File.OpenRead(path))
                    using (var output = File.Create(target))
                    {
                        var encoder = new PngBitmapEncoder();
                        encoder.Frames.Add(BitmapFrame.Create(input, BitmapCreateOptions.None, BitmapCacheOption.OnLoad));
                        encoder.Save(output);
                    }
                }
            }

            FileRecord = new FileRecord { Name = fileName, Size = new FileInfo(target).Length.ToString() };
        }

        [XmlIgnore]
        public override string Type
        {
            get { return m_type; }
        }

        [XmlIgnore]
        public string FullPath
        {
            get { return ProjectManager.Instance.FullProjectPath + Globals.GSImagesPath + m_file.Name; }
        }

        /// <summary>
        /// The image, read whole on first use so the file is not kept open; null when the file is
        /// missing or is no image.
        /// </summary>
        [XmlIgnore]
        public BitmapImage Bitmap
        {
            get
            {
                if (m_bitmap == null)
                {
                    try
                    {
                        var bitmap = new BitmapImage();
                        bitmap.BeginInit();
                        bitmap.CacheOption = BitmapCacheOption.OnLoad;
                        bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                        bitmap.UriSource = new Uri(FullPath);
                        bitmap.EndInit();
                        bitmap.Freeze();
                        m_bitmap = bitmap;
                    }
                    catch (IOException)
                    {
                    }
                    catch (NotSupportedException)
                    {
                    }
                    catch (FileFormatException)
                    {
                    }
                }
                return m_bitmap;
            }
        }
    }
}
