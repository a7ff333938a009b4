using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;

namespace DrataZo.Xaml.Controls
{
    /// <summary>
    /// The frame of one actor instance on a LayerEditor's canvas: it shows the actor's image at its
    /// position, size and rotation, selects the actor on a click and moves it by dragging, resizes
    /// it by dragging a corner node and turns it by dragging the arm's node. Each attribute is the
    /// instance's own where it has one, else its prototype's.
    /// </summary>
    public partial class VectorFrame : UserControl
    {
        #region Fields

        private const string Own = "";
        private const string Prototype = "PrototypeInterface.";
        private const string OwnGraphics = "Aspects.Graphics.";
        private const string PrototypeGraphics = "PrototypeAspectInterface.Aspects.Graphics.";
        private const double ArmLength = 20;

        private static VectorFrame s_selected;
        private static readonly List<VectorFrame> s_selectionGroup = new List<VectorFrame>();

        /// <summary>
        /// The bitmap of a project image, from the image's name; null for a name the project
        /// does not hold.
        /// </summary>
        private static readonly IValueConverter s_imageNameToBitmap = new DelegateConverter(
            name => ProjectManager.Instance.Images.Where(i => i.Name == name as string).Select(i => i.Bitmap).FirstOrDefault(),
            bitmap => null);

        private Point m_dragStart;
        private double m_startX, m_startY;
        private IDisposable m_moveTransaction;

        /// <summary>
        /// The corner or arm node being dragged; null while the frame itself is.
        /// </summary>
        private object m_dragNode;

        #endregion Fields

        #region Constructor

        private VectorFrame()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Properties

        public Actor ActorData { get; private set; }

        public LayerEditor ParentEditor { get; set; }

        /// <summary>
        /// The selected frame; setting it makes it the whole selection group, and null clears it.
        /// </summary>
        public static VectorFrame Selected
        {
            get { return s_selected; }
            set
            {
                foreach (VectorFrame frame in s_selectionGroup)
                {
                    frame.SelectionCanvas.Visibility = Visibility.Collapsed;
                }
                s_selectionGroup.Clear();

                s_selected = value;
                if (value != null)
                {
                    s_selectionGroup.Add(value);
                    value.SelectionCanvas.Visibility = Visibility.Visible;
                }
                MainPage.Instance.SceneEditorView.SelectedFrame = value;
            }
        }

        public static List<VectorFrame> SelectionGroup
        {
            get { return s_selectionGroup; }
        }

        #endregion Properties

        #region Instances

        /// <summary>
        /// A frame for the actor on the editor's layer; the actor keeps it as its
        /// SceneEditorRepresentation.
        /// </summary>
        public static VectorFrame CreateInstance(LayerEditor editor, Actor actor)
        {
            var frame = new VectorFrame() { ParentEditor = editor, ActorData = actor };
            actor.SceneEditorRepresentation = frame;
            frame.DataContext = actor;
            frame.Bind();
            return frame;
        }

        /// <summary>
        /// Takes the frame out of the selection. The frame stays whole: an actor moving between
        /// layers keeps it.
        /// </summary>
        public static void ReleaseInstance(VectorFrame frame)
        {
            if (frame == null)
            {
                return;
            }

            s_selectionGroup.Remove(frame);
            frame.SelectionCanvas.Visibility = Visibility.Collapsed;
            if (s_selected == frame)
            {
                Selected = null;
            }
        }

        #endregion Instances

        #region Lines

        /// <summary>
        /// Puts the selection edges and corner nodes on a frame of that height and width.
        /// </summary>
        public void ResizeLines(double h, double w)
        {
            SetLine(TopLine, 0, 0, w, 0);
            SetLine(BottomLine, 0, h, w, h);
            SetLine(LeftLine, 0, 0, 0, h);
            SetLine(RightLine, w, 0, w, h);
            SetNode(TopLeftNode, 0, 0);
            SetNode(TopRightNode, w, 0);
            SetNode(BottomLeftNode, 0, h);
            SetNode(BottomRightNode, w, h);
        }

        /// <summary>
        /// Keeps the arm and its node at half the frame's width, above the top edge.
        /// </summary>
        public void ConstrainArmNodeMarginRatio(double w)
        {
            SetLine(ArmLine, w / 2, 0, w / 2, -ArmLength);
            SetNode(ArmNode, w / 2, -ArmLength);
        }

        private static void SetLine(Line line, double x1, double y1, double x2, double y2)
        {
            line.X1 = x1;
            line.Y1 = y1;
            line.X2 = x2;
            line.Y2 = y2;
        }

        private static void SetNode(FrameworkElement node, double x, double y)
        {
            Canvas.SetLeft(node, x - node.Width / 2);
            Canvas.SetTop(node, y - node.Height / 2);
        }

        #endregion Lines

        #region Bindings

        /// <summary>
        /// Binds the frame to its actor. The layer canvas runs upward, so the position converter's
        /// "top" is the distance of the frame's lower edge from the bottom of the scene.
        /// </summary>
        private void Bind()
        {
            SetBinding(WidthProperty, OwnOrPrototype("Attributes[size].Width.Value"));
            SetBinding(HeightProperty, OwnOrPrototype("Attributes[size].Height.Value"));
            BindingOperations.SetBinding(FrameRotation, RotateTransform.AngleProperty, OwnOrPrototype("Attributes[rotation].Value"));

            foreach (string side in new[] { "left", "top" })
            {
                SetBinding(side == "left" ? Canvas.LeftProperty : Canvas.TopProperty, Multi(new AttributesToCanvasPositionConverter(), side,
                    Own + "Attributes[size].Height.Value", Prototype + "Attributes[size].Height.Value",
                    Own + "Attributes[size].Width.Value", Prototype + "Attributes[size].Width.Value",
                    Own + "Attributes[position].X.Value", Prototype + "Attributes[position].X.Value",
                    Own + "Attributes[position].Y.Value", Prototype + "Attributes[position].Y.Value",
                    new Binding()));
            }

            // The image: the instance's own, else its prototype's.
            var images = new object[] { ImageName(Own), ImageName(Prototype), NoImage(), NoImage() };
            BindingOperations.SetBinding(ActorImageBrush, ImageBrush.ImageSourceProperty, Multi(new ImageSourcePriorityBindConverter(), null, images));

            // "Wrap" 0 stretches the image over the frame, 1 centres it at its own size, 2 tiles it.
            var wraps = GraphicsPaths("horizontalWrap", "verticalWrap");
            BindingOperations.SetBinding(ActorImageBrush, TileBrush.TileModeProperty, Multi(new StringToTileModeConverter(), null, wraps));
            BindingOperations.SetBinding(ActorImageBrush, TileBrush.ViewportProperty, Multi(new StringImageToViewportConverter(), null,
                wraps.Concat(images).Concat(new object[] { FrameSize("ActualWidth"), FrameSize("ActualHeight") })
                .Concat(GraphicsPaths("horizontalAnchor", "verticalAnchor")).ToArray()));

            ImageRectangle.SetBinding(Rectangle.WidthProperty, Multi(new ControlOrImageToSizeConverter(), "width",
                wraps.Concat(images).Concat(new object[] { FrameSize("ActualWidth") }).ToArray()));
            ImageRectangle.SetBinding(Rectangle.HeightProperty, Multi(new ControlOrImageToSizeConverter(), "height",
                wraps.Concat(images).Concat(new object[] { FrameSize("ActualHeight") }).ToArray()));

            foreach (string axis in new[] { "horizontal", "vertical" })
            {
                ImageRectangle.SetBinding(axis == "horizontal" ? HorizontalAlignmentProperty : VerticalAlignmentProperty, Multi(new StringToAlignmentConverter(), axis,
                    GraphicsPaths(axis + "Wrap", axis + "Anchor").Concat(new object[] {
                        new Binding(),
                        FrameSize("ActualHeight"), FrameSize("Height"),
                        FrameSize("ActualWidth"), FrameSize("Width") })
                    .Concat(images).ToArray()));
            }
        }

        private static PriorityBinding OwnOrPrototype(string path)
        {
            var binding = new PriorityBinding();
            binding.Bindings.Add(new Binding(Own + path));
            binding.Bindings.Add(new Binding(Prototype + path));
            return binding;
        }

        /// <summary>
        /// The instance's own graphics attributes a and b, then its prototype's.
        /// </summary>
        private static object[] GraphicsPaths(string a, string b)
        {
            return new object[] {
                OwnGraphics + "Attributes[" + a + "].Text", OwnGraphics + "Attributes[" + b + "].Text",
                PrototypeGraphics + "Attributes[" + a + "].Text", PrototypeGraphics + "Attributes[" + b + "].Text" };
        }

        private static Binding ImageName(string holder)
        {
            return new Binding(holder + "Attributes[image].Text") { Converter = s_imageNameToBitmap };
        }

        private static Binding NoImage()
        {
            return new Binding() { Source = null };
        }

        private Binding FrameSize(string property)
        {
            return new Binding(property) { Source = this };
        }

        /// <summary>
        /// A multi-binding of the converter over the items: a path on the actor, or a binding.
        /// </summary>
        private static MultiBinding Multi(IMultiValueConverter converter, string parameter, params object[] items)
        {
            var multiBinding = new MultiBinding() { Converter = converter, ConverterParameter = parameter };
            foreach (object item in items)
            {
                multiBinding.Bindings.Add(item as BindingBase ?? new Binding((string)item));
            }
            return multiBinding;
        }

        #endregion Bindings

        #region Mouse

        /// <summary>
        /// A click selects the actor and takes the keyboard, so the scene editor's Delete, Copy and
        /// Cut reach it; a drag from here moves it.
        /// </summary>
        private void Frame_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Selected = this;
            MainPage.Instance.CurrentActor = ActorData;
            Focus();

            if (ActorData.Position != null)
            {
                m_dragStart = e.GetPosition(ParentEditor.LayerEditorCanvas);
                m_startX = ActorData.Position.X.Value;
                m_startY = ActorData.Position.Y.Value;
                CaptureMouse();
            }
            e.Handled = true;
        }

        /// <summary>
        /// A press on a corner node starts a resize and one on the arm's node a turn, not a move;
        /// each needs the actor's own attribute, as a move needs its own position.
        /// </summary>
        private void Node_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (ActorData.Attributes[sender == ArmNode ? "rotation" : "size"] != null)
            {
                m_dragNode = sender;
                m_dragStart = e.GetPosition(ParentEditor.LayerEditorCanvas);
                CaptureMouse();
            }
            e.Handled = true;
        }

        /// <summary>
        /// The canvas runs upward like the scene, so the pointer's offset is the position's. A
        /// corner keeps the centre and puts the corner under the pointer; the arm points from the
        /// centre to the pointer, at 0 straight up and turning anticlockwise as the frame's
        /// rotation does. The whole drag is one undo step.
        /// </summary>
        private void Frame_MouseMove(object sender, MouseEventArgs e)
        {
            if (!IsMouseCaptured)
            {
                return;
            }

            Point point = e.GetPosition(ParentEditor.LayerEditorCanvas);
            if (m_moveTransaction == null)
            {
                if (point == m_dragStart)
                {
                    return;
                }
                m_moveTransaction = UndoManager.BeginTransaction();
            }
            if (m_dragNode == ArmNode)
            {
                Point centre = TranslatePoint(new Point(ActualWidth / 2, ActualHeight / 2), ParentEditor.LayerEditorCanvas);
                ((RealAttribute)ActorData.Attributes["rotation"]).Value = Math.Round(Math.Atan2(centre.X - point.X, point.Y - centre.Y) * 180 / Math.PI);
            }
            else if (m_dragNode != null)
            {
                // The pointer in the frame's own, unturned coordinates.
                Point local = e.GetPosition(this);
                var size = (SizeAttribute)ActorData.Attributes["size"];
                size.Width.Value = Math.Round(Math.Abs(local.X - ActualWidth / 2) * 2);
                size.Height.Value = Math.Round(Math.Abs(local.Y - ActualHeight / 2) * 2);
            }
            else
            {
                ActorData.Position.X.Value = Math.Round(m_startX + point.X - m_dragStart.X);
                ActorData.Position.Y.Value = Math.Round(m_startY + point.Y - m_dragStart.Y);
            }
        }

        private void Frame_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ReleaseMouseCapture();
        }

        private void Frame_LostMouseCapture(object sender, MouseEventArgs e)
        {
            m_dragNode = null;
            if (m_moveTransaction != null)
            {
                m_moveTransaction.Dispose();
                m_moveTransaction = null;
            }
        }

        #endregion Mouse
    }
}
