/*
 * Code-behind for a page holding a tab control. It registers an attached boolean IsFirstTab, false
 * by default, that markup can set on elements. On load it replaces each tab header with the
 * localized text for that header.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using DrataZo.Utility;

namespace DrataZo.Xaml
{
    /// <summary>
    /// Interaction logic for AttributesEditorTabView.xaml
    /// </summary>
    public partial class AttributesEditorTabView : Page
    {
        public AttributesEditorTabView()
        {
            this.InitializeComponent();
        }

        private void Canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            return;
        }

        #region Tab Has Padding

        /// <summary>
        /// Registered as attached so it can be set on any element, not only on this page.
        /// </summary>
        public static readonly DependencyProperty IsFirstTabProperty = DependencyProperty.RegisterAttached("IsFirstTab", typeof(bool), typeof(AttributesEditorTabView), new UIPropertyMetadata(false));
        public static bool GetIsFirstTab(DependencyObject obj)
        {
            return (bool)obj.GetValue(AttributesEditorTabView.IsFirstTabProperty);
        }

        public static void SetIsFirstTab(DependencyObject obj, bool value)
        {
            obj.SetValue(AttributesEditorTabView.IsFirstTabProperty, value);
        }

        #endregion

        #region Tabs Size

        #region Tab Header

        void TabControl_Loaded(object sender, RoutedEventArgs e)
        {
            TabControl tabControl = sender as TabControl;
            if (tabControl == null)
                return;

            // Every item must be a TabItem with a non-null header, since the foreach cast and
            // ToString would throw otherwise.
            foreach (TabItem tabItem in tabControl.Items)
                tabItem.Header = UtilityMethods.ToLocalizedString(tabItem.Header.ToString());
        }


        #endregion
        
        #endregion

    }

    
}
