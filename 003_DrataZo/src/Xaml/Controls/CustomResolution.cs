/*
 * Plain data holder pairing a name with a width and a height.
 */
namespace DrataZo.Xaml.Controls
{
    public class CustomResolution
    {
        public string Name { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }
    }
}
