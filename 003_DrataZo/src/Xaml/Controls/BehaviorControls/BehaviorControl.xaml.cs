using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Controls.BehaviorControls
{
    /// <summary>
    /// The editor area of a behavior node: shows the view of DrataZo.BehaviorLibrary.Behaviors
    /// named by the behavior's Info.UXClassName, the way ConditionControl shows condition views.
    /// </summary>
    public partial class BehaviorControl : UserControl
    {
        public BehaviorControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A behavior without a view of its own (an unknown name) shows nothing. The views read
        /// their DataContext as the BehaviorViewModel.
        /// </summary>
        private void GenerateBehaviorControl(BehaviorViewModel model)
        {
            MainContentStackPanel.Children.Clear();
            if (model.Behavior is not { Info: { } })
                return;

            var uxElement = Assembly.GetExecutingAssembly()
                .CreateInstance($"DrataZo.BehaviorLibrary.Behaviors.{model.Behavior.Info.UXClassName}") as FrameworkElement;
            if (uxElement == null)
                return;

            uxElement.DataContext = model;
            MainContentStackPanel.Children.Add(uxElement);
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is BehaviorViewModel model)
            {
                GenerateBehaviorControl(model);
            }
            else
            {
                MainContentStackPanel.Children.Clear();
            }
        }
    }
}
