/*
 * Hosts the editor's main page as a single instance: outside design mode, the static constructor
 * builds the page and stores it in s_instance. The current game, scene, actor and prototype are
 * dependency properties whose change callbacks cascade through Instance: a new game clears the
 * actor, selection and scene, a new scene rebinds layer navigation and the scene editor, and a new
 * actor pulls in its prototype. The backstage, library and attribute pane can each be docked in
 * the page's grids or floated into an owned window, and visibility flags track those windows'
 * states. Custom thumbs are drawn over three grid splitters as adorners and pass their clicks on
 * to the splitters, file drags show a following adorner window, and native music calls get their
 * paths as null-terminated UTF-8 buffers.
 */
using DrataZo.GameObjects;
using DrataZo.IO;
using DrataZo.Tables;
using DrataZo.Utility;
using DrataZo.Xaml.Adorners;
using DrataZo.Xaml.Controls.Library;
using DrataZo.Xaml.Navigation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Navigation;

namespace DrataZo.Xaml
{
    public partial class MainPage : Page
    {
        /// <summary>
        /// All of these are registered in the static constructor; the change callbacks of the first
        /// five ignore their sender and act on Instance, so they only ever affect the single page.
        /// </summary>
        public static readonly DependencyProperty CurrentSceneProperty;
        public static readonly DependencyProperty CurrentActorProperty;
        public static readonly DependencyProperty CurrentPrototypeProperty;
        public static readonly DependencyProperty SelectedPrototypeProperty;
        public static readonly DependencyProperty CurrentGameProperty;
        /// <summary>
        /// The three Force values are sizes that the custom splitter thumbs bind to one way;
        /// MainPageGrid_LayoutUpdated writes the splitters' measured sizes into them, and the
        /// binding carries each value to its thumb.
        /// </summary>
        public static readonly DependencyProperty ForceLibraryAttributeThumbWidthProperty;
        public static readonly DependencyProperty ForceSceneEditorBackstageThumbWidthProperty;
        public static readonly DependencyProperty ForceMainThumbHeightProperty;
        /// <summary>
        /// Bubbles up from the page each time CanvasFrame starts a navigation, through
        /// RaiseCanvasNavigatingEvent.
        /// </summary>
        public static readonly RoutedEvent CanvasNavigatingEvent;

        /// <summary>
        /// The properties must be registered before new MainPage() runs, because the instance
        /// constructor binds CurrentGameProperty, and that binding can fire OnCurrentGameChanged
        /// straight away.
        /// </summary>
        static MainPage()
        {
            CurrentSceneProperty = DependencyProperty.Register("CurrentScene",
                    typeof(Scene),
                    typeof(MainPage),
                    new UIPropertyMetadata(null, OnCurrentSceneChanged));

            CurrentActorProperty = DependencyProperty.Register("CurrentActor",
                    typeof(Actor),
                    typeof(MainPage),
                    new UIPropertyMetadata(null, OnCurrentActorChanged));

            CurrentPrototypeProperty = DependencyProperty.Register("CurrentPrototype",
                    typeof(Actor),
                    typeof(MainPage),
                    new UIPropertyMetadata(null, OnCurrentPrototypeChanged));

            SelectedPrototypeProperty = DependencyProperty.Register("SelectedPrototype",
                    typeof(Actor),
                    typeof(MainPage),
                    new UIPropertyMetadata(null, OnSelectedPrototypeChanged));

            CurrentGameProperty = DependencyProperty.Register("CurrentGame",
                typeof(Game),
                typeof(MainPage),
                new UIPropertyMetadata(null, OnCurrentGameChanged));

            ForceLibraryAttributeThumbWidthProperty = DependencyProperty.Register("ForceLibraryAttributeThumbWidth",
                typeof(double),
                typeof(MainPage),
                new UIPropertyMetadata((double)320));

            ForceSceneEditorBackstageThumbWidthProperty = DependencyProperty.Register("ForceSceneEditorBackstageThumbWidth",
                typeof(double),
                typeof(MainPage),
                new UIPropertyMetadata((double)0));

            ForceMainThumbHeightProperty = DependencyProperty.Register("ForceMainThumbHeight",
                typeof(double),
                typeof(MainPage),
                new UIPropertyMetadata((double)0));

            CanvasNavigatingEvent = EventManager.RegisterRoutedEvent("CanvasNavigating",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler), typeof(Page));

            // In the designer the method returns here, so Instance stays null there and no page,
            // gesture change or control setup happens.
            s_instance = null;
            if (DesignerProperties.GetIsInDesignMode(new DependencyObject()))
            {
                return;
            }

            // The private constructor stores itself in s_instance as well, so Instance already
            // works while the constructor and its callbacks are still running.
            s_instance = new MainPage();

            // These commands are static, so clearing their gestures removes the browser-style
            // navigation keys for every frame and window in the process, not just this page.
            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();
            NavigationCommands.BrowseHome.InputGestures.Clear();
            NavigationCommands.BrowseStop.InputGestures.Clear();
            // Runs only after construction finishes, because it reads CanvasFrame's content, which
            // is built by InitializeComponent.
            Instance.InitializeControls();
        }

        private MainPage()
        {
            // This is set first because the game binding set below can trigger callbacks that go
            // through Instance.
            s_instance = this;

            InitializeComponent();

            // The behaviour library frame is created in code and placed in BackstageGrid.
            // SwapBackstage later moves this same frame object between the grid and a floating
            // window, and CurrentTable and SetTable expect its content to stay a
            // BehaviorAndAttributesSelection.
            BehaviorLibraryFrame = new Frame() { Content = new BehaviorAndAttributesSelection() };
            BackstageGrid.Children.Add(BehaviorLibraryFrame);

            AttributesEditorFrame.Content = new AttributesEditorTabView();

            // Binds CurrentGame one way to ProjectManager.Instance.Game, so every game change
            // there runs OnCurrentGameChanged. A local SetValue on CurrentGame would replace this
            // binding.
            var gameBinding = new Binding("Game"){
                Mode = BindingMode.OneWay,
                Source = ProjectManager.Instance
            };
            BindingOperations.SetBinding(this, CurrentGameProperty, gameBinding);

            // Both connectors begin searching as soon as the page exists and are held in fields
            // for as long as the page lives.
            m_viewerConnector = new BonjourConnector();
            m_viewerConnector.StartSearching();

            m_adbConnector = new AdbConnector();
            m_adbConnector.StartSearching();            
        }

        /// <summary>
        /// If the frame's content is not a SceneEditor, the as-cast stores null here, and the
        /// SceneEditorView getter then adopts or creates an editor on first use.
        /// </summary>
        private void InitializeControls()
        {
            RemotePreviewView = new RemotePreview();
            SceneEditorView = CanvasFrame.Content as SceneEditor;
        }

        public Frame BehaviorLibraryFrame { get; private set; }

        public static MainPage Instance
        {
            get { return s_instance; }
        }

        /// <summary>
        /// Clearing the frame first means the second assignment is always a change, even when
        /// element is the page already shown.
        /// </summary>
        public void UpdateMainCanvas(Page element)
        {
            CanvasContent = null;
            CanvasContent = element;
        }

        public NativePreview NativePreviewView { get; set; }

        public Preview WebPreviewView { get; set; }

        public RemotePreview RemotePreviewView { get; set; }

        /// <summary>
        /// Compares by reference. Because it goes through the SceneEditorView getter, checking it
        /// can create an editor that is not yet on screen.
        /// </summary>
        public bool SceneEditorActive { get { return CanvasContent == SceneEditorView; } }

        /// <summary>
        /// Lazy getter: on first use it adopts the canvas content if that is a SceneEditor, and
        /// otherwise creates a new editor that stays off screen until assigned to CanvasContent,
        /// for example by CreatePrimaryTableAndViewer.
        /// </summary>
        public SceneEditor SceneEditorView
        {
            get
            {
                if (m_sceneEditor == null)
                { 
                    if (CanvasContent is SceneEditor)
                    {
                        m_sceneEditor = CanvasContent as SceneEditor;
                    }
                    else
                    {
                        m_sceneEditor = new SceneEditor();
                    }
                }
                return m_sceneEditor;
            }
            set
            {
                m_sceneEditor = value;
            }
        }

        /// <summary>
        /// The hard cast expects the frame to hold only Page instances; any other content would
        /// throw InvalidCastException when read here.
        /// </summary>
        public Page CanvasContent {
            get { return (Page)CanvasFrame.Content; }
            set { CanvasFrame.Content = value; } 
        }

        public Scene CurrentScene
        {
            get { return GetValue(CurrentSceneProperty) as Scene; }
            set { SetValue(CurrentSceneProperty, value); }
        }

        /// <summary>
        /// Points both the layer navigation panel and the scene editor at the new scene, then
        /// clears CurrentActor and SelectedPrototype. CurrentPrototype is left alone, because both
        /// setters only update it for non-null values.
        /// </summary>
        private static void OnCurrentSceneChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Instance.LibraryTabView.LayerNavigation.DataContext = e.NewValue;
            Instance.SceneEditorView.DataContext = e.NewValue;
            Instance.CurrentActor = null;
            Instance.SelectedPrototype = null;
        }

        /// <summary>
        /// Setting the same actor again returns early, before any prototype update or event.
        /// </summary>
        public Actor CurrentActor
        {
            get { return GetValue(CurrentActorProperty) as Actor; }
            set
            {
                if (CurrentActor == value)
                {
                    return;
                }

                // The prototype is stored before the actor, so CurrentPrototypeChanged fires
                // before CurrentActorChanged. For example, selecting actor A whose prototype is P
                // first makes CurrentPrototype P, then stores A. If PrototypeInterface is not an
                // Actor, CurrentPrototype becomes null.
                if (value != null)
                {
                    CurrentPrototype = value.PrototypeInterface as Actor;
                }

                SetValue(CurrentActorProperty, value);
            }
        }

        /// <summary>
        /// Raised by OnCurrentActorChanged with Instance as sender and the property name "Actor".
        /// </summary>
        public event PropertyChangedEventHandler CurrentActorChanged;

        protected void OnCurrentActorChanged(string name)
        {
            if (CurrentActorChanged != null)
            {
                CurrentActorChanged(Instance, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// The setter writes only when the value changes; the change callback then raises
        /// CurrentPrototypeChanged with the name "CurrentPrototype".
        /// </summary>
        public Actor CurrentPrototype
        {
            get { return GetValue(CurrentPrototypeProperty) as Actor; }
            set { if (value != CurrentPrototype) SetValue(CurrentPrototypeProperty, value); }
        }

        private static void OnCurrentPrototypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Instance.OnCurrentPrototypeChanged("CurrentPrototype");
        }

        public event PropertyChangedEventHandler CurrentPrototypeChanged;

        protected void OnCurrentPrototypeChanged(string name)
        {
            if (CurrentPrototypeChanged != null)
            {
                CurrentPrototypeChanged(Instance, new PropertyChangedEventArgs(name));
            }
        }

        /// <summary>
        /// A non-null selection also becomes CurrentPrototype, and that happens first, so
        /// CurrentPrototypeChanged fires before SelectedPrototypeChanged. Setting null clears only
        /// the selection and keeps CurrentPrototype.
        /// </summary>
        public Actor SelectedPrototype
        {
            get { return GetValue(SelectedPrototypeProperty) as Actor; }
            set
            {
                if (value != null)
                {
                    CurrentPrototype = value;
                }

                if (value != SelectedPrototype)
                {
                    SetValue(SelectedPrototypeProperty, value);
                }
            }
        }

        public event PropertyChangedEventHandler SelectedPrototypeChanged;

        /// <summary>
        /// Reads and writes Table on the BehaviorAndAttributesSelection inside
        /// BehaviorLibraryFrame. The as-cast result is used without a null check, so the frame must
        /// still hold that control. SetTable performs the same write.
        /// </summary>
        public TableWrapper CurrentTable
        {
            get
            {
                BehaviorAndAttributesSelection bas = Instance.BehaviorLibraryFrame.Content as BehaviorAndAttributesSelection;
                return bas.Table;
           }
            set
            {
                BehaviorAndAttributesSelection bas = Instance.BehaviorLibraryFrame.Content as BehaviorAndAttributesSelection;
                bas.Table = value;
            }
        }

        /// <summary>
        /// Normally driven by the binding made in the constructor; each change clears the actor,
        /// selection and scene.
        /// </summary>
        public Game CurrentGame
        {
            get { return GetValue(CurrentGameProperty) as Game; }
            set { SetValue(CurrentGameProperty, value); }
        }

        /// <summary>
        /// The equality guard means ShowBackStage and HideBackStage only run on a real change. The
        /// window state handlers write m_isBackstageVisible directly, so minimizing a floating
        /// backstage marks it hidden without calling HideBackStage.
        /// </summary>
        public bool IsBackStageVisible
        {
            get { return m_isBackstageVisible; }
            set
            {
                if (m_isBackstageVisible == value)
                {
                    return;
                }

                m_isBackstageVisible = value;
                if (m_isBackstageVisible)
                {
                    // Showing the backstage first cleans up any web preview and drops the
                    // reference to it.
                    if (WebPreviewView != null)
                    {
                        WebPreviewView.Cleanup();
                        WebPreviewView = null;
                    }
                    ShowBackStage();
                }
                else
                {
                    HideBackStage();
                }
            }
        }

        /// <summary>
        /// ShowLibrary and HideLibrary only act on a floating library window. A docked library is
        /// hidden only by HideLibraryAndAttributes collapsing its column.
        /// </summary>
        public bool IsLibraryVisible
        {
            get { return m_isLibraryVisible; }
            set
            {
                if (m_isLibraryVisible == value)
                {
                    return;
                }

                m_isLibraryVisible = value;
                if (m_isLibraryVisible)
                {
                    ShowLibrary();
                }
                else
                {
                    HideLibrary();
                }
            }
        }

        /// <summary>
        /// When docked, showing and hiding add AttributesEditorFrame to LibraryAttributeGrid or
        /// remove it; when floating, they restore or minimize its window.
        /// </summary>
        public bool IsAttributePaneVisible
        {
            get { return m_isAttributePaneVisible; }
            set
            {
                if (m_isAttributePaneVisible == value)
                {
                    return;
                }

                m_isAttributePaneVisible = value;
                if (m_isAttributePaneVisible)
                {
                    ShowAttributePane();
                }
                else
                {
                    HideAttributePane();
                }
            }
        }

        /// <summary>
        /// The defaults are 320, 0 and 0. The splitter Loaded handlers overwrite the library width
        /// and main height with 320 once their thumbs exist.
        /// </summary>
        public double ForceLibraryAttributeThumbWidth
        {
            get { return (double)GetValue(ForceLibraryAttributeThumbWidthProperty); }
            set { SetValue(ForceLibraryAttributeThumbWidthProperty, value); }
        }

        public double ForceSceneEditorBackstageThumbWidth
        {
            get { return (double)GetValue(ForceSceneEditorBackstageThumbWidthProperty); }
            set { SetValue(ForceSceneEditorBackstageThumbWidthProperty, value); }
        }

        public double ForceMainThumbHeight
        {
            get { return (double)GetValue(ForceMainThumbHeightProperty); }
            set { SetValue(ForceMainThumbHeightProperty, value); }
        }

        public void ShowBackstage()
        {
        }

        /// <summary>
        /// Toggles the backstage between docked and floating. isClosing is true only when called
        /// from Window_Closing, where the window is already closing, so Close is skipped there.
        /// </summary>
        public void SwapBackstage(bool isClosing = false)
        {
            if (m_isBackstageFloating)
            {
                SceneEditorBackstageGridSplitter.Visibility = Visibility.Visible;
                Keyboard.RemovePreviewKeyDownHandler(m_backstageWindow, KeyboardModel.Instance.KeyboardModel_KeyPressed);
                Keyboard.RemovePreviewKeyUpHandler(m_backstageWindow, KeyboardModel.Instance.KeyboardModel_KeyReleased);

                // The frame must be detached from the window before it is added to BackstageGrid,
                // because a WPF element can only have one parent.
                m_backstageWindow.Content = null;
                // The Closing handler is removed before Close() so that closing from here does not
                // run Window_Closing and swap a second time.
                m_backstageWindow.Closing -= new CancelEventHandler(Window_Closing);
                m_backstageWindow.StateChanged -= new EventHandler(Window_StateChanged);
                m_backstageWindow.Owner = null;
                if (!isClosing)
                {
                    m_backstageWindow.Close();
                }

                // Giving the canvas a row span of 1 frees the rows below it for the splitter and
                // the docked backstage again.
                Grid.SetRowSpan(CanvasFrame, 1);
                BackstageGrid.Children.Add(BehaviorLibraryFrame);

                m_isBackstageFloating = false;
            }
            else
            {
                // While floating, the splitter is hidden and the canvas spans three rows, filling
                // the space the docked backstage used.
                SceneEditorBackstageGridSplitter.Visibility = Visibility.Hidden;
                Grid.SetRowSpan(CanvasFrame, 3);
                BackstageGrid.Children.Remove(BehaviorLibraryFrame);

                // The window is owned by the page's host window, so it stays above that window and
                // is minimized with it.
                m_backstageWindow = new DrataZoWindow() 
                { 
                    Content = BehaviorLibraryFrame, 
                    Owner = MainPage.Instance.GetVisualParent<Window>() 
                };
                m_backstageWindow.PreviewGotKeyboardFocus += BackstageWindow_PreviewGotKeyboardFocus;
                m_backstageWindow.Closing += new CancelEventHandler(Window_Closing);
                m_backstageWindow.StateChanged += new EventHandler(Window_StateChanged);
                m_backstageWindow.Title = "Backstage";
                m_backstageWindow.UseLayoutRounding = true;

                m_backstageWindow.RegisterCommands();

                m_backstageWindow.Show();
                // The key handlers are attached after Show so that KeyboardModel also gets keys
                // pressed while the floating backstage has focus; docking removes them again.
                Keyboard.AddPreviewKeyDownHandler(m_backstageWindow, KeyboardModel.Instance.KeyboardModel_KeyPressed);
                Keyboard.AddPreviewKeyUpHandler(m_backstageWindow, KeyboardModel.Instance.KeyboardModel_KeyReleased);

                m_isBackstageFloating = true;
            }
        }

        /// <summary>
        /// Same dock and float pattern as SwapBackstage, for LibraryTabView. The window's Closing
        /// and StateChanged handlers are removed before Close(), and Close() is skipped when the
        /// user is already closing the window.
        /// </summary>
        public void SwapLibrary(bool isClosing = false)
        {
            if (m_isLibraryFloating)
            {
                // LibraryTabView goes back into LibraryAttributeGrid once the window releases it.
                m_LibraryWindow.Content = null;
                LibraryAttributeGrid.Children.Add(LibraryTabView);
                m_LibraryWindow.Closing -= new CancelEventHandler(Library_Closing);
                m_LibraryWindow.StateChanged -= new EventHandler(Library_StateChanged);
                if (!isClosing)
                {
                    m_LibraryWindow.Close();
                }

                m_isLibraryFloating = false;
            }
            else
            {
                // LibraryTabView leaves LibraryAttributeGrid before becoming window content.
                LibraryAttributeGrid.Children.Remove(LibraryTabView);
                // A floating library opens 270 wide and cannot be made narrower than that.
                m_LibraryWindow = new Window()
                {
                    Content = LibraryTabView,
                    Owner = Instance.GetVisualParent<Window>()
                };
                m_LibraryWindow.Closing += new CancelEventHandler(Library_Closing);
                m_LibraryWindow.StateChanged += new EventHandler(Library_StateChanged);
                m_LibraryWindow.Width = 270;
                m_LibraryWindow.MinWidth = 270;
                m_LibraryWindow.Title = "Library";
                m_LibraryWindow.Show();

                m_isLibraryFloating = true;
            }
        }

        /// <summary>
        /// Same dock and float pattern for AttributesEditorFrame. Docking clears the window's
        /// content before the frame is put back in LibraryAttributeGrid, because the frame can only
        /// have one parent.
        /// </summary>
        public void SwapAttributePane(bool isClosing = false)
        {
            if (m_isAttributePaneFloating)
            {
                m_AttributePaneWindow.Content = null;
                m_AttributePaneWindow.Closing -= new CancelEventHandler(AttributePane_Closing);
                m_AttributePaneWindow.StateChanged -= new EventHandler(AttributePane_StateChanged);
                if (!isClosing)
                {
                    m_AttributePaneWindow.Close();
                }

                // The frame goes back into LibraryAttributeGrid, keeping its row and column.
                LibraryAttributeGrid.Children.Add(AttributesEditorFrame);
                m_isAttributePaneFloating = false;
            }
            else
            {
                // Removing a child that is not in the grid does nothing, so floating a pane that
                // was hidden while docked still works.
                LibraryAttributeGrid.Children.Remove(AttributesEditorFrame);

                m_AttributePaneWindow = new Window()
                {
                    Content = AttributesEditorFrame,
                    Owner = Instance.GetVisualParent<Window>()
                };
                m_AttributePaneWindow.Closing += new CancelEventHandler(AttributePane_Closing);
                m_AttributePaneWindow.StateChanged += new EventHandler(AttributePane_StateChanged);
                m_AttributePaneWindow.Width = 270;
                m_AttributePaneWindow.MinWidth = 270;
                m_AttributePaneWindow.Title = "AttributePain";
                m_AttributePaneWindow.Show();

                m_isAttributePaneFloating = true;
            }
        }

        /// <summary>
        /// CreatePrimaryTableAndViewer is async void, so when it awaits Shutdown, the invoked
        /// delegate returns to UIThread.Execute, and the remaining steps can run later on the UI
        /// thread.
        /// </summary>
        public async Task ResetForNewGame()
        {
            await UIThread.Execute(CreatePrimaryTableAndViewer);
        }

        /// <summary>
        /// Resets the editor for a new game: builds the purchase table if a game exists, shuts down
        /// and drops the native preview, drops the web preview, puts the scene editor into the
        /// canvas and docks the library and attributes visibly.
        /// </summary>
        async void CreatePrimaryTableAndViewer()
        {
            if (ProjectManager.Instance.Game != null)
            {
                ProjectManager.Instance.Game.CreatePurchaseTable();
            }

            if (NativePreviewView != null)
            {
                await NativePreviewView.Shutdown();
                NativePreviewView = null;
            }
 
            // Only the reference is dropped here; unlike the IsBackStageVisible setter, this path
            // does not call Cleanup.
            WebPreviewView = null;

            CanvasContent = SceneEditorView;

            ShowLibraryAndAttributes();
        }

        public void Unload()
        {
            KeyboardModel.Instance.ResetHandlers();
        }

        protected void OnSelectedPrototypeChanged(string name)
        {
            if (SelectedPrototypeChanged != null)
            {
                SelectedPrototypeChanged(Instance, new PropertyChangedEventArgs(name));
            }
        }

        public event RoutedEventHandler CanvasNavigating
        {
            add { AddHandler(CanvasNavigatingEvent, value); }
            remove { RemoveHandler(CanvasNavigatingEvent, value); }
        }

        /// <summary>
        /// Acts only while a drag adorner exists. It removes PageGiveFeedback as a DragOver
        /// handler, closes the adorner and clears m_dragging, so the next DragEnter can start a new
        /// adorner.
        /// </summary>
        public void EndDrag()
        {
            if (m_adorner != null)
            {
                DragDrop.RemoveDragOverHandler(this, PageGiveFeedback);
                m_adorner.Detach();
                m_adorner = null;
                m_dragging = false;
            }
        }

        /// <summary>
        /// Does the same as the CurrentTable setter, with the same expectation about the frame's
        /// content.
        /// </summary>
        public void SetTable(TableWrapper table)
        {
            BehaviorAndAttributesSelection bas = Instance.BehaviorLibraryFrame.Content as BehaviorAndAttributesSelection;
            bas.Table = table;
        }

        public void ToggleBackstageVisibility()
        {
            IsBackStageVisible = !IsBackStageVisible;
        }

        /// <summary>
        /// When floating, this only restores a minimized window and keeps the splitter hidden. When
        /// docked, it shrinks the canvas back to one row and shows the frame and splitter.
        /// </summary>
        private void ShowBackStage()
        {
            if (m_isBackstageFloating)
            {
                if (m_backstageWindow.WindowState == WindowState.Minimized)
                {
                    m_backstageWindow.WindowState = WindowState.Normal;

                    SceneEditorBackstageGridSplitter.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                Grid.SetRowSpan(CanvasFrame, 1);
                BehaviorLibraryFrame.Visibility = Visibility.Visible;
                SceneEditorBackstageGridSplitter.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The reverse of ShowBackStage: it minimizes a floating window, or, when docked, collapses
        /// the frame, hides the splitter and stretches the canvas over three rows.
        /// </summary>
        private void HideBackStage()
        {
            if (m_isBackstageFloating)
            {
                if (m_backstageWindow.WindowState != WindowState.Minimized)
                {
                    m_backstageWindow.WindowState = WindowState.Minimized;

                    SceneEditorBackstageGridSplitter.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                Grid.SetRowSpan(CanvasFrame, 3);
                BehaviorLibraryFrame.Visibility = Visibility.Collapsed;
                SceneEditorBackstageGridSplitter.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Restores the floating library window only if it is minimized; a docked library is left
        /// as it is.
        /// </summary>
        private void ShowLibrary()
        {
            if (m_isLibraryFloating)
            {
                if (m_LibraryWindow.WindowState == WindowState.Minimized)
                {
                    m_LibraryWindow.WindowState = WindowState.Normal;
                }
            }
        }

        private void HideLibrary()
        {
            if (m_isLibraryFloating)
            {
                if (m_LibraryWindow.WindowState != WindowState.Minimized)
                {
                    m_LibraryWindow.WindowState = WindowState.Minimized;
                }
            }
        }

        /// <summary>
        /// A re-added frame keeps its Grid row and column attached values, so it returns to the
        /// same cell of LibraryAttributeGrid.
        /// </summary>
        private void ShowAttributePane()
        {
            if (m_isAttributePaneFloating)
            {
                if (m_AttributePaneWindow.WindowState == WindowState.Minimized)
                {
                    m_AttributePaneWindow.WindowState = WindowState.Normal;
                }
            }
            else
            {
                LibraryAttributeGrid.Children.Add(AttributesEditorFrame);
            }
        }

        /// <summary>
        /// When docked, hiding removes the frame from the grid instead of collapsing it, so it
        /// takes no space and no longer receives layout.
        /// </summary>
        private void HideAttributePane()
        {
            if (m_isAttributePaneFloating)
            {
                if (m_AttributePaneWindow.WindowState != WindowState.Minimized)
                {
                    m_AttributePaneWindow.WindowState = WindowState.Minimized;
                }
            }
            else
            {
                LibraryAttributeGrid.Children.Remove(AttributesEditorFrame);
            }
        }

        void AttributePane_Closing(object sender, CancelEventArgs e)
        {
            SwapAttributePane(true);
        }

        /// <summary>
        /// Keeps the visibility flag in step with the floating window: minimized means hidden, and
        /// normal or maximized means visible. The field is written directly so the setter's show
        /// and hide logic does not run again.
        /// </summary>
        void AttributePane_StateChanged(object sender, EventArgs e)
        {
            Window w = (sender as Window);
            switch (w.WindowState)
            {
                default:
                    return;
                case WindowState.Minimized:
                    m_isAttributePaneVisible = false;
                    break;
                case WindowState.Normal:
                    m_isAttributePaneVisible = true;
                    break;
                case WindowState.Maximized:
                    m_isAttributePaneVisible = true;
                    break;
            }
        }

        /// <summary>
        /// The backstage label's double-click only toggles the backstage while the scene editor is
        /// the page shown in the canvas.
        /// </summary>
        void LabelBackstage_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!SceneEditorActive)
            {
                return;
            }

            ToggleBackstageVisibility();
        }

        /// <summary>
        /// When the user closes the floating backstage window, the frame is docked back into the
        /// page instead of being closed with the window.
        /// </summary>
        void Window_Closing(object sender, CancelEventArgs e)
        {
            SwapBackstage(true);
        }

        /// <summary>
        /// The backstage equivalent of AttributePane_StateChanged, writing m_isBackstageVisible.
        /// </summary>
        void Window_StateChanged(object sender, EventArgs e)
        {
            Window w = (sender as Window);
            switch (w.WindowState)
            {
                default:
                    return;
                case WindowState.Minimized:
                    m_isBackstageVisible = false;
                    break;
                case WindowState.Normal:
                    m_isBackstageVisible = true;
                    break;
                case WindowState.Maximized:
                    m_isBackstageVisible = true;
                    break;
            }
        }

        void Library_Closing(object sender, CancelEventArgs e)
        {
            SwapLibrary(true);
        }

        void Library_StateChanged(object sender, EventArgs e)
        {
            Window w = (sender as Window);
            switch (w.WindowState)
            {
                default:
                    return;
                case WindowState.Minimized:
                    m_isLibraryVisible = false;
                    break;
                case WindowState.Normal:
                    m_isLibraryVisible = true;
                    break;
                case WindowState.Maximized:
                    m_isLibraryVisible = true;
                    break;
            }
        }

        /// <summary>
        /// Opens at most one drag adorner per drag, because m_dragging blocks any further ones. A
        /// file list is passed to the adorner whole, while FileNameW data passes only its first
        /// string. The event is marked handled in every case.
        /// </summary>
        void PageDragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("FileDrop") && !m_dragging)
            {
                string[] data = e.Data.GetData("FileDrop") as string[];
                m_adorner = new AdornerWindow();
                m_adorner.DataContext = data;
                m_adorner.Show();

                var correctedPosition = CorrectMouseMethods.CorrectGetPosition();

                var m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

                // M11 and M22 are the main window's device scale, and multiplying them by 96 gives
                // the DPI. Scaling by 96/dpi divides the cursor position by that scale, so at 144
                // DPI (scale 1.5), a cursor at x = 300 places the adorner at 300 × 96/144 = 200.
                double dpiX = m.M11 * 96;
                double dpiY = m.M22 * 96;

                // Real DPI of the monitor
                m_adorner.SetPosition(correctedPosition.X * (96 / dpiX),
                    correctedPosition.Y * (96 / dpiY));
                m_dragging = true;
            }
            else if (e.Data.GetDataPresent("FileNameW") && !m_dragging)
            { 
                string[] strData = e.Data.GetData("FileNameW") as string[];
                // If this data is not a string array no adorner is created and no drag starts.
                if (strData != null)
                {
                    // Only the first name is shown; an empty array would throw here.
                    string data = strData[0];
                    m_adorner = new AdornerWindow();
                    m_adorner.DataContext = data;
                    m_adorner.Show();

                    var correctedPosition = CorrectMouseMethods.CorrectGetPosition();

                    var m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

                    double dpiX = m.M11 * 96;
                    double dpiY = m.M22 * 96;

                    // Real DPI of the monitor
                    m_adorner.SetPosition(correctedPosition.X * (96 / dpiX),
                        correctedPosition.Y * (96 / dpiY));
                    m_dragging = true;
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Moves the adorner after the cursor on each DragOver while a drag is active, using the
        /// same DPI scaling as PageDragEnter. Without an active drag it does nothing.
        /// </summary>
        void PageGiveFeedback(object sender, DragEventArgs e)
        {
            if (m_dragging)
            {
                var m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

                double dpiX = m.M11 * 96;
                double dpiY = m.M22 * 96;

                var correctedPosition = CorrectMouseMethods.CorrectGetPosition();

                m_adorner.SetPosition(correctedPosition.X * (96 / dpiX),
                    correctedPosition.Y * (96 / dpiY));
            }
        }

        void PageDragLeave(object sender, DragEventArgs e)
        {
            EndDrag();
            e.Handled = true;
        }

        void OnDrop(object sender, DragEventArgs e)
        {
            EndDrag();
            e.Handled = true;
        }

        /// <summary>
        /// The page always reports no drop effect, so the adorner is only a visual follower and
        /// nothing is dropped onto the page itself.
        /// </summary>
        void OnDragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        /// <summary>
        /// Lets listeners higher in the tree see canvas navigations through the bubbling
        /// CanvasNavigating event.
        /// </summary>
        private void CanvasFrameNavigating(object sender, NavigatingCancelEventArgs e)
        {
            RaiseCanvasNavigatingEvent();
        }

        private void PageDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// When the floating backstage gets keyboard focus, any library item held by KeyboardModel
        /// is cleared.
        /// </summary>
        private void BackstageWindow_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            KeyboardModel.Instance.LibraryItem = null;
        }

        /// <summary>
        /// The property type is Game, so NewValue is always null or a Game and this branch always
        /// runs. Clearing CurrentScene last runs OnCurrentSceneChanged only if a scene was set, and
        /// that clears the actor and selection again.
        /// </summary>
        private static void OnCurrentGameChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null || e.NewValue is Game)
            {
                Instance.CurrentActor = null;
                Instance.SelectedPrototype = null;
                Instance.CurrentScene = null;
            }
        }

        private static void OnSelectedPrototypeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Instance.OnSelectedPrototypeChanged("SelectedPrototype");
        }

        /// <summary>
        /// Raises CurrentActorChanged first, then tries to select the actor in the layers tree. A
        /// null actor, or a missing representation, editor, layer, tree or layer container, ends
        /// this quietly without changing the tree's selection.
        /// </summary>
        private static void OnCurrentActorChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Actor newActor = e.NewValue as Actor;
            Instance.OnCurrentActorChanged("Actor");

            if (newActor == null || newActor.SceneEditorRepresentation == null || newActor.SceneEditorRepresentation.ParentEditor == null || newActor.SceneEditorRepresentation.ParentEditor.LogicalLayer == null)
            {
                return;
            }

            var tree = Instance.LibraryTabView.LayerNavigation.LayersListView;

            if (tree == null || tree.ItemContainerGenerator == null)
            {
                return;
            }

            // Only the layer's own container is looked up here; the actor's container exists only
            // under an expanded layer item.
            var layerContainer = tree.ItemContainerGenerator.ContainerFromItem(newActor.SceneEditorRepresentation.ParentEditor.LogicalLayer) as TreeViewItem;

            if (layerContainer == null)
            {
                return;
            }

            // Expanding the layer creates its child containers only in a later layout pass, so
            // looking up the actor's item is deferred to Background priority, when
            // ContainerFromItem can find it.
            layerContainer.IsExpanded = true;
            tree.Dispatcher.BeginInvoke(new Action(() =>
            {
                var container = layerContainer.ItemContainerGenerator.ContainerFromItem(newActor) as TreeViewItem;

                if (container != null)
                {
                    container.IsSelected = true;
                }
            }), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>
        /// Runs on every layout pass. When a thumb's size differs from the splitter size it is
        /// checked against, the splitter's ActualWidth or ActualHeight is written to the matching
        /// Force property, and the one-way binding resizes the thumb.
        /// </summary>
        private void MainPageGrid_LayoutUpdated(object sender, EventArgs e)
        {            
            if(m_libraryAttributeGridSplitterThumb != null && m_libraryAttributeGridSplitterThumb.Width != LibraryAttributesColumn.ActualWidth)
            {
                this.ForceLibraryAttributeThumbWidth = this.LibraryAttributeGridSplitter.ActualWidth;
            }            
            
            if (m_sceneEditorBackstageGridSplitterThumb != null && m_sceneEditorBackstageGridSplitterThumb.Width != SceneEditorBackstageGridSplitter.ActualWidth)
            {
                this.ForceSceneEditorBackstageThumbWidth = this.SceneEditorBackstageGridSplitter.ActualWidth;
            }

            if (m_mainGridSplitterThumb != null && m_mainGridSplitterThumb.Height != MainGridSplitter.ActualHeight)
            {
                this.ForceMainThumbHeight = this.MainGridSplitter.ActualHeight;
            }
        }

        private void NSThumb_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            e.Cursor = Cursors.SizeNS;         
        }

        private void WEThumb_QueryCursor(object sender, QueryCursorEventArgs e)
        {
            e.Cursor = Cursors.SizeWE;
        }

        /// <summary>
        /// Builds the library and attribute splitter's thumb: its width is bound to
        /// ForceLibraryAttributeThumbWidth, and its template, alignment, fixed 12-pixel height and
        /// mouse-down redirect are set here. The adorner is only created here;
        /// LibraryAttributeGridSplitter_IsVisibleChanged adds it to the adorner layer.
        /// </summary>
        private void LibraryAttributeGridSplitter_Loaded(object sender, RoutedEventArgs e)
        {
            m_libraryAttributeGridSplitterThumb = new Thumb();
            
            var widthBinding = new Binding("ForceLibraryAttributeThumbWidth")
            {
                Source = this,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(m_libraryAttributeGridSplitterThumb, Thumb.WidthProperty, widthBinding);

            m_libraryAttributeGridSplitterThumb.QueryCursor += new QueryCursorEventHandler(this.NSThumb_QueryCursor);
            m_libraryAttributeGridSplitterThumb.Template = this.Resources["MainThumbTemplate"] as ControlTemplate;            
            // The ControlAdorner places the thumb over the splitter passed as sender, so the thumb
            // is drawn on top of the splitter without being in the grid.
            m_libraryAttributeGridSplitterControlAdorner = new ControlAdorner(sender as UIElement, m_libraryAttributeGridSplitterThumb);
            m_libraryAttributeGridSplitterThumb.HorizontalAlignment = (sender as GridSplitter).HorizontalAlignment;
            m_libraryAttributeGridSplitterThumb.VerticalAlignment = (sender as GridSplitter).VerticalAlignment;
            m_libraryAttributeGridSplitterThumb.Height = 12;
            ForceLibraryAttributeThumbWidth = 320;
            m_libraryAttributeGridSplitterThumb.Margin = new Thickness(0, 0, 0, 0);
            m_libraryAttributeGridSplitterThumb.PreviewMouseDown += new MouseButtonEventHandler(LibraryAttributeGridSplitterThumb_PreviewMouseDown);
        }

        /// <summary>
        /// The thumb takes the press itself, moves the system cursor onto the splitter's top edge
        /// while keeping its x position, and later raises a MouseDown on the splitter, so the
        /// GridSplitter starts its own drag. For example, a press at (500, 812) on a splitter whose
        /// top is at screen y 806 moves the cursor to (500, 806).
        /// </summary>
        void LibraryAttributeGridSplitterThumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var correctedPoint = CorrectMouseMethods.CorrectGetPosition();            

            var p = LibraryAttributeGridSplitter.PointToScreen(new Point(0, 0));

            // The int casts drop any fractional part of the coordinates.
            CorrectMouseMethods.SetCursorPos((int)correctedPoint.X, (int)p.Y);

            // The 30 ms wait runs on a pool thread so the UI thread is not blocked. The event is
            // raised through the splitter's Dispatcher because WPF elements may only be touched on
            // their own thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                this.LibraryAttributeGridSplitter.Dispatcher.Invoke(new System.Action(
                    () =>
                    {
                        this.LibraryAttributeGridSplitter.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = Mouse.MouseDownEvent, Source = LibraryAttributeGridSplitter });
                    }));
            });
        }

        /// <summary>
        /// Adds the thumb adorner when the splitter becomes visible and removes it when the
        /// splitter is hidden. Nothing happens until Loaded has created the adorner. The inner
        /// catch absorbs the ArgumentException from adding an adorner that is already in the layer,
        /// and the outer catch only logs.
        /// </summary>
        private void LibraryAttributeGridSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(LibraryAttributeGridSplitter);
                if (layer != null && m_libraryAttributeGridSplitterControlAdorner != null)
                {
                    if(e.NewValue.Equals(true))
                    {
                        try
                        {
                            layer.Add(m_libraryAttributeGridSplitterControlAdorner);
                        }
                        catch (ArgumentException ex)
                        {
                            //eat it IsVisibilityChanged is strangely called multiple times
                        }
                    }
                    if (e.NewValue.Equals(false))
                    {
                        layer.Remove(m_libraryAttributeGridSplitterControlAdorner);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("LibraryAttributeGridSplitter_IsVisibleChanged Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the backstage splitter's thumb the same way. The margin of -6 at the top centres
        /// the 12-pixel-high thumb on the splitter's edge.
        /// </summary>
        private void SceneEditorBackstageGridSplitter_Loaded(object sender, RoutedEventArgs e)
        {
            m_sceneEditorBackstageGridSplitterThumb = new Thumb();

            var widthBinding = new Binding("ForceSceneEditorBackstageThumbWidth")
            {
                Source = this,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(m_sceneEditorBackstageGridSplitterThumb, Thumb.WidthProperty, widthBinding);

            m_sceneEditorBackstageGridSplitterThumb.QueryCursor += new QueryCursorEventHandler(this.NSThumb_QueryCursor);
            m_sceneEditorBackstageGridSplitterThumb.Template = this.Resources["MainThumbTemplate"] as ControlTemplate;            
            m_sceneEditorBackstageGridSplitterControlAdorner = new ControlAdorner(sender as UIElement, m_sceneEditorBackstageGridSplitterThumb);
            m_sceneEditorBackstageGridSplitterThumb.HorizontalAlignment = (sender as GridSplitter).HorizontalAlignment;
            m_sceneEditorBackstageGridSplitterThumb.VerticalAlignment = (sender as GridSplitter).VerticalAlignment;
            m_sceneEditorBackstageGridSplitterThumb.Height = 12;
            ForceLibraryAttributeThumbWidth = 320;
            m_sceneEditorBackstageGridSplitterThumb.Margin = new Thickness(0, -6, 0, 0);
            m_sceneEditorBackstageGridSplitterThumb.PreviewMouseDown += new MouseButtonEventHandler(SceneEditorBackstageGridSplitterThumb_PreviewMouseDown);
        }

        void SceneEditorBackstageGridSplitterThumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var correctedPoint = CorrectMouseMethods.CorrectGetPosition();            

            var p = SceneEditorBackstageGridSplitter.PointToScreen(new Point(0, 0));

            CorrectMouseMethods.SetCursorPos((int)correctedPoint.X, (int)p.Y);

            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                this.SceneEditorBackstageGridSplitter.Dispatcher.Invoke(new System.Action(
                    () =>
                    {
                        this.SceneEditorBackstageGridSplitter.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = Mouse.MouseDownEvent, Source = SceneEditorBackstageGridSplitter });
                    }));
            });
        }

        /// <summary>
        /// Like the library splitter handler, but without the inner catch: adding the adorner twice
        /// reaches the outer catch and is only logged.
        /// </summary>
        private void SceneEditorBackstageGridSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(SceneEditorBackstageGridSplitter);
                if (layer != null && m_sceneEditorBackstageGridSplitterControlAdorner != null)
                {
                    if (e.NewValue.Equals(true))
                    {
                        layer.Add(m_sceneEditorBackstageGridSplitterControlAdorner);
                    }
                    if (e.NewValue.Equals(false))
                    {
                        layer.Remove(m_sceneEditorBackstageGridSplitterControlAdorner);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("SceneEditorBackstageGridSplitter_IsVisibleChanged Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// The main splitter divides columns, so its thumb's height is bound and its width is fixed
        /// at 12. The margin of -6 on the left centres the thumb on the splitter line.
        /// </summary>
        private void MainGridSplitter_Loaded(object sender, RoutedEventArgs e)
        {            
            m_mainGridSplitterThumb = new Thumb();

            var heightBinding = new Binding("ForceMainThumbHeight")
            {
                Source = this,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay
            };
            BindingOperations.SetBinding(m_mainGridSplitterThumb, Thumb.HeightProperty, heightBinding);

            m_mainGridSplitterThumb.QueryCursor += new QueryCursorEventHandler(this.WEThumb_QueryCursor);
            m_mainGridSplitterThumb.Template = this.Resources["MainThumbTemplate"] as ControlTemplate;
            m_mainGridSplitterControlAdorner = new ControlAdorner(sender as UIElement, m_mainGridSplitterThumb);
            m_mainGridSplitterThumb.HorizontalAlignment = (sender as GridSplitter).HorizontalAlignment;
            m_mainGridSplitterThumb.VerticalAlignment = (sender as GridSplitter).VerticalAlignment;
            ForceMainThumbHeight = 320;
            m_mainGridSplitterThumb.Width = 12; 
            m_mainGridSplitterThumb.Margin = new Thickness(-6, 0, 0, 0);
            m_mainGridSplitterThumb.PreviewMouseDown += new MouseButtonEventHandler(MainGridSplitterThumb_PreviewMouseDown);
        }

        /// <summary>
        /// For this vertical splitter, the press keeps the cursor's y and moves x to the splitter's
        /// left edge before the same delayed MouseDown is raised.
        /// </summary>
        void MainGridSplitterThumb_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            e.Handled = true;

            var correctedPoint = CorrectMouseMethods.CorrectGetPosition();            

            var p = MainGridSplitter.PointToScreen(new Point(0, 0));

            CorrectMouseMethods.SetCursorPos((int)p.X, (int)correctedPoint.Y);

            ThreadPool.QueueUserWorkItem(delegate
            {
                Thread.Sleep(30);
                this.MainGridSplitter.Dispatcher.Invoke(new System.Action(
                    () =>
                    {
                        this.MainGridSplitter.RaiseEvent(new MouseButtonEventArgs(e.MouseDevice, e.Timestamp, e.ChangedButton) { RoutedEvent = Mouse.MouseDownEvent, Source = MainGridSplitter });
                    }));
            });
        }

        private void MainGridSplitter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(MainGridSplitter);
                if (layer != null && m_mainGridSplitterControlAdorner != null)
                {
                    if (e.NewValue.Equals(true))
                    {
                        layer.Add(m_mainGridSplitterControlAdorner);
                    }
                    if (e.NewValue.Equals(false))
                    {
                        layer.Remove(m_mainGridSplitterControlAdorner);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("MainPage.MainGridSplitter_IsVisibleChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Raised from the page itself, so handlers on the page or its ancestors receive it as it
        /// bubbles.
        /// </summary>
        private void RaiseCanvasNavigatingEvent()
        {
            RoutedEventArgs eventArgs = new RoutedEventArgs(MainPage.CanvasNavigatingEvent);
            RaiseEvent(eventArgs);
        }

        /// <summary>
        /// The visibility flags start true to match the docked layout at startup. They are changed
        /// by the visibility setters and by the window state handlers.
        /// </summary>
        private double m_backstageHeight = 200;
        private bool m_isBackstageVisible = true;
        private bool m_isLibraryVisible = true;
        private bool m_isAttributePaneVisible = true;

        private static MainPage s_instance;

        private DrataZo.Xaml.Adorners.AdornerWindow m_adorner;
        private bool m_dragging;
        private SceneEditor m_sceneEditor;

        /// <summary>
        /// Each panel has a floating flag and a window field; the window field is only read while
        /// its flag is true, and the flag flips at the end of each Swap call.
        /// </summary>
        private bool m_isBackstageFloating = false;
        private DrataZoWindow m_backstageWindow;

        private bool m_isLibraryFloating = false;
        private Window m_LibraryWindow;

        private bool m_isAttributePaneFloating = false;
        private Window m_AttributePaneWindow;

        private Thumb m_libraryAttributeGridSplitterThumb;
        private DrataZo.Xaml.Adorners.ControlAdorner m_libraryAttributeGridSplitterControlAdorner;

        private Thumb m_sceneEditorBackstageGridSplitterThumb;
        private DrataZo.Xaml.Adorners.ControlAdorner m_sceneEditorBackstageGridSplitterControlAdorner;

        private Thumb m_mainGridSplitterThumb;
        private DrataZo.Xaml.Adorners.ControlAdorner m_mainGridSplitterControlAdorner;

        private BonjourConnector m_viewerConnector;
        private AdbConnector m_adbConnector;

        /// <summary>
        /// The path is copied into an unmanaged null-terminated UTF-8 buffer, and the using block
        /// frees it as soon as the native call returns. The int result is returned widened to long.
        /// </summary>
        public long PlayMusic(string musicPath)
        {
            int model_ptr = 0;
            using (Utf8String path = new Utf8String(musicPath))
            {
                model_ptr = GSEngine.GS_PlayMusic(path.IntPtr);
            }
            return model_ptr;
        }

        public void StopMusic()
        {
            GSEngine.GS_StopMusic();
        }

        /// <summary>
        /// Owns an unmanaged, null-terminated UTF-8 copy of a string. The class has no finalizer,
        /// so the memory is released only through Dispose.
        /// </summary>
        internal class Utf8String : IDisposable
        {
            private IntPtr iPtr;
            private int iBufferSize;

            public IntPtr IntPtr { get { return iPtr; } }
            public int BufferLength { get { return iBufferSize; } }

            /// <summary>
            /// A null string gives IntPtr.Zero and a BufferLength of 0. Otherwise the buffer is one
            /// byte longer than the encoded text: "aé" encodes to 3 bytes, so 4 are allocated, with
            /// the last set to zero.
            /// </summary>
            public Utf8String(string aValue)
            {
                if (aValue == null)
                {
                    iPtr = IntPtr.Zero;
                    return;
                }
                // Get UTF-8 byte count
                byte[] o = System.Text.Encoding.UTF8.GetBytes(aValue);

                // Allocate global memory
                iPtr = Marshal.AllocHGlobal(o.Length + 1); // +1 to accommodate null terminator
                // Copy managed buffer to unmanaged
                Marshal.Copy(o, 0, iPtr, o.Length);
                // NULL terminate
                Marshal.WriteByte(iPtr, o.Length, 0);
                // Record buffer size
                iBufferSize = o.Length + 1;
            }

            /// <summary>
            /// Frees the buffer once and zeroes the pointer, so a second Dispose, or disposing a
            /// null-string instance, does nothing.
            /// </summary>
            public void Dispose()
            {
                if (iPtr != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(iPtr);
                    iPtr = IntPtr.Zero;
                }
            }
        }

        /// <summary>
        /// Setting both flags to false minimizes any floating windows and removes a docked
        /// attribute pane, then the column collapses to zero width.
        /// </summary>
        public void HideLibraryAndAttributes()
        {
            IsAttributePaneVisible = false;
            IsLibraryVisible = false;
            // MinWidth is cleared first because a column cannot shrink below its MinWidth, so a
            // width of 0 would otherwise be held at the old minimum.
            LibraryAttributesColumn.MinWidth = 0;
            LibraryAttributesColumn.Width = (GridLength)new GridLengthConverter().ConvertFromString("0");
        }

        /// <summary>
        /// The reverse of HideLibraryAndAttributes: it shows both panels, restores the column to
        /// 320 pixels, and sets a minimum width of 280 so a user can't drag it narrower.
        /// </summary>
        public void ShowLibraryAndAttributes()
        {
            IsAttributePaneVisible = true;
            IsLibraryVisible = true;
            LibraryAttributesColumn.Width = (GridLength)new GridLengthConverter().ConvertFromString("320");
            LibraryAttributesColumn.MinWidth = 280;
        }
    }
}
