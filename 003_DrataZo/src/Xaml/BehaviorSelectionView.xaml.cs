/*
 * Lets the user pick a behavior category in ListBoxBehaviorType and fills BehaviorContainerList
 * with that category's behaviors, its conditions, or the stored custom behaviors, then shows a
 * name and description for the selected item. An item's grid can be dragged out of the list while
 * an AdornerWindow follows the cursor. A dropped BehaviorViewModel is added as a custom behavior,
 * and the Delete key removes a selected custom behavior. The User.Instance change handlers are
 * attached only while the view is visible.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using DrataZo.GameObjects.Behaviors;
using System.Windows;
using System.Windows.Input;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.ViewModel.Library;
using UXInfoType = DrataZo.GameObjects.Behaviors.UXInfoType;
using Condition = DrataZo.GameObjects.Behaviors.Condition;

namespace DrataZo.Xaml
{
  /// <summary>
  /// Interaction logic for BehaviorSelectionView.xaml
  /// </summary>
  public partial class BehaviorSelectionView : UserControl, INotifyPropertyChanged

  {
    private BehaviorLibraryViewModel m_behaviors;
    private Condition conditionContext;
    public event PropertyChangedEventHandler PropertyChanged;
    private Behavior behaviorContext;

    void NotifyPropertyChanged(string info)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(info));
      }
    }

    public BehaviorSelectionView()
    {
      InitializeComponent();
      // In the designer, Behaviors, Containers and Conditions stay null.
      if (!DesignerProperties.GetIsInDesignMode(this))
      {
        Behaviors = new BehaviorLibraryViewModel();
        Containers = new ObservableCollection<object>();
        Conditions = new ObservableCollection<Condition>();
      }
    }

    /// <summary>
    /// Runs when IsPro changes. Clearing the selection and the list's source drops what was listed;
    /// the SelectionChanged that follows finds no BehaviorTagViewModel and returns early.
    /// </summary>
    private void UserPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (propertyChangedEventArgs.PropertyName == "IsPro")
      {
        ListBoxBehaviorType.SelectedItem = null;
        BehaviorContainerList.ItemsSource = null;
      }
    }
    /// <summary>
    /// Set true only when the Custom category is chosen. The BehaviorContext setter reads it to
    /// choose where the name and description come from.
    /// </summary>
    private bool CustomBehaviorsBeingDisplayed { get; set; }

    public ObservableCollection<object> Containers { get; set; }
    public ObservableCollection<Condition> Conditions { get; set; }


    /// <summary>
    /// Each show attaches the two handlers and each hide detaches them, so User.Instance no longer
    /// calls into the view while it is hidden.
    /// </summary>
    private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (e.NewValue.Equals(true))
      {
        User.Instance.PropertyChanged += this.UserPropertyChanged;
        User.Instance.PropertyChanged += this.Behaviors.UserPropertyChanged;
      }
      else
      {
        User.Instance.PropertyChanged -= this.UserPropertyChanged;
        User.Instance.PropertyChanged -= this.Behaviors.UserPropertyChanged;
      }
    }

    public BehaviorLibraryViewModel Behaviors
    {
      get { return m_behaviors; }
      set { m_behaviors = value; NotifyPropertyChanged("Behaviors"); }
    }


    public Condition ConditionContext
    {
      get
      {
        return this.conditionContext;
      }
      // A null value notifies but leaves the previous BehaviorName and BehaviorDescription in
      // place.
      set
      {
        this.conditionContext = value;
        NotifyPropertyChanged("ConditionContext");
        if (value != null)
        {
          this.BehaviorName = this.ConditionContext.Info.DisplayName;
          this.BehaviorDescription = this.ConditionContext.Info.Description;
        }
      }
    }
    public Behavior BehaviorContext
    {
      get
      {
        return this.behaviorContext;
      }
      set
      {
        this.behaviorContext = value;
        NotifyPropertyChanged("BehaviorContext");
        if (value != null)
        {
          // Custom behaviors take their name from Info and show an empty description. Other
          // behaviors look up an application resource keyed by Info.Interface, and if no UXInfo is
          // found the previous text stays.
          if (CustomBehaviorsBeingDisplayed)
          {
            this.BehaviorName = value.Info.DisplayName;
            this.BehaviorDescription = "";
          }
          else
          {
            var uxinfo = Application.Current.Resources[this.behaviorContext.Info.Interface] as UXInfo;
            if (uxinfo != null)
            {
              this.BehaviorName = uxinfo.DisplayName;
            }
            var helpInfo = Application.Current.Resources[this.behaviorContext.Info.Interface] as UXInfo;
            if (helpInfo != null)
            {
              this.BehaviorDescription = helpInfo.Description;
            }
          }
        }
      }
    }
    private string m_behaviorName;
    public string BehaviorName
    {
      get { return m_behaviorName; }
      set { m_behaviorName = value; NotifyPropertyChanged("BehaviorName"); }
    }

    private string m_behaviorDescription;
    public string BehaviorDescription
    {
      get { return m_behaviorDescription; }
      set { m_behaviorDescription = value; NotifyPropertyChanged("BehaviorDescription"); }
    }

    /// <summary>
    /// Rebuilds Containers from Behavior.CustomBehaviors and rebinds the list. It runs after a
    /// drop, after a delete, and when the Custom category is chosen.
    /// </summary>
    private void RefreshCustomBehaviors()
    {
      Containers.Clear();
      foreach (Behavior behavior in Behavior.CustomBehaviors)
      {
        Containers.Add(behavior);
      }

      BehaviorContainerList.ItemsSource = Containers;
    }

    private void Internal_Drop(object sender, DragEventArgs e)
    {
      // Drops of any other data format are ignored. The refresh still runs when the data is not a
      // BehaviorViewModel.
      if (e.Data.GetDataPresent(typeof(BehaviorViewModel)))
      {
        var bvm = e.Data.GetData(typeof(BehaviorViewModel)) as BehaviorViewModel;

        if (bvm != null)
        {
          // A clone is stored, not the dragged instance itself. The library panel's path also
          // gives the clone its own Info, named after the behavior's "name".
          Behaviors.AddCustomBehavior(bvm.Behavior);
        }
        RefreshCustomBehaviors();
      }

    }

    private bool m_dragging = false;
    private Point m_start;
    /// <summary>
    /// Distance in the position units of CorrectGetPosition that the pointer must travel from
    /// m_start before a press becomes a drag.
    /// </summary>
    private double m_threshold = 10;
    private void OnBehaviorContainerMouseDown(object sender, MouseButtonEventArgs e)
    {
      // A double click does not arm a drag. Any other press records the start point.
      if (e.ClickCount == 2)
      {
        return;
      }
      m_start = CorrectMouseMethods.CorrectGetPosition(this);
      m_dragging = true;
    }

    private void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var cb = sender as ListBox;
      if (cb == null)
      {
        return;
      }

      var bt = cb.SelectedItem as BehaviorTagViewModel;
      if (bt == null)
      {
        return;
      }
      this.CustomBehaviorsBeingDisplayed = false;
      // Categories other than Condition and Custom list their Children as they are. When Children
      // is null, the collection is cleared but ItemsSource keeps its old value.
      if (bt.UxInfoType != UXInfoType.Condition && bt.UxInfoType != UXInfoType.Custom)
      {
        Containers.Clear();
        if (bt.Children != null)
        {
          foreach (var kid in bt.Children)
          {
            Containers.Add(kid);
          }

          BehaviorContainerList.ItemsSource = Containers;
        }
      }
      else if (bt.UxInfoType == UXInfoType.Condition)
      {
        Conditions.Clear();
        if (bt.Children != null)
        {
          foreach (var kid in bt.Children)
          {
            // Each child of a Condition category is cast to Condition.
            Conditions.Add((Condition)kid);
          }

          BehaviorContainerList.ItemsSource = Conditions;
        }
      }
      else
      {
        this.CustomBehaviorsBeingDisplayed = true;
        RefreshCustomBehaviors();
      }

    }

    private void BehaviorContainerList_OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key != Key.Delete)
      {
        return;
      }

      if (!(ListBoxBehaviorType.SelectedItem is BehaviorTagViewModel))
        return;
      
      var tagModel = (BehaviorTagViewModel) ListBoxBehaviorType.SelectedItem;
      // Delete acts only while the Custom category is selected and the selected list item is a
      // Behavior.
      if (tagModel.UxInfoType != UXInfoType.Custom)
        return;

      if (!(BehaviorContainerList.SelectedItem is Behavior))
        return;

      var behavior = (Behavior) BehaviorContainerList.SelectedItem;
      Behavior.DeleteCustomBehavior(behavior);
      RefreshCustomBehaviors();
    }

    private void BehaviorContainerList_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Ignores deselection and multi-item changes. Both contexts are assigned from the same item
      // through `as`, so one ends up null, and its setter then leaves the name text alone.
      if (e.AddedItems.Count != 1)
      {
        return;
      }
      this.BehaviorContext = e.AddedItems[0] as Behavior;
      if (this.BehaviorContext != null)
      {
        // Writes the display name into the item's "name" attribute, which must exist in
        // Attributes.
        this.BehaviorContext.Attributes["name"].Text = this.BehaviorContext.Info.DisplayName;
      }

      this.ConditionContext = e.AddedItems[0] as Condition;
      if (this.ConditionContext != null)
      {
        this.ConditionContext.Attributes["name"].Text = this.ConditionContext.Info.DisplayName;
      }
    }

    private void Grid_PreviewMouseMove(object sender, MouseEventArgs e)
    {
      var grid = sender as Grid;

      if (grid == null)
      {
        return;
      }
      if (m_dragging)
      {
        Point pos = CorrectMouseMethods.CorrectGetPosition(this);
        // Straight-line distance from the press point. For example, a move of (6, 8) gives exactly
        // 10, which does not start a drag; a move of (6, 9) gives about 10.8, which does.
        double distance = Math.Sqrt(Math.Pow(pos.X - m_start.X, 2) + Math.Pow(pos.Y - m_start.Y, 2));
        if (distance > m_threshold)
        {
          // Compensates for WPF's built-in dpi scaling
          var vt = PresentationSource.FromVisual(Application.Current.MainWindow)
            .CompositionTarget.TransformToDevice;
          // M11 and M22 are the device scale factors. At 150% scaling, M11 is 1.5, so dpix is 144,
          // and the handler multiplies positions by 96/144, placing the adorner at x=200 for a
          // reported x of 300.
          var dpix = vt.M11 * 96;
          var dpiy = vt.M22 * 96;

          var adorner = new AdornerWindow { DataContext = grid.DataContext };
          adorner.Show();

          GiveFeedbackEventHandler handler = (x, y) =>
                                             {
                                               var point = CorrectMouseMethods.CorrectGetPosition();
                                               adorner.SetPosition(point.X * (96/dpix),
                                                 point.Y * (96/dpiy));
                                             };

          DragDrop.AddGiveFeedbackHandler(grid, handler);

          try
          {
            // DoDragDrop blocks until the drop completes or is cancelled. The handler removal and
            // the adorner detach below therefore run after the drag ends, including when the drag
            // throws and the exception is only written to the console.
            DragDrop.DoDragDrop(grid, grid.DataContext, DragDropEffects.All);
          }
          catch (Exception exc)
          {
            Console.WriteLine("DragDrop exception: {0}", exc);
          }

          DragDrop.RemoveGiveFeedbackHandler(grid, handler);

          adorner.Detach();

          // Disarms the drag so that later moves need a new mouse-down before another drag can
          // start.
          m_dragging = false;
        }
      }
    }

    private void Grid_PreviewMouseUp(object sender, MouseButtonEventArgs e)
    {
      // Releasing the button before the pointer passes the threshold cancels the pending drag.
      m_dragging = false;
    }
  }
}
