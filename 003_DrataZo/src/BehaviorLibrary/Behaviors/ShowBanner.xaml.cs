/*
 * Lets a behavior's banner setting be edited as two separate choices, a size (BannerType) and a
 * placement (BannerPosition), while the behavior stores them as one combined GSBannerFormat in its
 * "position" IndexAttribute. OnLoaded reads the stored value, and FormatToValues splits it into
 * the two fields. The property setters go the other way through ValuesToFormat, which rebuilds the
 * combined value and writes it back. Both directions end in UpdateLeftRightEnabled, so bound
 * controls can disable Left and Right for sizes that lack them.
 */
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects;
using DrataZo.Utility.Converters;
using System.ComponentModel;
using DrataZo.GameObjects.Attributes;
using DrataZo.Xaml.ViewModel;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// Interaction logic for ShowBanner.xaml
    /// </summary>
    public partial class ShowBanner : UserControl, INotifyPropertyChanged
    {
        protected void OnPropertyChanged( string name )
        {
            // Copying the delegate to a local first means that a handler removed between the null
            // check and the call cannot leave a null to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if( handler != null ) {
                handler( this, new PropertyChangedEventArgs( name ) );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Size and placement as edited in the view, with m_bannerFormat as their combined stored
        /// form; FormatToValues and ValuesToFormat keep the two sides in step.
        /// </summary>
        private GSBannerType m_bannerType;
        private GSBannerPosition m_bannerPosition;
        private GSBannerFormat m_bannerFormat;
        private bool m_enableLeftRight;

        public ShowBanner()
        {
            InitializeComponent();
        }

        public int BannerType {
            get {
                return (int)m_bannerType;
            }
            set {
                m_bannerType = (GSBannerType)value;
                // Placement is reset to Top because every size has a Top format, while Left and
                // Right exist only for 120x600, 468x60 and 728x90. BannerPosition is announced as
                // well, since it changes here.
                m_bannerPosition = GSBannerPosition.GSBannerTop;
                ValuesToFormat();

                OnPropertyChanged( "BannerType" );
                OnPropertyChanged( "BannerPosition" );
            }
        }

        public int BannerPosition {
            get {
                return (int)m_bannerPosition;
            }
            set {
                m_bannerPosition = (GSBannerPosition)value;
                ValuesToFormat();

                OnPropertyChanged( "BannerPosition" );
            }
        }

        public bool EnableLeftRight {
            get {
                return m_enableLeftRight;
            }
        }


        private void OnLoaded( object sender, RoutedEventArgs e )
        {
            // Does nothing unless the data context is a BehaviorViewModel whose behavior has a
            // "position" attribute, so otherwise the fields keep their defaults.
            var bViewModel = DataContext as BehaviorViewModel;
            if( bViewModel != null && bViewModel.Behavior != null && bViewModel.Behavior.Attributes[ "position" ] != null ) {
                // The attribute's stored int is read as the combined format and then split into
                // size and placement.
                m_bannerFormat = (GSBannerFormat)((IndexAttribute)bViewModel.Behavior.Attributes[ "position" ]).Value;
                FormatToValues();
            }
        }

        /// <summary>
        /// Maps each combined format to its size and placement; a value matching no case leaves
        /// both fields unchanged, but the notifications are still raised.
        /// </summary>
        private void FormatToValues()
        {
            switch( m_bannerFormat ) {
                case GSBannerFormat.GSBanner320x50Top:
                    m_bannerType = GSBannerType.GSBanner320x50;
                    m_bannerPosition = GSBannerPosition.GSBannerTop;
                    break;
                case GSBannerFormat.GSBanner320x50Bottom:
                    m_bannerType = GSBannerType.GSBanner320x50;
                    m_bannerPosition = GSBannerPosition.GSBannerBottom;
                    break;
                case GSBannerFormat.GSBanner300x250Top:
                    m_bannerType = GSBannerType.GSBanner300x250;
                    m_bannerPosition = GSBannerPosition.GSBannerTop;
                    break;
                case GSBannerFormat.GSBanner300x250Bottom:
                    m_bannerType = GSBannerType.GSBanner300x250;
                    m_bannerPosition = GSBannerPosition.GSBannerBottom;
                    break;
                case GSBannerFormat.GSBanner120x600Top:
                    m_bannerType = GSBannerType.GSBanner120x600;
                    m_bannerPosition = GSBannerPosition.GSBannerTop;
                    break;
                case GSBannerFormat.GSBanner120x600Bottom:
                    m_bannerType = GSBannerType.GSBanner120x600;
                    m_bannerPosition = GSBannerPosition.GSBannerBottom;
                    break;
                case GSBannerFormat.GSBanner120x600Left:
                    m_bannerType = GSBannerType.GSBanner120x600;
                    m_bannerPosition = GSBannerPosition.GSBannerLeft;
                    break;
                case GSBannerFormat.GSBanner120x600Right:
                    m_bannerType = GSBannerType.GSBanner120x600;
                    m_bannerPosition = GSBannerPosition.GSBannerRight;
                    break;
                case GSBannerFormat.GSBanner468x60Top:
                    m_bannerType = GSBannerType.GSBanner468x60;
                    m_bannerPosition = GSBannerPosition.GSBannerTop;
                    break;
                case GSBannerFormat.GSBanner468x60Bottom:
                    m_bannerType = GSBannerType.GSBanner468x60;
                    m_bannerPosition = GSBannerPosition.GSBannerBottom;
                    break;
                case GSBannerFormat.GSBanner468x60Left:
                    m_bannerType = GSBannerType.GSBanner468x60;
                    m_bannerPosition = GSBannerPosition.GSBannerLeft;
                    break;
                case GSBannerFormat.GSBanner468x60Right:
                    m_bannerType = GSBannerType.GSBanner468x60;
                    m_bannerPosition = GSBannerPosition.GSBannerRight;
                    break;
                case GSBannerFormat.GSBanner728x90Top:
                    m_bannerType = GSBannerType.GSBanner728x90;
                    m_bannerPosition = GSBannerPosition.GSBannerTop;
                    break;
                case GSBannerFormat.GSBanner728x90Bottom:
                    m_bannerType = GSBannerType.GSBanner728x90;
                    m_bannerPosition = GSBannerPosition.GSBannerBottom;
                    break;
                case GSBannerFormat.GSBanner728x90Left:
                    m_bannerType = GSBannerType.GSBanner728x90;
                    m_bannerPosition = GSBannerPosition.GSBannerLeft;
                    break;
                case GSBannerFormat.GSBanner728x90Right:
                    m_bannerType = GSBannerType.GSBanner728x90;
                    m_bannerPosition = GSBannerPosition.GSBannerRight;
                    break;
            }

            OnPropertyChanged( "BannerType" );
            OnPropertyChanged( "BannerPosition" );
            UpdateLeftRightEnabled();
        }

        /// <summary>
        /// Rebuilds the combined format from size and placement and stores it in the "position"
        /// attribute; without a suitable view model nothing is stored and only the left/right flag
        /// is refreshed.
        /// </summary>
        private void ValuesToFormat()
        {
            var bViewModel = DataContext as BehaviorViewModel;
            if( bViewModel != null && bViewModel.Behavior != null && bViewModel.Behavior.Attributes[ "position" ] != null ) {
                switch( m_bannerType ) {
                    case GSBannerType.GSBanner320x50:
                        // The placement value is used directly as the format, so this relies on
                        // the 320x50 formats having the same numbers as the placements.
                        m_bannerFormat = (GSBannerFormat)m_bannerPosition;
                        break;
                    case GSBannerType.GSBanner300x250:
                        // Offsetting from the size's Top member relies on each size's formats
                        // following placement order. For example, 300x250 with Bottom gives the
                        // member (int)GSBannerBottom places after GSBanner300x250Top, which must
                        // be GSBanner300x250Bottom.
                        m_bannerFormat = GSBannerFormat.GSBanner300x250Top + (int)m_bannerPosition;
                        break;
                    case GSBannerType.GSBanner120x600:
                        m_bannerFormat = GSBannerFormat.GSBanner120x600Top + (int)m_bannerPosition;
                        break;
                    case GSBannerType.GSBanner468x60:
                        m_bannerFormat = GSBannerFormat.GSBanner468x60Top + (int)m_bannerPosition;
                        break;
                    case GSBannerType.GSBanner728x90:
                        m_bannerFormat = GSBannerFormat.GSBanner728x90Top + (int)m_bannerPosition;
                        break;
                }
                ((IndexAttribute)bViewModel.Behavior.Attributes[ "position" ]).Value = (int)m_bannerFormat;
            }
            UpdateLeftRightEnabled();
        }

        /// <summary>
        /// Left and Right are turned off only for 320x50 and 300x250, the sizes that have just Top
        /// and Bottom formats; the flag is announced again even when it is unchanged.
        /// </summary>
        private void UpdateLeftRightEnabled()
        {
            m_enableLeftRight = true;
            if( m_bannerType == GSBannerType.GSBanner320x50 || m_bannerType == GSBannerType.GSBanner300x250 ) {
                m_enableLeftRight = false;
            }
            OnPropertyChanged( "EnableLeftRight" );
        }

    }
}
