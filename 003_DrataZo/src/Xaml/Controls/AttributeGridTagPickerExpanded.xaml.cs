/*
 * A window that binds to itself so its markup can show the current game's actor tags, read from
 * the project manager singleton.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for AttributeGridTagPickerExpanded.xaml
    /// </summary>
    public partial class AttributeGridTagPickerExpanded : Window
    {
        

        public AttributeGridTagPickerExpanded()
        {
            InitializeComponent();

            // Making the window its own data context lets bindings in the markup reach TagList by
            // name.
            DataContext = this;

        }

        public ObservableCollection<String> TagList
        {
            get { return ProjectManager.Instance.Game.ActorTags; }
        }
    }
}
