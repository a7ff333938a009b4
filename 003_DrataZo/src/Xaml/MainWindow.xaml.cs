using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;
using System.Windows.Interop;
using Microsoft.Win32;

using DrataZo.Utility;
using DrataZo.GameObjects;
using DrataZo.Xaml.Controls;
using DrataZo.UI;


namespace DrataZo.Xaml
{
  public partial class MainWindow : DrataZoWindow, INotifyPropertyChanged
  {
    public static MainWindow Instance;

    public static readonly DependencyProperty EnableUIProperty =
        DependencyProperty.Register("EnableUI", typeof(bool), typeof(MainWindow), new UIPropertyMetadata(true));

    /// <summary>
    /// These values match the Win32 MSGFLT_RESET, MSGFLT_ALLOW and MSGFLT_DISALLOW actions.
    /// </summary>
    public enum ChangeWindowMessageFilterExAction : uint
    {
      Reset = 0,
      Allow = 1,
      DisAllow = 2,
    }

    [DllImport("user32")]
    public static extern bool ChangeWindowMessageFilterEx(IntPtr hwnd, uint msg, ChangeWindowMessageFilterExAction action, IntPtr changeInfo);

    BrowserOverlay _browserOverlay;

    bool m_isShuttingDown;
    Scene m_currentScene;
    Window m_debugWindow;
    Thread m_licenseMonitor;
    object m_licenseMonitorLock = new object();

    struct LoadingText
    {
      public uint handle;
      public string text;
    }

    readonly List<LoadingText> _loadingTextList = new List<LoadingText>();
    uint _loadingTextHandle = 1;

    const int WM_COPYDATA = 0x4A;

    struct COPYDATASTRUCT
    {
      public IntPtr dwData;
      public int cbData;
      public IntPtr lpData;
    };

    public MainWindow()
    {
      // Instance is assigned before InitializeComponent and stays assigned even if that throws.
      Instance = this;
      
      var projectManager = ProjectManager.Instance;

      try
      {
        InitializeComponent();
      }
      catch(Exception ex)
      {
        MessageBox.Show("We're having a problem loading DrataZo Creator.  Please download and install the latest version from http://dratazo.com to continue.",
                        "Oh No!", MessageBoxButton.OK);
        throw ex;
      }

      SetMainPage();
      KeyboardModel.Instance.Check(Key.Return);
      BrowserCheck.Instance.CheckForBrowsers();

      var debuggerTitle = Resources["DebuggerTitle"];
      if (debuggerTitle != null)
      {
        m_debugWindow = new Window
        {
          ShowInTaskbar = true,
          Content = DebugConsole.Instance,
          Width = 320,
          Height = 300,
          Title = debuggerTitle.ToString()
        };
      }
      else
      {
        m_debugWindow = new Window
        {
          ShowInTaskbar = true,
          Content = DebugConsole.Instance,
          Width = 320,
          Height = 300
        };
      }

      if (DebugConsole.Instance.Parent == null)
      {
        m_debugWindow.Content = DebugConsole.Instance;
      }

      // Closing the debug window only hides it, so the same window and console can be shown again.
      m_debugWindow.Closing += (sender, e) =>
      {
        // Cancel the close operation and hide the window.
        m_debugWindow.Hide();
        e.Cancel = true;
      };

      // The frame stays hidden until a non-null DataContext sets EnableUI to true.
      m_mainFrame.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// The newest remaining message is always the one displayed. An empty list collapses the
    /// overlay.
    /// </summary>
    protected void UpdateLoadingScreen()
    {
      if(_loadingTextList.Count == 0)
      {
        LoadingScreen.Visibility = Visibility.Collapsed;
        return;
      }

      var lastEntry = _loadingTextList.ElementAt(_loadingTextList.Count - 1);
      _loadingText.Text = lastEntry.text;
      LoadingScreen.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Handles start at 1 and only increase, wrapping to 0 after uint.MaxValue. Each handle must be
    /// passed to HideLoadingText, or the overlay stays visible.
    /// </summary>
    public uint ShowLoadingText(string message)
    {
      Console.WriteLine(message);

      var handle = _loadingTextHandle++;
      _loadingTextList.Add(new LoadingText
      {
        handle = handle,
        text = message
      });

      UpdateLoadingScreen();

      return handle;
    }

    /// <summary>
    /// An unknown or already removed handle changes nothing. Example: show A (1), show B (2), hide
    /// 1, and B is still shown; hide 2, and the overlay collapses.
    /// </summary>
    public void HideLoadingText(uint handle)
    {
      _loadingTextList.RemoveAll((LoadingText entry) =>
      {
        return entry.handle == handle;
      });

      UpdateLoadingScreen();
    }

    public bool IsShuttingDown
    {
      get { return m_isShuttingDown; }
    }

    public bool IsPublishing
    {
      get;
      set;
    }

    /// <summary>
    /// Get or set the Scene taht is current shown in the GamePlayer.
    /// </summary>
    public Scene CurrentScene
    {
      get { return m_currentScene; }
      set { m_currentScene = value; }
    }

    /// <summary>
    /// Get the main Frame that is loaded in the window.
    /// </summary>
    public Frame MainFrame
    {
      get { return m_mainFrame; }
      set { m_mainFrame = value; }
    }

    /// <summary>
    /// Get the debugger window.
    /// </summary>
    public Window DebugWindow
    {
      get
      {
        return m_debugWindow;
      }
    }

    public string GSTitle
    {
      get 
      {
        string projectFileName;
        // "Untitled" is used when there is no game, no path, or the project lies under
        // App.TempPath.
        if (ProjectManager.Instance.Game != null && !String.IsNullOrEmpty(ProjectManager.Instance.FullProjectPath) && !ProjectManager.Instance.FullProjectPath.StartsWith(App.TempPath))
        {
          projectFileName = Path.GetFileName(ProjectManager.Instance.FullProjectPath);
        }
        else
        {
          projectFileName = "Untitled".ToLocalizedString();
        }
        return projectFileName;
      }

      // The assigned value is ignored. Setting this only raises a change notification so bindings
      // re-read the getter.
      set { RaisePropertyChanged("GSTitle"); }
    }

    /// <summary>
    /// This stays true while any loading message is still shown.
    /// </summary>
    public bool IsBusy
    {
      get { return (_loadingTextList.Count != 0); }
    }
    public event PropertyChangedEventHandler PropertyChanged;
    void RaisePropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Handle requests from Controls in the Scene tab bar to switch to the scene list.
    /// </summary>
    private void SceneButton_Click(object sender, RoutedEventArgs e)
    {
      if (ProjectManager.Instance.Game != null)
      {
        if (MainPage.Instance.LibraryTabView.MainTabControl.SelectedItem != MainPage.Instance.LibraryTabView.ScenesTab)
        {
          MainPage.Instance.LibraryTabView.MainTabControl.SelectedItem = MainPage.Instance.LibraryTabView.ScenesTab;
        }
      }
    }

    /// <summary>
    /// Handle mouse enter for the SceneSwactButton. We want to be able to hover over
    /// a scene and switch scenes without clicking.
    /// </summary>
    private void m_sceneListPopup_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      var listBox = e.Source as ListBox;
      if (listBox != null)
      {
        listBox.Focus();
        // Capturing the mouse keeps move events coming, so hovering alone changes the selection.
        listBox.CaptureMouse();
      }
    }

    /// <summary>
    /// Handle mouse leave for the SceneSwactButton, we are all done with the popup.
    /// </summary> 
    private void m_sceneListPopup_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
    {
      var listBox = e.Source as ListBox;
      if (listBox != null)
      {
        listBox.ReleaseMouseCapture();
        listBox.SelectedItem = null;
      }
    }

    /// <summary>
    /// Highlights items in the SceneListPopup that are hovered over.
    /// </summary>
    private void m_sceneListPopup_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
    {
      var listBox = e.Source as ListBox;
      if (listBox != null)
      {
        var p = e.GetPosition(listBox);
        var hit = listBox.InputHitTest(p);
        if (hit != null)
        {
          var parent = GetVisualParent<ListBoxItem>(hit);
          if (parent != null)
          {
            listBox.SelectedItem = parent.Content;
          }
        }
      }
    }

    /// <summary>
    /// Updates the data context of the supplied frame with the given data context
    /// </summary>
    public void UpdateFrameDataContext(Frame frame, object dataContext)
    {
      if (frame.Content is FrameworkElement)
      {
        (frame.Content as FrameworkElement).DataContext = dataContext;
      }
    }

    /// <summary>
    /// This returns childObject itself when it is already a T. It returns null when it is not a
    /// DependencyObject or no ancestor matches.
    /// </summary>
    private T GetVisualParent<T>(object childObject) where T : Visual
    {
      DependencyObject child = childObject as DependencyObject;
      while ((child != null) && !(child is T))
      {
        child = VisualTreeHelper.GetParent(child);
      }
      return child as T;
    }

    private void m_mainFrame_Navigated(object sender, NavigationEventArgs e)
    {
    }

    async private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      var hwndSource = PresentationSource.FromVisual(this) as HwndSource;
      // The engine receives this handle. The hook added next is what routes 0x8001 and 0x8002 to
      // GSEngine and ProjectManager.
      GSEngine.GS_SetAudioHwnd(hwndSource.Handle);
      hwndSource.AddHook(WndProc);
      // This lets WM_COPYDATA through the message filter of this window, so a launcher running at
      // lower integrity can still send project paths.
      MainWindow.ChangeWindowMessageFilterEx(hwndSource.Handle, WM_COPYDATA, MainWindow.ChangeWindowMessageFilterExAction.Allow, IntPtr.Zero);

      Activate();

      // Start the license manager
      LoginManager.Start();

      // If a project isn't loaded, create a new one
      if (ProjectManager.Instance.Game == null)
      {
        // A default project is created only if none was loaded by the time the window finished
        // loading.
        await ProjectManager.Instance.CreateNewProject("My Great Project".ToLocalizedString());
      }
    }

    private void Window_SourceInitialized(object sender, EventArgs e)
    {
    }

    private void FeedbackButton_Click(object sender, RoutedEventArgs e)
    {
      ProjectManager.Instance.OpenURL("http://www.dratazo.com/feedback/");
    }

    private void CookbookButton_Click(object sender, RoutedEventArgs e)
    {
      ProjectManager.Instance.OpenURL("http://cookbook.dratazo.com");
    }

    /// <summary>
    /// Handles Close Event / X in window
    /// We can return without closing if the user hits cancel on save.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      // With no game, the window closes without asking. Otherwise the dialog must return true, or
      // the close is cancelled.
      if ((ProjectManager.Instance.Game == null) || DisplayCloseDialog(true) == true)
      {
        ShutDown();
      }
      else
      {
        e.Cancel = true;
        return;
      }
    }

    /// <summary>
    /// Toggles visibility of the backstage page
    /// </summary>
    private void BackstageButton_Click(object sender, RoutedEventArgs e)
    {
      MainPage.Instance.ToggleBackstageVisibility();
    }

    /// <summary>
    /// Called when the window context is changed.  Disable the UI if
    /// the datacontext is set to null.
    /// </summary>
    private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      if ( this.DataContext == null )
        EnableUI = false;
      else
        EnableUI = true;
    }

    /// <summary>
    /// Sets the main page to display MainPage.
    /// </summary>
    public void SetMainPage()
    {
      m_mainFrame.Content = MainPage.Instance;
    }

    /// <summary>
    /// Hooking point for agencey in the form of the main menu dockpanel so that we can set the adornerlayer in the onloaded event.
    /// </summary>
    public UIElement HookForAdornerLayer()
    {
      return MainWindowDockPanel;
    }

    /// <summary>
    /// Forces the main window to close no matter
    /// what context the editor is in and does not ask the user
    /// to save.
    /// </summary>
    public void ForceShutdown()
    {
      if (!m_isShuttingDown)
      {
        DisplayCloseDialog(false);
        ShutDown();
      }
    }

    /// <summary>
    /// Helper method that shuts down the application and terminates it's threads.
    /// </summary>
    protected override void ShutDown()
    {
      // The flag turns repeated calls into no-ops, so the application shutdown is queued once.
      if (m_isShuttingDown)
      {
        return;
      }
      else
      {
        m_isShuttingDown = true;
        UIThread.Execute(() => System.Windows.Application.Current.Shutdown()).Forget();
      }
    }

    private void HandleMessageFromLauncher(IntPtr msgPtr)
    {
      // Any failure while parsing, such as a truncated string, drops the message silently. WndProc
      // still marks it handled.
      try
      {
        var receivedMsg = (COPYDATASTRUCT)Marshal.PtrToStructure(msgPtr, typeof(COPYDATASTRUCT));

        // Only dwData 0 is accepted, and cbData must hold at least the four-byte path count. A
        // negative cbData also fails this check.
        if (receivedMsg.dwData == IntPtr.Zero && receivedMsg.cbData >= sizeof(int) && receivedMsg.lpData != IntPtr.Zero)
        {
          string[] paths = null;
          var dataBytes = new byte[receivedMsg.cbData];
          // The data behind lpData belongs to the sending process and is valid only while
          // WM_COPYDATA is being handled, so it is copied out before parsing.
          Marshal.Copy(receivedMsg.lpData, dataBytes, 0, dataBytes.Length);
          using(var stream = new MemoryStream(dataBytes))
          {
            using (var reader = new BinaryReader(stream))
            {
              // The count is read as a little-endian Int32, as BinaryReader always reads, so the
              // sender must write it the same way.
              var numPaths = reader.ReadInt32();
              // Every path carries at least a one-byte length prefix.
              if (numPaths < 0 || numPaths > stream.Length - stream.Position)
              {
                return;
              }
              // The check above caps the array size by the remaining bytes. For example, cbData 12
              // leaves 8 bytes after the count, so at most 8 paths are allowed.
              paths = new string[numPaths];
              for (var i = 0; i < numPaths; ++i)
              {
                paths[i] = reader.ReadString();
              }
            }
          }

          if (paths != null)
          {
            foreach (var path in paths)
            {
              // Only the first path that ends in ".gsproj" and exists is loaded. The match is
              // case-sensitive, so ".GSPROJ" is skipped.
              if ((path.EndsWith(".gsproj") == true) && File.Exists(path))
              {
                ProjectManager.Instance.RequestProjectLoad(path);
                break;
              }
            }
          }
        }
      }
      catch 
      {}
    }

    /// <summary>
    /// Only the three listed messages are marked handled. All others keep handled false and reach
    /// default processing.
    /// </summary>
    private IntPtr WndProc(System.IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
    {
      switch (msg)
      {
          case 0x8001:
              GSEngine.GS_HandleAudioEvent(wParam);
              handled = true;
              break;
          case 0x8002:
              ProjectManager.Instance.NotifySoundStopped(lParam.ToInt64());
              handled = true;
              break;
          case WM_COPYDATA:
              HandleMessageFromLauncher(lParam);
              handled = true;
              break;
      }
      return IntPtr.Zero;
    }

    public bool EnableUI
    {
      get { return (bool)GetValue(EnableUIProperty); }
      set
      {
        SetValue(EnableUIProperty, value);
        // Frame visibility follows this setter only. Calling SetValue or binding EnableUIProperty
        // directly leaves the frame unchanged.
        m_mainFrame.Visibility = (value == true) ? Visibility.Visible : Visibility.Hidden;
      }
    }
  }
}
