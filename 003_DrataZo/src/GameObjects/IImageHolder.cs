/*
 * Exposes a read-only WPF BitmapImage through the Bitmap property.
 */
using System.Windows.Media.Imaging;
using System.Xml.Serialization;


namespace DrataZo.GameObjects
{
    public interface IImageHolder
    {
        BitmapImage Bitmap { get; }
    }
}
