/*
 * Code-behind for a behavior view that, once loaded, makes sure the bound behavior has an "index"
 * attribute starting at 0. When a NextPrev entry with Id "index" is selected, a flag is set and
 * PropertyChanged is raised so bindings re-read IsIndexSelected as Visible. Any other selection
 * collapses it. Game and NextPrev expose shared project data to bindings.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors {
    public partial class ChangeScene : INotifyPropertyChanged {
        public ChangeScene() {
            InitializeComponent();
        }

        public void OnLoad(object sender, RoutedEventArgs e)
        {
            var viewModel =  this.DataContext as BehaviorViewModel;
            // The attribute is added only when it is missing, so reloading the view keeps an
            // existing index. Nothing happens if the DataContext is not a BehaviorViewModel.
            if(viewModel != null && viewModel.Behavior!= null && viewModel.Behavior.Attributes["index"] == null)
            {
                var indexAttr = new IndexAttribute();
                indexAttr.Id = "index";
                indexAttr.Value = 0;
                viewModel.Behavior.Attributes.Add(indexAttr);
            }
        }

        public Game Game {
            get => ProjectManager.Instance.Game;
        }
        

        public NextPrevList NextPrev => Scene.NextPrev;

        private bool   mShowIndex = false;
        public Visibility IsIndexSelected {
            get {
                if(!mShowIndex)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }

        private void Scene_SelectionChanged(object sender, SelectionChangedEventArgs e) {

            // An empty selection or a non-"index" entry clears the flag.
            if(e.AddedItems.Count > 0 && e.AddedItems[0] is NextPrev && ((NextPrev)e.AddedItems[0]).Id == "index")
                mShowIndex = true;
            else
                mShowIndex = false;
            OnPropertyChanged("IsIndexSelected");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
