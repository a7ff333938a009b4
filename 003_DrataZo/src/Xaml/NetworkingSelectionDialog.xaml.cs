/*
 * A WPF window for editing the project's network settings. On load it copies the three keys and
 * the provider from ProjectManager.Instance.NetworkData into properties that raise change
 * notifications. OK writes them back and closes, while Cancel closes without writing. A stored
 * provider of 99 is shown as selection 2 and turned back into 99 on save.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel.Design;

namespace DrataZo.Xaml
{
	public partial class NetworkingSelectionDialog : Window, INotifyPropertyChanged
	{
	    #region PropertyChanged

	    public event PropertyChangedEventHandler PropertyChanged;
	    protected void OnPropertyChanged(String name)
	    {
	        // The handler is copied to a local first, so a subscriber removed between the null
	        // check and the call cannot cause a null invocation.
	        PropertyChangedEventHandler changed = PropertyChanged;
	        if (changed != null)
	        {
                changed(this, new PropertyChangedEventArgs(name));
	        }
	    }
	    #endregion

	    #region Instance Variables
        int m_networkSelection;
	    string m_privateKey;
	    string m_publicKey;
	    string m_gameKey;
        #endregion

	    #region Constructor
        public NetworkingSelectionDialog()
		{
			InitializeComponent();

		}

		#endregion

        #region public properties
        public int NetworkSelection
        {
            get { return m_networkSelection; }
            // ShowKeys is computed from this value and has no setter, so its change must be raised
            // here for bound controls to update.
            set { m_networkSelection = value; OnPropertyChanged("NetworkSelection"); OnPropertyChanged("ShowKeys"); }
        }
        public string PrivateKey
	    {
	        get { return m_privateKey; }
	        set { m_privateKey = value; OnPropertyChanged("PrivateKey"); }
	    }

        public string PublicKey
        {
            get { return m_publicKey; }
            set { m_publicKey = value; OnPropertyChanged("PublicKey"); }
        }
        public string GameKey
        {
            get { return m_gameKey; }
            set { m_gameKey = value; OnPropertyChanged("GameKey"); }
        }
        public Visibility ShowKeys
        {
            // Selection 1 gives Visible, and any other value (for example 0 or 2) gives Collapsed.
            get { return NetworkSelection == 1 ? Visibility.Visible : Visibility.Collapsed; }
        }
        #endregion

        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            PrivateKey = ProjectManager.Instance.NetworkData.PrivateKey;
            PublicKey = ProjectManager.Instance.NetworkData.PublicKey;
            GameKey = ProjectManager.Instance.NetworkData.GameKey;
            var networkSelection = ProjectManager.Instance.NetworkData.Provider;
            // A provider of 99 loads as selection 2, and any other provider, such as 0, loads
            // unchanged.
            if (networkSelection != 99)
            {
                NetworkSelection = networkSelection;
            }
            else
            {
                NetworkSelection = 2;
            }
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            ProjectManager.Instance.NetworkData.PrivateKey = PrivateKey;
            ProjectManager.Instance.NetworkData.PublicKey = PublicKey;
            ProjectManager.Instance.NetworkData.GameKey = GameKey;
            // This reverses the load mapping: selection 2 is stored as 99, and other selections
            // are stored as they are.
            if (NetworkSelection != 2)
            {
                ProjectManager.Instance.NetworkData.Provider = NetworkSelection;
            }
            else
            {
                ProjectManager.Instance.NetworkData.Provider = 99;
            }
            Close();
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Only OK writes to NetworkData, so closing here discards any edits.
            Close();
        }
        #endregion
    }
}
