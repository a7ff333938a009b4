/*
 * A WPF user control for showing one parameter path. Its constructor stores the given path context
 * in a dependency property so XAML can bind to it. ActualActualWidth reads the current
 * DataContext, builds a display string according to which of four path kinds it is, and measures
 * that string's pixel width. A path whose Target is null measures as "Invalid Path", and a
 * DataContext that is none of the four kinds leaves the text empty, giving a width of 0.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using DrataZo.GameObjects;
using DrataZo.Utility;

namespace DrataZo.Xaml.ExpressionEditor
{
    /// <summary>
    /// Interaction logic for ParameterControl.xaml
    /// </summary>
    public partial class ParameterControl : UserControl
    {
        public ParameterControl(IPathContext context)
        {
            InitializeComponent();
            // Stored as the dependency property's local value, so bindings against PathContext in
            // the control's XAML pick it up.
            PathContext = context;
        }

        #region DependencyProperties

        /// <summary>
        /// Default is null and the metadata has no change callback, so setting it runs no code in
        /// this class.
        /// </summary>
        public static readonly DependencyProperty PathContextProperty =
        DependencyProperty.Register("PathContext", typeof(IPathContext), typeof(ParameterControl), new UIPropertyMetadata(null));
        public IPathContext PathContext
        {
            get { return (IPathContext)GetValue(PathContextProperty); }
            set { SetValue(PathContextProperty, value); }
        }

        #endregion

        /// <summary>
        /// A value of the actual width of the text. The only reason for this is to compute the 
        /// right alignment for the part names. 
        /// Found on http://stackoverflow.com/questions/1348799/measure-the-cwidth-of-a-string-in-wpf-c-net
        /// </summary>
        public double ActualActualWidth
        {
            // The text is rebuilt and measured on every read; nothing is cached and no change is
            // raised when the DataContext changes.
            get
            {
                var text = string.Empty;
                var longFormPath = this.DataContext as PathTree.LongFormPath;
                if (longFormPath != null)
                {
                    var path = longFormPath;
                    if (path.Target != null)
                    {
                        // Builds "scene.<layer name>.<actor name>.<parent list><target name or
                        // id>", using the prototype's name when the actor has none; with layer
                        // "bg", actor "hero", an empty parent list and target "x" this gives
                        // "scene.bg.hero.x".
                        text = "scene." +
                                path.Layer.Attributes["name"].Text + "." +
                                (path.Actor.Name == null ? (path.Actor.PrototypeInterface as Actor).Name.Text : path.Actor.Name.Text) + "." +
                                path.ParentListString +
                                (path.Target.Name == null ? path.Target.Id : path.Target.Name);
                    }
                    else
                    {
                        text = "Invalid Path";
                    }
                }


                var layerAttributePath = this.DataContext as PathTree.LayerAttributePath;
                if (layerAttributePath != null)
                {
                    var path = layerAttributePath;
                    if (path.Target != null)
                    {
                        // Same "scene." prefix but with no actor or parent list, e.g.
                        // "scene.bg.x".
                        text = "scene." +
                        path.Layer.Attributes["name"].Text + "." +
                        (path.Target.Name == null ? path.Target.Id : path.Target.Name);

                    }
                    else
                    {
                        text = "Invalid Path";
                    }
                }

                var shortFormPath = this.DataContext as PathTree.ShortFormPath;
                if (shortFormPath != null)
                {
                    var path = shortFormPath;
                    if (path.Target != null)
                    {
                        // Short-form text comes straight from the target node's own GUI path.
                        text = path.Target.GetGUIPathFromNode();
                    }
                    else
                    {
                        text = "Invalid Path";
                    }
                }

                var tableFormPath = this.DataContext as PathTree.TableFormPath;
                if (tableFormPath != null)
                {
                    var path = tableFormPath;
                    if (path.Target != null)
                    {
                        // Only Target is null-checked here, but the text shown is the Path string.
                        text = path.Path;
                    }
                    else
                    {
                        text = "Invalid Path";
                    }
                }

                // Width depends on text, culture, typeface and the 12.0 size; the brush only
                // affects colour, not measurement.
                var formattedText = new FormattedText(text, System.Globalization.CultureInfo.CurrentCulture,FlowDirection.LeftToRight, new Typeface(m_family, FontStyles.Normal, FontWeights.Normal, FontStretches.Normal), 12.0, this.Resources["ForegroundBrush"] as System.Windows.Media.SolidColorBrush);

                return formattedText.Width;
            }
        }

        
        #region Internal Fields

        /// <summary>
        /// Created once per control and used only for this measurement.
        /// </summary>
        FontFamily m_family = new FontFamily("Segoe UI");

        #endregion
    }
}
