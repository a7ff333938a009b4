/*
 * Lets the user delete stored custom resolutions. On load, the list from
 * RegistryPersister.CustomResolutions is copied into an observable collection bound to the list
 * control. Deletions edit only that copy. OK writes the remaining items back, and Cancel discards
 * them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// Interaction logic for CustomDeviceResolutionsDialog.xaml
    /// </summary>
    public partial class CustomDeviceResolutionsDialog:System.Windows.Window
    {
        public CustomDeviceResolutionsDialog()
        {
            InitializeComponent();
        }

        private void Window_Loaded( object sender, RoutedEventArgs e )
        {
            List<CustomResolution> resolutions = RegistryPersister.CustomResolutions;
            
            // An observable copy lets the list refresh when an item is removed, without changing
            // the stored list until OK.
            ObservableCollection<CustomResolution> cols =  new ObservableCollection<CustomResolution>(resolutions);

            Resolutions.ItemsSource = cols; 
        }

        private void DeleteResolution_Click( object sender, RoutedEventArgs e )
        {
            int idx = Resolutions.SelectedIndex;
            if ( idx >= 0 )
            {
                ObservableCollection<CustomResolution> cols = Resolutions.ItemsSource as ObservableCollection<CustomResolution>;
                if ( cols != null && cols.Count > idx )
                {
                    // The selected index matches the collection position because ItemsSource is
                    // this collection, and the count check rejects an index past the end.
                    cols.RemoveAt( idx );
                }
            }
        }

        private void Cancel_Click( object sender, RoutedEventArgs e )
        {
            this.DialogResult =false;
            this.Close();
        }

        private void Ok_Click( object sender, RoutedEventArgs e )
        {
            List<CustomResolution> res = new List<CustomResolution>((ObservableCollection<CustomResolution>)Resolutions.ItemsSource);
            RegistryPersister.CustomResolutions = res;
            this.DialogResult = true;
            this.Close();
        }
    }
}
