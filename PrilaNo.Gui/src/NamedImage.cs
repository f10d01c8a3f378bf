/*
 * Pairs an image with a name and loads such pairs from the calling assembly's embedded resources.
 * Every resource whose name starts with the given prefix is decoded, and its exact magenta pixels
 * are replaced with transparent ones. The result is stored under the last dot-separated segment of
 * the resource name.
 */
using System;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;

namespace PrilaNo.Gui
{
    /// <summary>
    /// Задает имя к картинке
    /// </summary>
    public class NamedImage : INamedImage
    {
        Image image;
        string name;

        public NamedImage(string name, Image image)
        {
            this.name = name;
            this.image = image;
        }

        /// <summary>
        /// FromArgb with three components gives alpha 255, so only fully opaque pure magenta
        /// matches.
        /// </summary>
        static Color sourceTransparentColor = Color.FromArgb(255, 0, 255); // magenta;

        public static INamedImages LoadFromResourses(string prefix)
        {
            // Uses the calling assembly, so this must be called directly from the assembly that
            // embeds the images.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetCallingAssembly();
            string[] names = assembly.GetManifestResourceNames();
            INamedImages images = new NamedImages();

            foreach (string name in names)
            {
                try
                {
                    if (name.StartsWith(prefix))
                    {
                        string[] parts = Path.GetFileNameWithoutExtension(name).Split('.');
                        // For "App.Images.Save.png" the extension is dropped, giving
                        // "App.Images.Save", and the name becomes "Save".
                        string imageName = parts[parts.Length - 1];
                        Image image;
                        using (Stream stream = assembly.GetManifestResourceStream(name))
                        using (Image source = Image.FromStream(stream, true))
                            image = MakeTransparent(source);

                        images.Add(new NamedImage(imageName, image));
                    }
                }
                catch (Exception ex)
                {
                    // A resource that fails to load is traced and skipped, and the remaining
                    // resources still load.
                    System.Diagnostics.Trace.WriteLine(new Exception(  String.Format("Ошибка загрузки {0}", name), ex));
                }
            }
            return images;
        }

        public static Color MakeTransparent(Color color)
        {
            if (color ==  sourceTransparentColor)
                return Color.Transparent;

            return color;            
        }
        
        public static Image MakeTransparent(Image image)
        {
            Bitmap bitmap = new Bitmap(image);
            // The result is a new 32-bit ARGB bitmap, independent of the source, which the caller
            // may then dispose.
            Bitmap result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);

            for (int y = 0; y < image.Height; y++)
                for (int x = 0; x < image.Width; x++)
                {
                    // Copies pixel by pixel, swapping magenta for transparent and keeping every
                    // other color.
                    result.SetPixel(x, y, MakeTransparent(bitmap.GetPixel(x, y)));
                }

            bitmap.Dispose();
            return result;
        }
        #region INamedImage Members

        public Image Image
        {
            get { return image; }
        }

        public string Name
        {
            get { return name; }
        }

        #endregion
    }
}
