/*
 * Lets the user edit one scene on a WPF page. It builds a LayerEditor per layer, binds the canvas
 * background and size to the scene's attributes, turns drops and pastes into actors, and starts
 * previews. A DataContext change always runs DestroyScene before LoadScene, and m_scene is the
 * shared state that later handlers read. SceneCanvas.Children is kept in the reverse order of the
 * scene's Layers, and LayersChanged and HandleReceive rely on that mapping. Drop and paste
 * positions are changed from page coordinates to scene coordinates, with Y measured upward from
 * the canvas bottom. Changes on the two device connectors are passed on as this page's own
 * notifications.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Resources;
using DrataZo.IO;
using DrataZo.Utility;
using DrataZo.Xaml.ViewModel;
using DrataZo.Xaml.Controls;
using DrataZo.Xaml.CustomControls;
using DrataZo.Undo;
using System.Windows.Shapes;
using m_Config = DrataZo.Globals;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.Xaml
{
    public partial class SceneEditor : ReceiverPage, IHasProperties, INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Dependency Properties

        /// <summary>
        /// The four colour channels have no local setter here. SettingUpCanvasColorBinding binds
        /// each one OneWay to the matching channel of the scene's "color" attribute, and each is
        /// 0.0 until that happens.
        /// </summary>
        public static readonly DependencyProperty RawCanvasColorRProperty =
            DependencyProperty.Register(nameof(RawCanvasColorR), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty RawCanvasColorGProperty =
            DependencyProperty.Register(nameof(RawCanvasColorG), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty RawCanvasColorBProperty =
            DependencyProperty.Register(nameof(RawCanvasColorB), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty RawCanvasColorAProperty =
            DependencyProperty.Register(nameof(RawCanvasColorA), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));
        /// <summary>
        /// CanvasWidth and CanvasHeight get OneWay bindings in LoadScene to the width and height of
        /// the scene's "size" attribute, so they follow that attribute and not the canvas elements.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register(nameof(CanvasWidth), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty CanvasHeightProperty =
            DependencyProperty.Register(nameof(CanvasHeight), typeof(double), typeof(SceneEditor), new UIPropertyMetadata(0.0));

        /// <summary>
        /// Each change runs SelectedFrame_PropertyChanged, which enables the frame data panel and
        /// sets its DataContext.
        /// </summary>
        public static readonly DependencyProperty SelectedFrameProperty =
            DependencyProperty.Register(nameof(SelectedFrame), typeof(VectorFrame), typeof(SceneEditor), new UIPropertyMetadata(null, new PropertyChangedCallback(SelectedFrame_PropertyChanged)));
        
        #endregion

        #region Member Variables

        /// <summary>
        /// Set from DataContext in LoadScene and read by the actor-adding and paste paths. It stays
        /// null until the first scene is loaded, so those paths need a loaded scene.
        /// </summary>
        private DrataZo.GameObjects.Scene m_scene;
        /// <summary>
        /// True only while HandlePaste is running. HandleReceive checks it to decide whether a
        /// received actor gets a new copy name, so a plain receive keeps the original name.
        /// </summary>
        private bool m_isPaste = false;
        #endregion

        #region Constructors

        /// <summary>
        /// The navigation command objects are static, so clearing their gestures here removes the
        /// browse shortcuts from the whole application, not only from this page. Both connectors
        /// send their changes through the same two handlers, which filter by property name.
        /// </summary>
        public SceneEditor()
        {
            InitializeComponent();
            InitializeIcons();

            NavigationCommands.BrowseBack.InputGestures.Clear();
            NavigationCommands.BrowseForward.InputGestures.Clear();
            NavigationCommands.BrowseHome.InputGestures.Clear();
            NavigationCommands.BrowseStop.InputGestures.Clear();

            BonjourConnector.Instance.PropertyChanging += Viewers_PropertyChanging;
            BonjourConnector.Instance.PropertyChanged += Viewers_PropertyChanged;
            AdbConnector.Instance.PropertyChanging += Viewers_PropertyChanging;
            AdbConnector.Instance.PropertyChanged += Viewers_PropertyChanged;
        }

        private void InitializeIcons()
        {

        }

        #endregion

        #region  AddActorInstance

        /// <summary>
        /// Accepting sets the effect to All and marks the event handled for any of these formats.
        /// For other formats the event is left as it arrived.
        /// </summary>
        private void Validation_DragOver(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ImageResource)) ||
                e.Data.GetDataPresent(typeof(Actor)) ||
                e.Data.GetDataPresent(typeof(ActorViewModel)) ||
                e.Data.GetDataPresent(typeof(System.Collections.Generic.List<object>)) ||
                e.Data.GetDataPresent("FileNameW") ||
                e.Data.GetDataPresent(typeof(List<Resource>)))
            {
                e.Effects = DragDropEffects.All;
                e.Handled = true;
            }
        }

        /// <summary>
        /// The file name is the text after the last backslash. If imageFile is already exactly
        /// ProjectDirectory + GSImagesPath + that name, nothing is added. For example, a file
        /// dropped from C:\pics\a.png is compared with the project's images path plus "a.png". A
        /// null result from RequestAddImage also adds nothing.
        /// </summary>
        public void AddActorInstance(string imageFile, Point position)
        {
            var fileName = imageFile.Split('\\').Last();

            if (ProjectManager.Instance.ProjectDirectory + Globals.GSImagesPath + fileName != imageFile)
            {
                var image = ProjectManager.Instance.RequestAddImage(imageFile);
                if (image != null)
                    AddActorInstance(image, position);
            }
        }

        /// <summary>
        /// Each call creates a new prototype for the image, so dropping the same image twice gives
        /// two prototypes. If CreateNewPrototype returns null, the Actor overload is handed null
        /// and does nothing.
        /// </summary>
        public void AddActorInstance(ImageResource image, Point position)
        {
            var prototype = ProjectManager.Instance.Game.CreateNewPrototype();
            if (prototype != null)
                prototype.SetImage(image);

            AddActorInstance(prototype, position);
        }

        /// <summary>
        /// Builds the new instance as XML from the prototype's id, the drop position and the
        /// prototype's size and rotation, then deserializes it. Only the final AddActor runs
        /// outside the IgnoreChanges scope. The scene must be loaded and have a currently selected
        /// layer.
        /// </summary>
        public void AddActorInstance(Actor prototype, Point position)
        {
            if (prototype != null)
            {
                // These casts throw if the prototype's "size" or "rotation" attribute is of
                // another type.
                var size = (SizeAttribute)prototype.Attributes.GetAttribute("size");
                var rotation = (AngleAttribute)prototype.Attributes.GetAttribute("rotation");
                double width = size.Width.Value;
                double height = size.Height.Value;
                double angle = rotation.Value;

                Actor actor;
                // The new key, the prototype id and all numbers are joined straight into the XML
                // text, so the actor read back carries exactly these values.
                using (UndoManager.IgnoreChanges())
                {
                    var actorXml = "<actor id=\"" + KeyGenerator.GenerateRandomObjectKey() + "\" prototype=\"" + prototype.Id + "\">"
                               + "<attributes><point id=\"position\"><real id=\"x\">" + position.X + "</real><real id=\"y\">" + position.Y + "</real></point>"
                               + "<size id=\"size\"><real id=\"width\">" + width + "</real><real id=\"height\">" + height + "</real></size>"
                               + "<angle id=\"rotation\">" + angle + "</angle></attributes>"
                               + "<aspects/></actor>";

                    actor = Serializer.ReadXml<Actor>(new System.IO.StringReader(actorXml));
                    actor.PostDeserialize();
                }

                // PathParent is set before AddActor, and index 0 puts the actor at the front of
                // that layer's actor list.
                actor.PathParent = m_scene.CurrentlySelectedLayer;
                m_scene.CurrentlySelectedLayer.AddActor(actor, 0);

                // Clear the selected prototype so that it will not be automatically added again when a new scene is created
                MainPage.Instance.SelectedPrototype = null;
                // Set the new actor as the current actor to open actor attributes
                MainPage.Instance.CurrentActor = actor;
            }
        }

        /// <summary>
        /// Moves a clone to the drop point by writing its x and y position values. It is appended
        /// (index -1) to the layer it already belongs to, not to the selected layer, and is then
        /// registered with the editor that owns the frame it was cloned from.
        /// </summary>
        public void AddActorClone(Actor clone, Point position)
        {
            if (clone != null)
            {
                (clone.Position["x"] as RealAttribute).Value = position.X;
                (clone.Position["y"] as RealAttribute).Value = position.Y;

                ((Layer) clone.PathParent).AddActor(clone, -1);
                clone.CloneParentFrame.ParentEditor.AddActorInstance(clone);
            }
        }
        #endregion

        #region Canvas

        /// <summary>
        /// Precondition: the scene's "color" attribute is a ColorAttribute, otherwise
        /// colorattribute is null and the first TryGetValue throws. If a channel key is missing,
        /// TryGetValue sets attribute to null, so that binding has no source and the converter
        /// receives UnsetValue.
        /// </summary>
        private void SettingUpCanvasColorBinding()
        {
            Attribute attribute = m_scene.Attributes.GetAttribute("color");

            ColorAttribute colorattribute = attribute as ColorAttribute;

            colorattribute.RawColorList.TryGetValue("red", out attribute);
            RealAttribute CanvasRedAttribute = (RealAttribute)attribute;

            Binding CanvasRedBinding = new Binding();
            CanvasRedBinding.Mode = BindingMode.OneWay;
            CanvasRedBinding.Source = CanvasRedAttribute;
            CanvasRedBinding.Path = new PropertyPath("Value");
            BindingOperations.SetBinding(this, RawCanvasColorRProperty, CanvasRedBinding);

            colorattribute.RawColorList.TryGetValue("green", out attribute);
            RealAttribute CanvasGreenAttribute = (RealAttribute)attribute;

            Binding CanvasGreenBinding = new Binding();
            CanvasGreenBinding.Mode = BindingMode.OneWay;
            CanvasGreenBinding.Source = CanvasGreenAttribute;
            CanvasGreenBinding.Path = new PropertyPath("Value");
            BindingOperations.SetBinding(this, RawCanvasColorGProperty, CanvasGreenBinding);

            colorattribute.RawColorList.TryGetValue("blue", out attribute);
            RealAttribute CanvasBlueAttribute = (RealAttribute)attribute;

            Binding CanvasBlueBinding = new Binding();
            CanvasBlueBinding.Mode = BindingMode.OneWay;
            CanvasBlueBinding.Source = CanvasBlueAttribute;
            CanvasBlueBinding.Path = new PropertyPath("Value");
            BindingOperations.SetBinding(this, RawCanvasColorBProperty, CanvasBlueBinding);

            colorattribute.RawColorList.TryGetValue("alpha", out attribute);
            RealAttribute CanvasAlphaAttribute = (RealAttribute)attribute;

            Binding CanvasAlphaBinding = new Binding();
            CanvasAlphaBinding.Mode = BindingMode.OneWay;
            CanvasAlphaBinding.Source = CanvasAlphaAttribute;
            CanvasAlphaBinding.Path = new PropertyPath("Value");
            BindingOperations.SetBinding(this, RawCanvasColorAProperty, CanvasAlphaBinding);





            // The same four Binding objects also feed the MultiBinding. Their order (red, green,
            // blue, alpha) is the index order the converter reads from values.
            MultiBinding colorBinding = new MultiBinding();
            colorBinding.Bindings.Add(CanvasRedBinding);
            colorBinding.Bindings.Add(CanvasGreenBinding);
            colorBinding.Bindings.Add(CanvasBlueBinding);
            colorBinding.Bindings.Add(CanvasAlphaBinding);
            
            colorBinding.Mode = BindingMode.OneWay;
            colorBinding.Converter = colorConverter;
            colorBinding.NotifyOnSourceUpdated = true;

            BindingOperations.SetBinding(SceneCanvas, Canvas.BackgroundProperty, colorBinding);
        }

        /// <summary>
        /// Converts the four channel values in MultiBinding order into a SolidColorBrush for the
        /// canvas background.
        /// </summary>
        public class CanvasColorConverter : IMultiValueConverter
        {
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                int[] rgba = new int[4];
                for (int i = 0; i < 4; i++)
                {
                    // A channel with no source comes in as UnsetValue and stays 0. A scene missing
                    // only its alpha channel therefore gives a fully transparent background.
                    if (values[i] != DependencyProperty.UnsetValue)
                        rgba[i] = Math.Max(0, Math.Min((int)((double)values[i] * 255), 255));
                }
                // Channels are expected in 0..1, scaled to 0..255 and clamped to that range. The string
                // puts alpha first because the brush converter reads #AARRGGBB. For r=1, g=0.5,
                // b=0, a=1 this gives 255, 127, 0, 255 and the string #FFFF7F00.
                string hexString = string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", rgba[3], rgba[0], rgba[1], rgba[2]);
                var colorBrush = (SolidColorBrush)new BrushConverter().ConvertFromString(hexString);
                return colorBrush;
            }
            /// <summary>
            /// The MultiBinding that uses this converter is OneWay, so WPF never calls ConvertBack
            /// from it.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                string[] strings = ((string)value).Split(' ');
                return strings;
            }
        }
        /// <summary>
        /// One static instance is shared by every SceneEditor. The converter keeps no state between
        /// calls.
        /// </summary>
        public static CanvasColorConverter colorConverter = new CanvasColorConverter();

        #region Canvas Size
        /// <summary>
        /// The order matters. The scene is taken from DataContext, layer changes are subscribed to,
        /// the canvases are sized, one LayerEditor is built per layer, and only then are the colour
        /// and size bindings made. The page is then set up for editing.
        /// </summary>
        private void LoadScene()
        {
            // Only called from SceneEditor_DataContextChanged when the new value is a Scene, so
            // the cast here does not give null.
            m_scene = (DataContext as DrataZo.GameObjects.Scene);

            m_scene.Layers.CollectionChanged += LayersChanged;

            SetSize(m_scene.Size);

			// Inserting each editor at index 0 reverses the order: layers [A, B, C] give Children
			// [C, B, A]. LayersChanged and HandleReceive depend on this order.
			foreach (Layer layer in m_scene.Layers)
			{
				LayerEditor layerEditor = new LayerEditor(this, layer);
                MainPage.Instance.CurrentActorChanged += layerEditor.CurrentActorChanged;
				
				layer.Actors.CollectionChanged += layerEditor.ActorsChanged;
				
                SceneCanvas.Children.Insert(0, layerEditor);
			}
            SettingUpCanvasColorBinding();

            //sizeAttribute
            SizeAttribute sizeAttribute = m_scene.Attributes.GetAttribute("size") as SizeAttribute;

            Attribute attribute;
            // As with the colour channels, a missing "width" or "height" key leaves that binding
            // with a null source.
            sizeAttribute.RawSizeAttributes().TryGetValue("width", out attribute);
            Binding newBinding = new Binding();
            newBinding.Mode = BindingMode.OneWay;
            newBinding.Source = attribute as RealAttribute;
            newBinding.Path = new PropertyPath("Value");
            newBinding.NotifyOnSourceUpdated = true;
            BindingOperations.SetBinding(this, CanvasWidthProperty, newBinding);



            sizeAttribute.RawSizeAttributes().TryGetValue("height", out attribute);
            Binding newBinding2 = new Binding();
            newBinding2.Mode = BindingMode.OneWay;
            newBinding2.Source = attribute as RealAttribute;
            newBinding2.Path = new PropertyPath("Value");
            newBinding2.NotifyOnSourceUpdated = true;
            BindingOperations.SetBinding(this, CanvasHeightProperty, newBinding2);


            // Setting IsChecked raises SelectionModeButton_Checked only if the button was not
            // already checked. That handler makes the canvas hit-testable again.
            ProjectCameraFrame.Visibility = Visibility.Visible;
            SelectionModeButton.IsChecked = true;
            AllowDrop = true;
        }

        /// <summary>
        /// Undoes what LoadScene and LayersChanged set up: it removes the same event subscriptions,
        /// removes each layer editor's representations and empties the canvas. On the first call
        /// m_scene is null and Children is empty, so only the page state is reset.
        /// </summary>
        private void DestroyScene()
        {
            if (m_scene != null)
                m_scene.Layers.CollectionChanged -= LayersChanged;

            SelectionModeButton.IsChecked = true;
			
			// The foreach casts each child to LayerEditor, so every child of SceneCanvas must be
			// one.
			foreach (LayerEditor editor in SceneCanvas.Children)
			{
                MainPage.Instance.CurrentActorChanged -= editor.CurrentActorChanged;
                editor.LogicalLayer.Actors.CollectionChanged -= editor.ActorsChanged;
                editor.RemoveAllSceneEditorRepresentations();
            }

            SceneCanvas.Children.Clear();

            // The gray background goes on m_sceneGrid. SceneCanvas's own Background keeps its
            // colour binding until the next LoadScene binds it again.
            m_sceneGrid.Background = (Brush)new BrushConverter().ConvertFromString("Gray");
			
            ProjectCameraFrame.Visibility = Visibility.Collapsed;
            AllowDrop = false;
        }

        /// <summary>
        /// A null size or a negative width or height is ignored and leaves both canvases as they
        /// were. Zero is accepted. The scene canvas and the camera canvas always get the same size.
        /// </summary>
        private void SetSize(SizeAttribute size)
        {
            if (size != null && size.Width.Value >= 0 && size.Height.Value >= 0)
            {
                SceneCanvas.Width = size.Width.Value;
                SceneCanvas.Height = size.Height.Value;
                m_cameraCanvas.Width = size.Width.Value;
                m_cameraCanvas.Height = size.Height.Value;
            }
        }
        #endregion
        #endregion

        #region Scenedata Changes
        /// <summary>
        /// The old scene is always torn down, even when the new value is not a Scene, so such a
        /// value leaves the page empty. LoadScene reads DataContext, which already holds e.NewValue
        /// at this point.
        /// </summary>
        private void SceneEditor_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Scene newData = e.NewValue as Scene;

            DestroyScene();

            if (newData != null)
            {
                LoadScene();

            }
        }
        #endregion

        #region SelectionMode and CameraModeButton
        /// <summary>
        /// Selection mode makes the actors on the canvas clickable again and takes the camera frame
        /// out of edit mode.
        /// </summary>
        private void SelectionModeButton_Checked(object sender, RoutedEventArgs e)
        {
            SceneCanvas.IsHitTestVisible = true;
            ProjectCameraFrame.IsInEditMode = false;
        }

        /// <summary>
        /// Camera mode stops hit testing on the scene canvas, clears the frame selection and the
        /// current actor, and puts the camera frame into edit mode.
        /// </summary>
        private void CameraModeButton_Checked(object sender, RoutedEventArgs e)
        {
            SceneCanvas.IsHitTestVisible = false;
            VectorFrame.Selected = null;
            MainPage.Instance.CurrentActor = null;
            ProjectCameraFrame.IsInEditMode = true;
        }
        #endregion

        #region LayersChanged
        /// <summary>
        /// Keeps SceneCanvas.Children the mirror image of m_scene.Layers, where child Count-1-k
        /// edits layer k. Only Add, Remove and Move are handled; any other action changes nothing
        /// here.
        /// </summary>
        public void LayersChanged(object sender, NotifyCollectionChangedEventArgs e)
        {

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Example: with Children [C, B, A] for layers [A, B, C], adding D at layer
                    // index 1 gives index 3 - 1 = 2, so Children becomes [C, B, D, A], which
                    // mirrors [A, D, B, C]. Adding D and E at index 1 puts E at 4 - 2 = 2, which
                    // also keeps the mirror.
                    for (int i = 0; i < e.NewItems.Count; ++i)
                    {
                        Layer currentNewItem = e.NewItems[i] as Layer;
                        if (currentNewItem != null)
                        {
                            // The editor is created for MainPage's SceneEditorView rather than for
                            // this instance.
                            LayerEditor layerEditor = new LayerEditor(MainPage.Instance.SceneEditorView, currentNewItem);
                            MainPage.Instance.CurrentActorChanged += layerEditor.CurrentActorChanged;
                            currentNewItem.Actors.CollectionChanged += layerEditor.ActorsChanged;

                            // Reverse order
                            int index = SceneCanvas.Children.Count - (e.NewStartingIndex + i);
                            // The clamp keeps Insert in range. A NewStartingIndex of -1 gives
                            // Count + 1, which is clamped to Count, so the editor goes last and
                            // acts as layer 0.
                            index = index < 0 ? 0 : (index > SceneCanvas.Children.Count ? SceneCanvas.Children.Count : index);

                            SceneCanvas.Children.Insert(index, layerEditor);
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    for (int i = 0; i < e.OldItems.Count; ++i)
                    {
                        Layer currentOldItem = e.OldItems[i] as Layer;
                        if (currentOldItem != null)
                        {
                            // Finds the editor by its LogicalLayer. The break stops the
                            // enumeration right after Children is changed, so the loop does not go
                            // on over a modified collection.
                            foreach (LayerEditor editor in SceneCanvas.Children)
                            {
                                if (editor.LogicalLayer == currentOldItem)
                                {
                                    currentOldItem.Actors.CollectionChanged -= editor.ActorsChanged;
                                    MainPage.Instance.CurrentActorChanged -= editor.CurrentActorChanged;
                                    SceneCanvas.Children.Remove(editor);

                                    break;
                                }
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    {
                        // Reverse order
                        int count = SceneCanvas.Children.Count;
                        // Both indexes are mirrored as count - index - 1. Example: with Children
                        // [C, B, A], moving layer A from 0 to 2 removes child 2 and inserts it at
                        // 0, giving [A, C, B], which mirrors layers [B, C, A].
                        UIElement movedEditor = SceneCanvas.Children[count - e.OldStartingIndex - 1];
                        SceneCanvas.Children.RemoveAt(count - e.OldStartingIndex - 1);
                        SceneCanvas.Children.Insert(count - e.NewStartingIndex - 1, movedEditor);
                    }
                    break;

            }
        }
        #endregion


        #region DataTransfer

        /// <summary>
        /// Dispatches on the first data format present, in this order: ActorViewModel,
        /// List&lt;object&gt;, List&lt;Resource&gt;, FileDrop, FileNameW. Only the two file
        /// branches call EndDrag.
        /// </summary>
        private void Page_Drop(object sender, DragEventArgs e)
        {
            // Turns the page position into scene coordinates. Scroll offsets are added, X is moved
            // left by half the difference between the click catcher and the canvas, and Y is
            // flipped so it counts up from the canvas bottom. Example: with catcher 1000x800,
            // canvas 800x600, no scroll and a drop at (300, 500), this gives (200, 200).
            Point position = e.GetPosition(this);
            position.X += m_sceneScrollViewer.HorizontalOffset;
            position.X -= 0.5 * (m_clickCatcher.ActualWidth - SceneCanvas.Width);
            position.Y += m_sceneScrollViewer.VerticalOffset;
            position.Y = SceneCanvas.Height + 0.5 * (m_clickCatcher.ActualHeight - SceneCanvas.Height) - position.Y;
            position.X = Math.Round(position.X);
            position.Y = Math.Round(position.Y);

            if (e.Data.GetDataPresent(typeof(ActorViewModel)))
            {
                var vm = e.Data.GetData(typeof(ActorViewModel)) as ActorViewModel;
                if (vm == null)
                    return;

                var actor = vm.Actor;
                if (actor == null)
                    return;

                // An actor with a CloneParentFrame is repositioned as a clone. Any other dragged
                // actor is treated as a prototype and looked up by its own Id.
                if (actor.CloneParentFrame != null)
                {
                    AddActorClone(actor, position);
                }
                else
                {
                    var prototype = ProjectManager.Instance.Game.FindPrototype(actor.Id);
                    AddActorInstance(prototype, position);
                }
            }
            else if (e.Data.GetDataPresent(typeof(System.Collections.Generic.List<object>)))
            {
                var dragList = e.Data.GetData(typeof(System.Collections.Generic.List<object>)) as System.Collections.Generic.List<object>;
                var actorList = dragList.Where(obj => obj is ActorViewModel).Select(obj => obj as ActorViewModel).ToList();

                // Each accepted item lands 50 units further along both axes: three actors dropped
                // at (200, 200) go to (200, 200), (250, 250) and (300, 300). This branch does not
                // check for clones.
                foreach (var vm in actorList)
                {
                    var actor = vm.Actor;
                    if (actor != null)
                    {
                        var prototype = ProjectManager.Instance.Game.FindPrototype(actor.Id);
                        AddActorInstance(prototype, position);

                        position.X += 50;
                        position.Y += 50;
                    }
                }


            }
            else if (e.Data.GetDataPresent(typeof(List<Resource>)))
            {
                var list = e.Data.GetData(typeof(List<Resource>)) as List<Resource>;
                foreach (Resource resource in list)
                {
                    if (resource is ImageResource)
                    {
                        AddActorInstance(resource as ImageResource, position);

                        position.X += 50;
                        position.Y += 50;
                    }
                }
            }
            else if (e.Data.GetDataPresent("FileDrop"))
            {
                var filenames = e.Data.GetData("FileDrop") as string[];
                if (filenames != null)
                {
                    foreach (var filename in filenames)
                    {
                        // Files that are not image types are skipped and do not move the offset
                        // for the next file.
                        if (ProjectManager.FilenameIsImageType(filename))
                        {
                            AddActorInstance(filename, position);

                            position.X += 50;
                            position.Y += 50;
                        }
                    }
                }
                MainPage.Instance.EndDrag();
            }
            else if (e.Data.GetDataPresent("FileNameW"))
            {
                var filenames = e.Data.GetData("FileNameW") as string[];
                if (filenames != null)
                {
                    // Only the first name in a FileNameW drop is used.
                    string file = filenames[0];
                    if (ProjectManager.FilenameIsImageType(file))
                    {
                        AddActorInstance(file, position);
                    }
                }
                MainPage.Instance.EndDrag();
            }
        }

        /// <summary>
        /// Clears the selection before the frame is removed. CurrentActor is cleared only when its
        /// Id matches the removed frame's actor, so it does not keep pointing at an actor that is
        /// gone.
        /// </summary>
        public void  DeleteCurrentActor()
        {
            var vf = VectorFrame.Selected;
            if (vf != null)
            {
                VectorFrame.Selected = null;
                LayerEditor layerEditView = vf.ParentEditor;
                layerEditView.RemoveVectorFrame(vf);

                if (vf.ActorData != null && MainPage.Instance.CurrentActor != null &&
                    vf.ActorData.Id == MainPage.Instance.CurrentActor.Id)
                    MainPage.Instance.CurrentActor = null;
            }
        }

        #endregion


        #region Preview

        /// <summary>
        /// Async void event handler. Handled is set only after the preview task has finished.
        /// </summary>
        private async void NativePreviewButton_Click(object sender, RoutedEventArgs e)
        {
            await LaunchNativePreview();
            e.Handled = true;
        }

        /// <summary>
        /// Does nothing unless a game with at least one scene is loaded. With no current scene, the
        /// first scene is used. The NativePreview view is created on first use and reused after
        /// that, and it is shown before its game is loaded.
        /// </summary>
        private async Task LaunchNativePreview()
        {
            Analytics.Event("nativePreview", new { name = "libangle", value = "true" });

            if (ProjectManager.Instance.Game != null && ProjectManager.Instance.Game.Scenes.Count > 0)
            {
                var scene = MainPage.Instance.CurrentScene;
                
                //no scene? use the first
                if (scene == null)
                {
                    scene = ProjectManager.Instance.Game.Scenes[0];
                }

                DrataZo.GameObjects.GSEngine.GS_StopMusic();
				
                // Close the library and attributes boxes in main page if they are open
                MainPage.Instance.IsBackStageVisible = false;
                MainPage.Instance.HideLibraryAndAttributes();

                if (MainPage.Instance.NativePreviewView == null)
                {
                    MainPage.Instance.NativePreviewView = new NativePreview();
                }

                MainPage.Instance.UpdateMainCanvas(MainPage.Instance.NativePreviewView);

                await MainPage.Instance.NativePreviewView.LoadGame(scene).ConfigureAwait( false );
            }
        }

        private async void WebPreviewButton_Click(object sender, RoutedEventArgs e)
        {
            await LaunchWebPreview();
            e.Handled = true;
        }

        /// <summary>
        /// Unlike the native preview, a null current scene is not replaced by the first scene;
        /// LoadGame gets null. The WebPreviewView is created once and then reused.
        /// </summary>
        private async Task LaunchWebPreview()
        {
            Analytics.Event("html5Preview", null);

            var scene = MainPage.Instance.CurrentScene;

            if (ProjectManager.Instance.Game != null && ProjectManager.Instance.Game.Scenes.Count > 0)
            {
                DrataZo.GameObjects.GSEngine.GS_StopMusic();
                
                // Close the library and attributes boxes in main page if they are open
                MainPage.Instance.IsBackStageVisible = false;
                MainPage.Instance.HideLibraryAndAttributes();

                if (MainPage.Instance.WebPreviewView == null)
                {
                    MainPage.Instance.WebPreviewView = new Preview();
                }

                MainPage.Instance.UpdateMainCanvas(MainPage.Instance.WebPreviewView);

                //we might not have a scene
                if (scene == null)
                {
                    await MainPage.Instance.WebPreviewView.LoadGame(null).ConfigureAwait(false);

                    return;
                }

                await MainPage.Instance.WebPreviewView.LoadGame(scene).ConfigureAwait(false);
            }
        }

        private void PreviewListButton_Click(object sender, RoutedEventArgs e)
        {
            m_previewPopup.IsOpen = true;
        }

        /// <summary>
        /// The clicked ListBoxItem's Tag picks the browser, and Tag must not be null. "current",
        /// "start" and any unknown tag do nothing here. The popup closes on every mouse down,
        /// including clicks that hit no item.
        /// </summary>
        private async void m_previewListPopup_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var item = e.Source as ListBoxItem;
            // get the selected object
            if (ProjectManager.Instance.Game != null && ProjectManager.Instance.Game.Scenes.Count > 0)
            {
                if (item != null)
                {
                    switch (item.Tag.ToString())
                    {
                        case "current":
                        break;
                        case "start":
                        break;
                        case "chrome.exe":
                        {
                            await PreviewInBrowser(BrowserCheck.Instance.ChromePath);
                        }
                        break;
                        case "safari.exe":
                        {
                            await PreviewInBrowser(BrowserCheck.Instance.SafariPath);
                        }
                        break;
                        case "firefox.exe":
                        {
                            await PreviewInBrowser(BrowserCheck.Instance.FirefoxPath);
                        }
                        break;
                        case "iexplore.exe":
                        {
                            await PreviewInBrowser(BrowserCheck.Instance.InternetExplorerPath);
                        }
                        break;
                        case "opera.exe":
                        {
                            await PreviewInBrowser(BrowserCheck.Instance.OperaPath);
                        }
                        break;
                        default:
                        break;
                    }
                }
            }

            e.Handled = true;
            m_previewPopup.IsOpen = false;
        }

        private async Task PreviewInBrowser(string browserPath)
        {
            try
            {
                // Because of ConfigureAwait(false), the code after this await may run off the UI
                // thread, so the scene is read first. Any exception in the block, including one
                // from SavePreview, ends in the same message.
                var scene = MainPage.Instance.CurrentScene;
                var projectPath = await ProjectManager.Instance.SavePreview(XMLStorage.Instance).ConfigureAwait(false);
                // The browser gets the preview's Publish output as its command-line arguments.
                var process1 = new Process();
                process1.StartInfo.FileName = browserPath;
                process1.StartInfo.Arguments = Preview.Publish(projectPath, scene);
                process1.Start();
            }
            catch
            {
                MessageBox.Show(browserPath + " could not be found.");
            }
        }

        /// <summary>
        /// Menu items carry either a PeerData (a network viewer) or a string (an adb device name).
        /// A PeerData item goes on only while no peer is in use. It sets CurrentPeer first, which
        /// makes the availability properties report false.
        /// </summary>
        private async void RemotePreviewButton_Click(object sender, RoutedEventArgs e)
        {
            var item = sender as MenuItem;
            if (item.CommandParameter is PeerData)
            {
                var peerData = (PeerData)item.CommandParameter;
                if (peerData != null && BonjourConnector.Instance.CurrentPeer == null)
                {
                    BonjourConnector.Instance.CurrentPeer = peerData;

                    var scene = MainPage.Instance.CurrentScene;
                    if (ProjectManager.Instance.Game != null && ProjectManager.Instance.Game.Scenes.Count > 0)
                    {
                        DrataZo.GameObjects.GSEngine.GS_StopMusic();

                        // Close the library and attributes boxes in main page if they are open
                        MainPage.Instance.IsBackStageVisible = false;
                        MainPage.Instance.HideLibraryAndAttributes();

                        MainPage.Instance.UpdateMainCanvas(MainPage.Instance.RemotePreviewView);

                        // We need to know if it is iOS so that the viewer knows what size to expect
                        ePlatformTarget platform = ePlatformTarget.Generic;
                        // Example: an Android peer gets the Android platform target. A peer that
                        // is neither iOS nor Android keeps Generic.
                        if (peerData.isIOS())
                        {
                            platform = ePlatformTarget.IOS;
                        }
                        else if (peerData.isAndroid())
                        {
                            platform = ePlatformTarget.Android;
                        }

                        //we don't have a scene, so grab the first one or none from our current game
                        if (scene == null)
                        {
                            await MainPage.Instance.RemotePreviewView.LoadGame(platform, (Scene)null).ConfigureAwait(false);
                        }
                        else
                        {
                            await MainPage.Instance.RemotePreviewView.LoadGame(platform, scene).ConfigureAwait(false);
                        }
                    }
                }
            }
            else if (item.CommandParameter is string)
            {
                // The device path does not touch CurrentPeer, so adb previews are not limited to
                // one at a time by this code.
                string device = (string)item.CommandParameter;
                var scene = MainPage.Instance.CurrentScene;

                if (ProjectManager.Instance.Game != null && ProjectManager.Instance.Game.Scenes.Count > 0)
                {
                    // Close the library and attributes boxes in main page if they are open
                    MainPage.Instance.IsBackStageVisible = false;
                    MainPage.Instance.HideLibraryAndAttributes();

                    MainPage.Instance.UpdateMainCanvas(MainPage.Instance.RemotePreviewView);

                    //we don't have a scene, so grab the first one or none from our current game
                    if (scene == null)
                    {
                        await MainPage.Instance.RemotePreviewView.LoadGame(device, (Scene)null).ConfigureAwait(false);
                    }
                    else
                    {
                        await MainPage.Instance.RemotePreviewView.LoadGame(device, scene).ConfigureAwait(false);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// The context menu is rebuilt on every opening, so it lists the iOS peers known at that
        /// moment. Each item's CommandParameter is the PeerData that RemotePreviewButton_Click
        /// reads.
        /// </summary>
        private void OnIOSMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var button = e.Source as FrameworkElement;

            button.ContextMenu = new ContextMenu();

            foreach (var peerData in BonjourConnector.Instance.IOSPeers)
            {
                var newItem = new MenuItem();
                newItem.Header = peerData.Name;
                newItem.CommandParameter = peerData;
                newItem.Click += RemotePreviewButton_Click;
                button.ContextMenu.Items.Add(newItem);
            }
        }

        /// <summary>
        /// Network Android peers come first, then adb devices. Device items carry the plain device
        /// string, which sends RemotePreviewButton_Click down its string path.
        /// </summary>
        private void OnAndroidMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var button = e.Source as FrameworkElement;

            button.ContextMenu = new ContextMenu();

			foreach (var peerData in BonjourConnector.Instance.AndroidPeers)
			{
				var newItem = new MenuItem();
				newItem.Header = peerData.Name;
				newItem.CommandParameter = peerData;
				newItem.Click += RemotePreviewButton_Click;
				button.ContextMenu.Items.Add(newItem);
			}

            foreach (var device in AdbConnector.Instance.Devices)
            {
                var newItem = new MenuItem();
                newItem.Header = UtilityMethods.ToLocalizedString("Android device") + " : " + device;
                newItem.CommandParameter = device;
                newItem.Click += RemotePreviewButton_Click;
                button.ContextMenu.Items.Add(newItem);
            }
        }

        #endregion



        #region Dependency Properties Default Implementation

        /// <summary>
        /// Reads and writes the same field as m_scene. The private setter does not reload the
        /// canvas.
        /// </summary>
        public DrataZo.GameObjects.Scene SceneData
        {
            get { return m_scene; }
            private set { m_scene = value; }
        }

        public double RawCanvasColorR
        {
            get { return (double)GetValue(RawCanvasColorRProperty); }
            set { SetValue(RawCanvasColorRProperty, value); }
        }
        public double RawCanvasColorG
        {
            get { return (double)GetValue(RawCanvasColorGProperty); }
            set { SetValue(RawCanvasColorGProperty, value); }
        }
        public double RawCanvasColorB
        {
            get { return (double)GetValue(RawCanvasColorBProperty); }
            set { SetValue(RawCanvasColorBProperty, value); }
        }
        public double RawCanvasColorA
        {
            get { return (double)GetValue(RawCanvasColorAProperty); }
            set { SetValue(RawCanvasColorAProperty, value); }
        }
        public double CanvasWidth
        {
            get { return (double)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }
        /// <summary>
        /// Set-only helpers that keep the scene canvas and the camera canvas the same size, as
        /// SetSize does.
        /// </summary>
        public double UpdateCanvasWidth
        {
            set { SceneCanvas.Width = value; m_cameraCanvas.Width = value;}
        }
        public double UpdateCanvasHeight
        {
            set { SceneCanvas.Height = value; m_cameraCanvas.Height = value;}
        }

        public double CanvasHeight
        {
            get { return (double)GetValue(CanvasHeightProperty); }
            set { SetValue(CanvasHeightProperty, value); }
        }

        #endregion

        #region Misc
        /// <summary>
        /// Only the Delete key is handled. All selected frames are removed inside one UndoManager
        /// transaction scope.
        /// </summary>
        private void Page_KeyDown(object sender, KeyEventArgs e)
        {
            if( e.Key == Key.Delete )
            {
                // Copy our list since changing selection modifies it
                // as we walk through it, causing is to skip actors and
                // not delete them.
                var list = new List<VectorFrame>(VectorFrame.SelectionGroup);
				using (var transaction = UndoManager.BeginTransaction())
				{
                    foreach (var frame in list)
                    {
                        frame.ParentEditor.LogicalLayer.RemoveActor(frame.ActorData, true);
                    }
				}
            }
        }

        /// <summary>
        /// The clipboard gets a deep clone taken at copy time rather than a reference to the
        /// selected actor. The cut path does the same.
        /// </summary>
        private void Copy_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (VectorFrame.Selected != null)
            {
                GSClipboard.SetDataObject(Actor.DeepClone(VectorFrame.Selected.ActorData));
            }
        }

        /// <summary>
        /// The clone is placed on the clipboard before DeleteCurrentActor removes the frame, so the
        /// copied data is taken while the actor still exists.
        /// </summary>
        private void Cut_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (VectorFrame.Selected != null)
            {
                GSClipboard.SetDataObject(Actor.DeepClone(VectorFrame.Selected.ActorData));
                DeleteCurrentActor();
            }
        }

        /// <summary>
        /// Pastes only while the mouse is inside the click catcher's bounds. HandleReceive gets the
        /// mouse position relative to this page and converts it itself. If HandleReceive does not
        /// handle the paste, it is passed on to a different IReceiver sender.
        /// </summary>
        public override void HandlePaste(object sender, ExecutedRoutedEventArgs e)
        {
            m_isPaste = true;

            IInputElement focusedElement = Keyboard.FocusedElement;
            IDataObject data = GSClipboard.GetDataObject();
            Point mousePosition = Mouse.GetPosition(m_clickCatcher);

            // Only paste when the mouse is over the scene area
            if (mousePosition.X >= 0 && mousePosition.Y >= 0 &&
                mousePosition.X < m_clickCatcher.ActualWidth && mousePosition.Y < m_clickCatcher.ActualHeight)
            {
                e.Handled = HandleReceive(focusedElement, e.OriginalSource, data, Mouse.GetPosition(this), DragDropKeyStates.None);
                if (!e.Handled && sender != this && sender is IReceiver)
                {
                    (sender as IReceiver).HandlePaste(sender, e);
                }
            }

            m_isPaste = false;
        }

        /// <summary>
        /// Shared by paste and other receives. An Actor is cloned with a new Id at the converted
        /// position. An ImageResource becomes a new actor with its own prototype. Any other data
        /// returns false so the caller can try elsewhere.
        /// </summary>
        public override bool HandleReceive(object sender, object originalSource, IDataObject data, Point receivePosition, DragDropKeyStates keys)
        {
            // Same page-to-scene conversion as Page_Drop: the canvas is centred in the click
            // catcher and Y is flipped to count up from the canvas bottom.
            Point position = new Point(receivePosition.X, receivePosition.Y);
            position.X += m_sceneScrollViewer.HorizontalOffset;
            position.X -= 0.5 * (m_clickCatcher.ActualWidth - SceneCanvas.Width);
            position.Y += m_sceneScrollViewer.VerticalOffset;
            position.Y = SceneCanvas.Height + 0.5 * (m_clickCatcher.ActualHeight - SceneCanvas.Height) - position.Y;
            position.X = Math.Round(position.X);
            position.Y = Math.Round(position.Y);

            var actor = data.GetData(typeof(Actor)) as Actor;
            if (actor != null)
            {
                // The prototype of the copied actor no longer exists
                if (ProjectManager.Instance.Game.FindPrototype(actor.Prototype) == null)
                {
                    GSClipboard.Clear();
                    return true;
                }

                Actor copy;
                using (UndoManager.IgnoreChanges())
                {
                    // Each paste clones the clipboard actor again, so repeated pastes give
                    // separate actors. The clone and its changes stay inside the IgnoreChanges
                    // scope.
                    copy = Actor.DeepClone(actor);
                    if (m_isPaste)
                    {
                        if (copy.Name != null)
                        {
                            copy.Name.Text = UtilityMethods.NextCopyName(copy.Name.Text, UtilityMethods.NextNameMode.Instances);
                        }
                        else
                        {
                            // A copy with no name of its own first gets a copy of its prototype's
                            // name attribute, so it has a name to derive the copy name from.
                            var prototype = copy.PrototypeInterface as Actor;
                            if (prototype != null)
                            {
                                copy.Attributes.AddCopy(prototype.Name);
                                copy.Name.Text = UtilityMethods.NextCopyName(copy.Name.Text, UtilityMethods.NextNameMode.Instances);
                            }
                        }
                    }

                    copy.Id = KeyGenerator.GenerateRandomObjectKey();
                    (copy.Attributes.GetAttribute("position") as PointAttribute).X.Value = position.X;
                    (copy.Attributes.GetAttribute("position") as PointAttribute).Y.Value = position.Y;
                }

                if (m_scene.CurrentlySelectedLayer != null)
                {
                    // With one layer editor it is used directly. Otherwise the editor for the
                    // selected layer is found, and if none matches, only the layer's AddActor
                    // runs.
                    if (SceneCanvas.Children.Count == 1)
                    {
                        (SceneCanvas.Children[0] as LayerEditor).AddActorInstance(copy);
                    }
                    else
                    {
                        foreach (LayerEditor editor in SceneCanvas.Children)
                        {
                            if (editor.LogicalLayer == m_scene.CurrentlySelectedLayer)
                            {
                                editor.AddActorInstance(copy);
                                break;
                            }
                        }
                    }
                    m_scene.CurrentlySelectedLayer.AddActor(copy, 0);
                }
                else
                {
                    (SceneCanvas.Children[0] as LayerEditor).AddActorInstance(copy);
                    // With no selected layer, Children[0] is used. Because of the mirrored order,
                    // Children[0] is the editor for the last layer, which is the layer this line
                    // adds to.
                    m_scene.Layers[m_scene.Layers.Count - 1].AddActor(copy, 0);
                }
                return true;
            }

            var image = data.GetData(typeof(ImageResource)) as ImageResource;
            if (image != null)
            {
                AddActorInstance(image, position);
                return true;
            }

            return false;
        }

        /// <summary>
        /// A click whose original source is the click catcher, the scene canvas or a layer canvas
        /// clears the selected prototype, the current prototype and the current actor. Clicks on
        /// actor frames leave them as they are.
        /// </summary>
        private void Any_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Make sure when clicking on the grey or blank canvas that nothing is selected
            var currentObject = e.OriginalSource as FrameworkElement;
            if (currentObject.Name == "m_clickCatcher" || currentObject.Name == "SceneCanvas" || currentObject.Name == "LayerCanvas")
            {
                MainPage.Instance.SelectedPrototype = null;
                MainPage.Instance.CurrentPrototype = null;
                MainPage.Instance.CurrentActor = null;
            }
        }

        private void SceneCanvas_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
        }
        #endregion
       
        #region selected frame

        public VectorFrame SelectedFrame
        {
            get { return (VectorFrame)GetValue(SelectedFrameProperty); }
            set { SetValue(SelectedFrameProperty, value); }
        }
        /// <summary>
        /// Static callback that always acts on MainPage's SceneEditorView, whichever instance
        /// changed. A null or non-frame value disables the panel and sets its DataContext to that
        /// value.
        /// </summary>
        private static void SelectedFrame_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is VectorFrame)
            {
                MainPage.Instance.SceneEditorView.FrameDataStackPanel.IsEnabled = true;
            }
            else
            {
                MainPage.Instance.SceneEditorView.FrameDataStackPanel.IsEnabled = false;
            }

            MainPage.Instance.SceneEditorView.FrameDataStackPanel.DataContext = e.NewValue;
		}
        #endregion

        /// <summary>
        /// True only while at least one iOS peer is known and no peer is in use.
        /// Viewers_PropertyChanged raises the change notification.
        /// </summary>
        public bool IOSViewersAvailable
        {
            get
            {
                return BonjourConnector.Instance.IOSPeers.Count > 0 && BonjourConnector.Instance.CurrentPeer == null;
            }
        }

        /// <summary>
        /// Adb devices count regardless of CurrentPeer. Network Android peers count only while no
        /// peer is in use.
        /// </summary>
        public bool AndroidViewersAvailable
        {
            get
            {
                return (BonjourConnector.Instance.AndroidPeers.Count > 0 && BonjourConnector.Instance.CurrentPeer == null) || AdbConnector.Instance.DeviceCount > 0;
            }
        }

        #region Notification

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the given name. Viewers_PropertyChanged calls it so bindings
        /// on the availability properties update.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        protected void OnPropertyChanging(string name)
        {
            if (PropertyChanging != null)
            {
                PropertyChanging(this, new PropertyChangingEventArgs(name));
            }
        }
        #endregion

        #region publish
        /// <summary>
        /// The publish task is awaited so that its exceptions come back into this async void
        /// handler. No code runs after the await.
        /// </summary>
        private async void PublishButton_Click( object sender, RoutedEventArgs e )
        {
            await ProjectManager.Instance.PublishProject().ConfigureAwait(false);
        }
        #endregion

        #region Backstage change button

        private void BackstageButton_Click(object sender, RoutedEventArgs e)
        {
            MainPage.Instance.ToggleBackstageVisibility();
        }

        /// <summary>
        /// Passes connector changes on under this page's names. "IOSPeers" becomes "IOSViewers" and
        /// "IOSViewersAvailable", and "AndroidPeers" becomes "AndroidViewersAvailable". Both
        /// connectors feed this method, and other property names are ignored.
        /// </summary>
        private void Viewers_PropertyChanging(object sender, PropertyChangingEventArgs e)
        {
            if (e.PropertyName == "IOSPeers")
            {
                this.OnPropertyChanging("IOSViewers");
                this.OnPropertyChanging("IOSViewersAvailable");
            }
            else if (e.PropertyName == "AndroidPeers")
            {
                this.OnPropertyChanging("AndroidViewersAvailable");
            }
        }

        /// <summary>
        /// Mirrors Viewers_PropertyChanging for the same property names, so each changing
        /// notification raised here is followed by a matching changed notification.
        /// </summary>
        private void Viewers_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IOSPeers")
            {
                this.OnPropertyChanged("IOSViewersAvailable");
                this.OnPropertyChanged("IOSViewers");
            }
            else if (e.PropertyName == "AndroidPeers")
            {
                this.OnPropertyChanged("AndroidViewersAvailable");
            }
        }
        #endregion
    }
}
