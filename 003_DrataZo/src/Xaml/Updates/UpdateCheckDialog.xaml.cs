namespace DrataZo.Xaml.Updates {
    using System;
    using System.Net;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Interaction logic for UpdateCheckDialog.xaml
    /// </summary>
    public partial class UpdateCheckDialog : System.Windows.Window {

        public UpdateCheckDialog() {
			this.InitializeComponent();
		}

        /// <summary>
        /// The check runs once the window has loaded, and it runs synchronously on the UI thread.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            GetUpdateInfo();
        }

        // Show the timeout message once the progress animation completes
        private void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            UpdateText.Text = (string)this.FindResource("Timeout");
        }

        /// <summary>
        /// Opens either NewVersionDialog or UpToDateDialog, then closes this window; when the update
        /// host doesn't answer, the window stays.
        /// </summary>
        private void GetUpdateInfo()
        {
            WebRequest request = WebRequest.Create("http://www.dratazo.example");

            request.Method = "GET";
            try
            {
                request.GetResponse().Close();
            }
            catch (WebException)
            {
                // No answer: the window stays open and its progress animation ends on the
                // timeout message.
                return;
            }

            string version = "1.0.1";
            if (this.IsNewerVersion(version))
            {
                NewVersionDialog newVersionDialog = new NewVersionDialog(version);
                
                newVersionDialog.Show();
            }
            else
            {
                UpToDateDialog upToDateDialog = new UpToDateDialog();
                upToDateDialog.Show();
            }

            // Show is modeless, so the result dialog stays open after this window closes.
            this.Close();
        }

        /***
            Version Check
        ***/
        private bool IsNewerVersion(string version)
        {
            // parse for version numbers
            string[] incomingVersionNumbers = version.Split(".".ToCharArray());
            // Compares major, then revision, then build as integers, so "1.10.0" is newer than
            // "1.9.5". Equal versions return false. A later part is read only when the earlier
            // ones are equal. Missing parts throw IndexOutOfRangeException, and non-numeric parts
            // throw FormatException.
            string[] userVersionNumbers = ProjectManager.Instance.GSCVersion.Split(".".ToCharArray());

            // check major version first
            if (Int32.Parse(incomingVersionNumbers[0]) > Int32.Parse(userVersionNumbers[0])) // if major > major
                return true;
            // and then the revision number
            else if (Int32.Parse(incomingVersionNumbers[0]) == Int32.Parse(userVersionNumbers[0])) // if major == major
            {
                if (Int32.Parse(incomingVersionNumbers[1]) > Int32.Parse(userVersionNumbers[1])) // if revision > revision
                    return true;
                // and then the build number
                else if (Int32.Parse(incomingVersionNumbers[1]) == Int32.Parse(userVersionNumbers[1])) // if revision == revision
                {
                    if (Int32.Parse(incomingVersionNumbers[2]) > Int32.Parse(userVersionNumbers[2])) // if build > build
                        return true;
                }
            }

            return false;
        }
    }
}
