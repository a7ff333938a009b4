using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using DrataZo.Tables;

namespace DrataZo.Xaml
{
    /// <summary>
    /// The backstage page: the table editor of the table chosen in the library, else the behaviors
    /// of the prototype chosen in the actor library.
    /// </summary>
    public partial class BehaviorAndAttributesSelection : Page
    {
        private TableWrapper m_table;

        /// <summary>
        /// Built by MainPage's constructor, after MainPage.Instance is set.
        /// </summary>
        public BehaviorAndAttributesSelection()
        {
            InitializeComponent();
            MainPage.Instance.SelectedPrototypeChanged += new PropertyChangedEventHandler(SelectedPrototypeChanged);
        }

        /// <summary>
        /// The table being edited; null shows the behaviors again. The editor reads the table
        /// through MainPage.CurrentTable, so it is made after the table is set.
        /// </summary>
        public TableWrapper Table
        {
            get { return m_table; }
            set
            {
                m_table = value;
                TableFrame.Content = value != null ? new DrataZo.Xaml.Tables.TableEditorPage() : null;
                BehaviorHost.Visibility = value != null ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// Shows the behaviors of the prototype just selected in the actor library.
        /// </summary>
        public void SelectPrototype()
        {
            Table = null;
            BehaviorHost.DataContext = MainPage.Instance.SelectedPrototype;
        }

        /// <summary>
        /// Follows every change of the selection, so a deleted prototype or a closed project
        /// (the selection set to null) leaves no tree of the old actor on the page. The table
        /// editor is left as it is.
        /// </summary>
        private void SelectedPrototypeChanged(object sender, PropertyChangedEventArgs e)
        {
            BehaviorHost.DataContext = MainPage.Instance.SelectedPrototype;
        }
    }
}
