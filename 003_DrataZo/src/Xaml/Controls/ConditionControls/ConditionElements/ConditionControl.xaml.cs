/*
 * Hosts an editor for one condition. When the DataContext becomes a ConditionViewModel, an editor
 * element is created by reflection from the condition's UXClassName. If it is a UserControl, it is
 * bound to the model's Condition. It then replaces the contents of MainContentStackPanel on a
 * later dispatcher pass.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.Xaml.Controls.ConditionControls.ConditionElements
{
    /// <summary>
    /// Interaction logic for ConditionControl.xaml
    /// </summary>
    public partial class ConditionControl : UserControl
    {
        public ConditionControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The editor type is looked up by name in this assembly's
        /// DrataZo.BehaviorLibrary.Conditions namespace. An unknown name yields null, and the
        /// existing panel content is left as it was.
        /// </summary>
        private void GenerateConditionControl(ConditionViewModel model)
        {
            if(model == null)
                return;

            string UXClassName;
            // Returns when Condition or its Info is null, leaving the panel as it was.
            if (model.Condition is not { Info: { } })
                return;


            UXClassName = model.Condition.Info.UXClassName;
            object uxElement =
                Assembly.GetExecutingAssembly()
                    .CreateInstance($"DrataZo.BehaviorLibrary.Conditions.{UXClassName}");

            if (uxElement is not UIElement conditionControlUi)
            {
                return;
            }
            
            var uxUserControl = uxElement as UserControl;

            // The panel swap is queued at Background priority, so it runs after this method
            // returns; the DataContext set below is therefore in place before the editor is shown.
            Dispatcher.BeginInvoke(
                new Action(
                    delegate
                    {
                        MainContentStackPanel.Children.Clear();
                        MainContentStackPanel.Children.Add(conditionControlUi);
                    }),
                System.Windows.Threading.DispatcherPriority.Background);

            if (uxUserControl != null)
            {
                uxUserControl.DataContext = model.Condition;
            }
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(e.NewValue != null)
            {
                //Force User Control to create UI
                if (e.NewValue.GetType() == typeof(ConditionViewModel))
                {
                    GenerateConditionControl((ConditionViewModel)e.NewValue);
                }
                else
                {
                    MainContentStackPanel.Children.Clear();
                }
            }
        }
    }
}
