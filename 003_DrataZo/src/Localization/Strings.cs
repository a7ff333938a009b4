using System.Resources;

namespace DrataZo.Localization
{
    /// <summary>
    /// The editor's localized strings (Strings.resx), read through x:Static in XAML.
    /// </summary>
    public static class Strings
    {
        private static readonly ResourceManager s_resources = new ResourceManager("DrataZo.Localization.Strings", typeof(Strings).Assembly);

        public static string LibraryTabView_ScenesTabView_Header => s_resources.GetString("LibraryTabView_ScenesTabView_Header");

        public static string LibraryTabView_LayersTabView_Header => s_resources.GetString("LibraryTabView_LayersTabView_Header");

        public static string LibraryTabView_ActorsTabView_Header => s_resources.GetString("LibraryTabView_ActorsTabView_Header");

        public static string LibraryTabView_AssetLibraryTabView_Header => s_resources.GetString("LibraryTabView_AssetLibraryTabView_Header");

        public static string LibraryTabView_BehaviorLibraryTabView_Header => s_resources.GetString("LibraryTabView_BehaviorLibraryTabView_Header");

        public static string LibraryTabView_TableNavigationTabView_Header => s_resources.GetString("LibraryTabView_TableNavigationTabView_Header");
    }
}
