/*
 * Shows a notice about custom collision data for a physics object and, on closing, hands the
 * user's choice back to that object. Continue schedules an import of custom collision data. The
 * docs button opens the help page and schedules a revert of the collision type. Both go through
 * CallBackToSource, which queues the action on the calling thread's dispatcher after a short
 * delay, so it runs later on that thread instead of inside the click handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using Coroutine=System.Collections.IEnumerator;
using DrataZo.Utility;
using System.ComponentModel;
using System.Windows.Threading;
using DrataZo.GameObjects.Attributes;
using System.Threading;
using System.Threading.Tasks;

namespace DrataZo.Xaml
{
    public partial class CustomCollisionInfoDialog : Window, INotifyPropertyChanged
    {
        public CustomCollisionInfoDialog(DrataZo.GameObjects.Physics source)
        {
            InitializeComponent();
            m_source = source;

        }

        /// <summary>
        /// May be null; then neither button does a callback, and each only does its other work and
        /// closes the window.
        /// </summary>
        private DrataZo.GameObjects.Physics m_source;

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            
            if (m_source != null)
            {
                CallBackToSource(()=>m_source.ImportCustomCollisionData());
            }
            this.Close();
        }

        private void OpenDocs_Click(object sender, RoutedEventArgs e)
        {
            ProjectManager.Instance.OpenURL(Properties.Settings.Default.GSURLCustomCollisionsDoc);
            if (m_source != null)
            {
                CallBackToSource(() => m_source.RevertCollisionType());
            }
            this.Close();
        }

        private void CallBackToSource(Action act)
        {
            
            // Captured here on the UI thread, because inside the task CurrentDispatcher would
            // belong to the worker thread instead.
            var dispatcher = Dispatcher.CurrentDispatcher;
            Task task = new Task(() => { 
                System.Threading.Thread.Sleep(100);
                dispatcher.BeginInvoke(act); 
                    });
            task.Start();
            
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
