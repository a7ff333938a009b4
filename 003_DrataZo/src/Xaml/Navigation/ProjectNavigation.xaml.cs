/*
 * Code-behind for a WPF page that shows the project of the loaded Game, with its tables, sign-in
 * and upload buttons, and a project screenshot. The Game from ProjectManager.Instance is the
 * page's DataContext, and every table handler reads it from there before acting. Table buttons add
 * or remove tables on that Game. Selecting a table in the list passes it to
 * MainPage.Instance.SetTable. A screenshot can come from a file dialog, a dropped file or a
 * dragged ImageResource, and each path ends in
 * ProjectManager.Instance.RequestSetProjectScreenshot.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Resources;
using DrataZo.Tables;
using DrataZo.Utility;
using DrataZo.Xaml.Publishing;
using System.Windows.Input;

namespace DrataZo.Xaml.Navigation
{
	/// <summary>
	/// Interaction logic for ProjectNavigation.xaml
	/// </summary>
	public partial class ProjectNavigation : Page, IDropReceiver
    {


        #region Constructors...

        /// <summary>
        /// Initializes a new instance of the ProjectNavigation class.
        /// </summary>
		public ProjectNavigation()
        {
            this.InitializeComponent();

            // When no game is loaded yet, DataContext stays unset and every table handler returns
            // early until OnContextChanged supplies a Game.
            if ( ProjectManager.Instance.Game == null )
                return;

            this.DataContext = ProjectManager.Instance.Game;
        }
        #endregion

        #region UI Callbacks

        void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            if ( ProjectManager.Instance.Game == null )
                return;

            if ( !User.Instance.IsLoggedIn )
            {
                LoginWindow loginWindow = new LoginWindow();
                loginWindow.ShowDialog();
            }

            // This second check runs after the modal login window closes, so the upload window
            // opens only if that login succeeded; closing the login window without signing in
            // skips the upload.
            if ( User.Instance.IsLoggedIn )
            {
                UploadNewGameWindow uploadWindow = new UploadNewGameWindow();
                uploadWindow.ShowDialog();
            }
        }

        /// <summary>
        /// Assigns the sender as DataContext only when the sender is a Game and no Game is set yet,
        /// so the first Game assigned is kept and later ones are ignored.
        /// </summary>
        void OnContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ( !(sender is Game) )
                return;

            if ( this.DataContext is Game )
                return;

            this.DataContext = sender as Game;
        }

        #region Tables
        
        void ButtonAddTable_Click(object sender, RoutedEventArgs e)
        {
            Game game = this.DataContext as Game;

            if (game == null || game.Tables == null)
                return;

            // Caps a project at 50 tables; below the cap, the button opens its own context menu
            // placed against this page instead of adding a table directly.
            if ( game.Tables.Count >= 50 )
            {
                MessageBox.Show(UtilityMethods.ToLocalizedString("A Maximum of 50 tables are allowed per project"));
                return;
            }
            (sender as Button).ContextMenu.PlacementTarget = this;
            (sender as Button).ContextMenu.IsOpen = true;
        }

        void ButtonAddTableRegular_Click(object sender, RoutedEventArgs e)
        { 
            Game game = this.DataContext as Game;

            if (game == null || game.Tables == null)
                return;

            // The count is read before the new table is added and is used for its name, so with 3
            // tables listed the new one is named "Table 4".
            int count = ListBoxTables.Items.Count;

            ListBoxTables.SelectedIndex = count;
            ExpanderProjectTables.IsExpanded = true;
            ExpanderProjectDescription.IsExpanded = false;

            string name = UtilityMethods.ToLocalizedString("Table") + " " + (count + 1);
            TableWrapper table = new TableWrapper(name, TableType.TTYPE_DEFAULT);
            // New regular tables are made writable, and every column is then set editable one by
            // one.
            table.ChangeFlag(TableFlags.TABLE_WRITABLE, true);
            int numOfColumns = table.NumberOfColumns();
            for ( int i = 0; i < numOfColumns; i++ )
            {
                table.SetColumnReadOnly(i, false);
            }
            game.AddTable(table, null);
        }

        void ButtonAddTableScoreboard_Click(object sender, RoutedEventArgs e)
        {
            Game game = this.DataContext as Game;

            if ( game == null || game.Tables == null )
                return;

            int count = ListBoxTables.Items.Count;

            ListBoxTables.SelectedIndex = count;
            ExpanderProjectTables.IsExpanded = true;
            ExpanderProjectDescription.IsExpanded = false;

            // Scoreboards are numbered by counting only existing score tables, not all tables:
            // with 2 scoreboards already present, i ends at 3 and the name is "Scoreboard 3".
            int i = 1;
            foreach ( TableWrapper tab in game.Tables )
            {
                if ( tab.TableType == TableType.TTYPE_SCORE )
                {
                    i++;
                }
            }

            string name = UtilityMethods.ToLocalizedString("Scoreboard") + " " + (i );
            TableWrapper table = new TableWrapper(name, TableType.TTYPE_SCORE);
            game.AddTable(table, null);
        }

		void ButtonRemoveTable_Click(object sender, RoutedEventArgs e)
		{
            Game game = this.DataContext as Game;

            if (game == null)
				return;

			if (game.Tables == null)
				return;

			TableWrapper tableToRemove = ListBoxTables.SelectedItem as TableWrapper;

			if (tableToRemove == null)
				return;

			// A table flagged permanent is never removed, and no message is shown.
			if ((tableToRemove.Flags() & (uint)TableFlags.TABLE_PERMANENT) != 0) //cannot delete permanent tables so return!
				return;

			string deleteText = UtilityMethods.ToLocalizedString("Are you sure you want to delete this table?");
			MessageBoxResult result = MessageBox.Show(deleteText, UtilityMethods.ToLocalizedString("Confirm Delete"), MessageBoxButton.OKCancel, MessageBoxImage.Warning, MessageBoxResult.Cancel, MessageBoxOptions.None);
			// Only OK deletes; Cancel is the default result, so closing the box keeps the table.
			if (result == MessageBoxResult.OK)
			{
				if (MainPage.Instance.CurrentTable == tableToRemove) //if the scene graph is showing the nodes of the table to be deleted,
					MainPage.Instance.CurrentTable = null; //stop showing the nodes

                game.RemoveTable(tableToRemove);
			}
		}

		void ListBoxTables_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (!(sender is ListBox))
				return;

			ListBox listBox = sender as ListBox;
			TableWrapper tableToShow = listBox.SelectedItem as TableWrapper;

			// A cleared selection, as after a removal, leaves the table shown in MainPage
			// unchanged.
			if (tableToShow == null)
				return;

			MainPage.Instance.SetTable(tableToShow);
		}

		#endregion Tables

        void SignInButton_Click(object sender, RoutedEventArgs e)
        {
			// The button toggles. When signed in it logs out without awaiting the result.
			// Otherwise it opens a non-modal login window, unlike the modal one used before
			// uploading.
			if (User.Instance.IsLoggedIn)
			{
				LoginManager.Logout().Forget();
				return;
			}

            Window loginWindow = new LoginWindow();
            loginWindow.Show();
        }

        void Border_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.DefaultExt = ".png";
            dlg.Filter = "Image files (.png)|*.png";
            dlg.Title = "Select a 512x512 PNG Image";
            dlg.Multiselect = false;

            bool? result = dlg.ShowDialog();

            // ShowDialog returns true only when the user picks a file, so a cancelled dialog
            // changes nothing.
            if ( result.Value )
            {
                ProjectManager.Instance.RequestSetProjectScreenshot(dlg.FileName);
            }
        }

        #endregion UI Callbacks

        #region IDropReceiver

        public void IDropReceiver_Drop(Object sender, DragEventArgs e)
        {
            // The two format checks are independent, so a drop carrying both a file name and an
            // ImageResource is handled twice, with the internal resource applied last.
            if ( e.Data.GetDataPresent("FileNameW") )
            {
                this.ReceiveExternalDrop(e.Data);
                e.Handled = true;
            }

            if ( e.Data.GetDataPresent(typeof(ImageResource)) )
            {
                this.ReceiveInternalDrop(e.Data);
                e.Handled = true;
            }
        }

        public void ReceiveExternalDrop(IDataObject data)
        {
            // Only the first of the dropped file names is used. The drag in MainPage is then ended
            // here, a step the internal drop path does not take.
            ProjectManager.Instance.RequestSetProjectScreenshot((data.GetData("FileNameW") as string[])[0]);
            MainPage.Instance.EndDrag();
        }

        public void ReceiveInternalDrop(IDataObject data)
        {
            ProjectManager.Instance.RequestSetProjectScreenshot(data.GetData(typeof(ImageResource)) as ImageResource);
        }
        
        #endregion IDropReceiver
    }
}
