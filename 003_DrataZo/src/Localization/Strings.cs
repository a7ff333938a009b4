using System.Globalization;
using System.Resources;

namespace DrataZo.Localization
{
    /// <summary>
    /// The editor's localized strings (Strings.resx), read through x:Static in XAML.
    /// </summary>
    public static class Strings
    {
        public static ResourceManager ResourceManager { get; } = new ResourceManager("DrataZo.Localization.Strings", typeof(Strings).Assembly);

        /// <summary>
        /// The culture the strings are read in; null reads them in the UI culture.
        /// </summary>
        public static CultureInfo Culture { get; set; }

        public static string LibraryTabView_ScenesTabView_Header => ResourceManager.GetString("LibraryTabView_ScenesTabView_Header", Culture);

        public static string LibraryTabView_LayersTabView_Header => ResourceManager.GetString("LibraryTabView_LayersTabView_Header", Culture);

        public static string LibraryTabView_ActorsTabView_Header => ResourceManager.GetString("LibraryTabView_ActorsTabView_Header", Culture);

        public static string LibraryTabView_AssetLibraryTabView_Header => ResourceManager.GetString("LibraryTabView_AssetLibraryTabView_Header", Culture);

        public static string LibraryTabView_BehaviorLibraryTabView_Header => ResourceManager.GetString("LibraryTabView_BehaviorLibraryTabView_Header", Culture);

        public static string LibraryTabView_TableNavigationTabView_Header => ResourceManager.GetString("LibraryTabView_TableNavigationTabView_Header", Culture);
    }
}
