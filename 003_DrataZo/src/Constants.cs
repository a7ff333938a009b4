using System.Collections.Generic;

namespace DrataZo
{
    /// <summary>
    /// File extensions (without the dot) of the assets a project takes. Directly supported files
    /// are used as they are; the others are converted on import. An imported image is saved with
    /// the first directly supported image extension.
    /// </summary>
    public static class Constants
    {
        public static readonly IEnumerable<string> DirectlySupportedImageExtensions = new[] { "png" };
        public static readonly IEnumerable<string> SupportedImageExtensions = new[] { "jpg", "jpeg", "gif", "tiff", "wdp", "bmp" };

        public static readonly IEnumerable<string> DirectlySupportedAudioExtensions = new[] { "ogg", "m4a", "caf" };
        public static readonly IEnumerable<string> SupportedAudioExtensions = new[] { "wav", "mp3", "asf", "wma" };

        public static readonly IEnumerable<string> DirectlySupportedFontExtensions = new[] { "ttf", "otf" };
        public static readonly IEnumerable<string> SupportedFontExtensions = new[] { "fon", "ttc" };
    }
}
