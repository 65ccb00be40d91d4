/*
 * Turns an image embedded in this assembly into a WPF bitmap that is fully read into memory.
 */
using System.IO;
using System.Windows.Media.Imaging;

namespace Utilities
{
    /// <summary>
    /// Loads the dialog icons embedded as Utilities.Images.*.
    /// </summary>
    public static class ImageProvider
    {
        public static BitmapImage GetBitmapImage(string file)
        {
            using (Stream stream = typeof(ImageProvider).Assembly.GetManifestResourceStream("Utilities.Images." + file))
            {
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                // OnLoad makes EndInit read every pixel at once, so the image stays usable after
                // the using block disposes the stream.
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                return image;
            }
        }
    }
}
