/*
 * Hosts a BehaviorPage inside FrameRuleEditor and keeps that page's DataContext in step with this
 * control's. The first data context change creates the page and navigates to it, and later changes
 * only hand the new context to the existing page.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.Xaml.Pages;

namespace DrataZo.Xaml
{
  /// <summary>
  /// Interaction logic for BehaviorAndAttributesControl.xaml
  /// </summary>
  public partial class BehaviorAndAttributesControl : UserControl
  {

    /// <summary>
    /// Registered as a double that defaults to 150.0 when nothing sets it.
    /// </summary>
    public static readonly DependencyProperty AttributesBehaviorsFunctionsProperty = DependencyProperty.Register("AttributesBehaviorsFunctions", typeof(double), typeof(BehaviorAndAttributesControl), new UIPropertyMetadata(150.0));

    public BehaviorAndAttributesControl()
    {
      InitializeComponent();
    }
    
    public double AttributesBehaviorsFunctions
    {
      get { return (double)GetValue(AttributesBehaviorsFunctionsProperty); }
      set { SetValue(AttributesBehaviorsFunctionsProperty, value); }
    }

    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      var page = FrameRuleEditor.Content as BehaviorPage;
      if (page == null)
      {
        page = new BehaviorPage() {DataContext = DataContext};
        FrameRuleEditor.NavigationService.Navigate(page);
      }
      else
      {
        page.DataContext = DataContext;
      }
    }
  }
}
