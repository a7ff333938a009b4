/*
 * A dialog that asks whether to add a sound or music. Each button sets Sound and DialogResult,
 * then closes the window, so the caller reads Sound after ShowDialog returns. Cancel reports UNSET
 * with a false result, while the two add buttons report true with SOUND or MUSIC. ApplyToAll is
 * flipped by a checkbox handler, and Filename is a plain property the caller can set or read.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Linq;
using System.Windows;

namespace DrataZo.Xaml
{
    /// <summary>
    /// This is the Add Sound/Add Music Dialog.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public partial class AddSoundMusicDialog
    {
        #region Lifecycle

        public AddSoundMusicDialog()
        {
            InitializeComponent();

            // Starting at UNSET means a dialog closed without pressing an add button reports no
            // type.
            Sound = SoundType.UNSET;
            ApplyToAll = false;
        }

        #endregion

        #region Connected Methods

        private void OnCancelClick(
            object sender,
            RoutedEventArgs e)
        {
            Sound = SoundType.UNSET;
            // Setting DialogResult on a modal window ends ShowDialog with this value.
            DialogResult = false;
            Close();
        }

        private void OnClickAddMusic(
            object sender,
            RoutedEventArgs e)
        {
            Sound = SoundType.MUSIC;
            DialogResult = true;
            Close();
        }

        private void OnClickAddSound(
            object sender,
            RoutedEventArgs e)
        {
            Sound = SoundType.SOUND;
            DialogResult = true;
            Close();
        }

        #endregion

        #region Public Properties

        public bool ApplyToAll { get; set; }

        /// <summary>
        /// SoundType to add.
        /// </summary>
        /// <value>The sound.</value>

        public SoundType Sound { get; private set; }

        public string Filename { get; set; }

        #endregion

        #region Private Methods

        private void checkBox1_Checked(object sender, RoutedEventArgs e)
        {
            // The flag is flipped each time the handler runs rather than read from the checkbox,
            // so it relies on the false set in the constructor as its start.
            ApplyToAll = !ApplyToAll;
        }

        #endregion

        #region Public Enumerations

        /// <summary>
        /// Determines the type of sound to add.
        /// </summary>

        public enum SoundType
        {
            /// <summary>
            /// UNSET is 0, the enum's default value.
            /// </summary>
            UNSET = 0,
            SOUND,
            MUSIC
        }
        #endregion
    }
}
