/*
 * Models the XML data for a list of apps, their releases, icons, permissions, status history and
 * bundle settings, all mapped by XmlSerializer attributes. AppList reads its content through
 * IXmlSerializable. It finds the element whose key attribute is "list" and copies it out as a
 * string. It then parses each child into an AppInfo on a background worker and adds each one to
 * Apps on the UI thread. AppIcons chooses the largest icon URL it has, downloads and decodes it on
 * its own worker, and then calls ProjectImageLoaded on the owning AppInfo. Until that load
 * completes, Image returns null.
 */
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Net;

namespace DrataZo.Xaml.Dashboard
{
    /// <summary>
    /// Holds the four icon URLs of a release, plus the image fetched from one of them.
    /// GetProjectImage starts the fetch, bw_LoadImage runs it off the UI thread, and
    /// bw_LoadImageDone publishes the result through m_imageLoaded.
    /// </summary>
    [System.Serializable()]
    public class AppIcons
    {
        /// <summary>
        /// The URL chosen by GetProjectImage. It is set before RunWorkerAsync and only read
        /// afterwards, by bw_LoadImage on the worker thread.
        /// </summary>
        private string m_imagePath;

        [XmlAttribute(AttributeName="id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("icon114")]
        public FileUrl IconUrl114
        {
            get { return m_icon114; }
            set { m_icon114 = value; }
        }

        /// <summary>
        /// Written on the worker thread by bw_LoadImage, or by the Image setter. Readers see it
        /// only through Image, once m_imageLoaded is true.
        /// </summary>
        private BitmapImage m_image;

        [XmlElement("icon128")]
        public FileUrl IconUrl128
        {
            get { return m_icon128; }
            set { m_icon128 = value; }
        }

        [XmlElement("icon512")]
        public FileUrl IconUrl512
        {
            get { return m_icon512; }
            set { m_icon512 = value; }
        }

        [XmlElement("icon57")]
        public FileUrl IconUrl57
        {
            get { return m_icon57; }
            set { m_icon57 = value; }
        }


        /// <summary>
        /// Gates the Image getter. GetProjectImage resets it to false, and it becomes true only
        /// when a non-null image is stored by the setter or by bw_LoadImageDone.
        /// </summary>
        bool m_imageLoaded;
        [XmlIgnore]
        public BitmapImage Image
        {
            // Returns null while a fetch is pending or after a failed fetch, even if m_image
            // already holds a partly built value.
            get { return  m_imageLoaded ? m_image : null; }
            set {
                m_image = value;
                if (m_image != null)
                {
                    // Freezing makes the bitmap read-only, so it can be used on threads other than
                    // the one that created it. A null value is stored but leaves m_imageLoaded as
                    // it was.
                    if (m_image.CanFreeze)
                    {
                        m_image.Freeze();
                    }

                    m_imageLoaded = true;
                }
            }
            
        }

        /// <summary>
        /// The AppInfo told when the fetch ends. It is replaced on each GetProjectImage call.
        /// </summary>
        AppInfo m_parent;

        /// <summary>
        /// Picks the first non-empty URL in the order 512, 128, 114, 57, largest first. For
        /// example, an empty icon512 URL and a set icon128 URL load the 128 icon. Returns false
        /// when every URL is empty or the worker could not start. True only means the fetch has
        /// begun; the result arrives later through ProjectImageLoaded.
        /// </summary>
        public bool GetProjectImage( AppInfo parent )
        {
            m_parent = parent;
            // Clearing both fields first makes Image return null until this new fetch finishes.
            m_image = null;

            m_imageLoaded = false;
            if (string.IsNullOrEmpty(m_icon512.Url) == false)
            {
                m_imagePath = m_icon512.Url;
            }
            else
            if (string.IsNullOrEmpty(m_icon128.Url) == false)
            {
                m_imagePath = m_icon128.Url;
            }
            else
            if (string.IsNullOrEmpty(m_icon114.Url) == false)
            {
                m_imagePath = m_icon114.Url;
            }
            else
            if (string.IsNullOrEmpty(m_icon57.Url) == false)
            {
                m_imagePath = m_icon57.Url;
            }
            else
            {
                return false; // no image to load
            }

            try
            {
                // One worker per call. bw_LoadImageDone disposes it when the fetch ends.
                BackgroundWorker bw = new BackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_LoadImage);
                bw.RunWorkerCompleted += bw_LoadImageDone;
                bw.RunWorkerAsync();

            }
            catch
            {
                m_image = null;
                return false;
            }


            return true;
        }

        /// <summary>
        /// Runs on a thread-pool thread. It downloads the whole response into memory, then decodes
        /// it. Any failure leaves m_image null, so the completion handler does not mark the image
        /// as loaded.
        /// </summary>
        void bw_LoadImage(object sender, DoWorkEventArgs e)
        {
            if (string.IsNullOrEmpty(m_imagePath))
            {
                return;
            }

             try
            {
                WebRequest w = WebRequest.Create(m_imagePath);
                WebResponse r = w.GetResponse();
                Stream responseBody = r.GetResponseStream();

                // Copies the body in 2048-byte chunks until Read returns 0. A 5000-byte icon takes
                // reads of 2048, 2048 and 904 bytes, then a final read of 0.
                int bufferSize = 2048;
                byte[] buffer = new byte[bufferSize];
                int bytesRead = responseBody.Read( buffer, 0, bufferSize );

                MemoryStream memStream = new MemoryStream();


                while (bytesRead > 0)
                {
                    memStream.Write(buffer, 0, bytesRead);
                    bytesRead = responseBody.Read(buffer, 0, bufferSize);
                }

                responseBody.Close();


                // Rewinds to the start, because the writes left the position at the end and
                // BitmapImage reads from the current position.
                memStream.Seek(0, SeekOrigin.Begin);
                m_image = new BitmapImage();
                m_image.BeginInit();
                // OnLoad decodes all pixels during EndInit, so the bitmap no longer needs
                // memStream afterwards.
                m_image.CacheOption = BitmapCacheOption.OnLoad;
                m_image.StreamSource = memStream;
                m_image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
                m_image.EndInit();

                // The bitmap is built on the worker thread. Freezing it lets the UI thread use it
                // after bw_LoadImageDone.
                m_image.Freeze();

                if (m_image.CanFreeze)
                {
                    m_image.Freeze();
                }
            }
            catch
            {
                m_image = null;
            }
        }

        /// <summary>
        /// Marks the image loaded only if a bitmap exists. The parent is notified even when the
        /// fetch failed, so ProjectImageLoaded must be ready for Image to be null.
        /// </summary>
        void bw_LoadImageDone(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled || e.Error != null)
            {
                m_image = null;
            }

            if (m_image != null)
            {
                m_imageLoaded = true;
            }

            if (m_parent != null)
            {
                m_parent.ProjectImageLoaded();
            }

            // this happens in main thread
            BackgroundWorker bw = sender as BackgroundWorker;
            bw.Dispose();
        }

        private string m_id = "";
        /// <summary>
        /// Starting with empty FileUrl objects means a missing icon element gives an empty Url,
        /// which the priority checks in GetProjectImage simply pass over.
        /// </summary>
        private FileUrl m_icon114 = new FileUrl();
        private FileUrl m_icon128 = new FileUrl();
        private FileUrl m_icon512 = new FileUrl();
        private FileUrl m_icon57 = new FileUrl();
    }

    /// <summary>
    /// Deserializes asynchronously. ReadXml returns as soon as the list XML has been copied, and
    /// Apps fills up later as the worker reports each parsed app.
    /// </summary>
    [System.Serializable()]
    public class AppList : IXmlSerializable
    {
        private delegate void AsyncLoader( XmlReader reader );

        /// <summary>
        /// After ReadXml this is "list" when a matching element was found. Otherwise it holds the
        /// key of the last element examined, or null.
        /// </summary>
        [XmlAttribute(AttributeName="key")]
        public string Key;

        /// <summary>
        /// Observable, so bound views see each app as it is added on the UI thread.
        /// </summary>
        [XmlElement("App")]
        public ObservableCollection<AppInfo> Apps = new ObservableCollection<AppInfo>();

        /// <summary>
        /// Sets up a worker that reports progress and supports cancellation. It then locates the
        /// key="list" element and hands a string copy of it to the worker. If no such element is
        /// found, the worker is never started and Apps stays empty.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.ProgressChanged += bw_ProgressChanged;
            bw.Disposed += bw_Disposed;
            bw.RunWorkerCompleted += bw_RunWorkerCompleted;
            bw.DoWork += bw_DoWork;
            bw.WorkerReportsProgress = true;
            bw.WorkerSupportsCancellation = true;

            // Read in our magic marker
            reader.MoveToContent();
                       
            Key = reader.GetAttribute("key");
            // Loops until an element with key="list" is current. Each Skip moves past the current
            // element. When no such element follows, the loop stops at the parent's end tag and
            // nothing is read.
            while (Key != "list" && reader.NodeType == XmlNodeType.Element)
            {
                reader.Skip();
                reader.MoveToContent();
                Key = reader.GetAttribute("key");
            }

            if (Key != "list")
            {
                return;
            }

            // Makes sure the reader sits on the element node itself, which ReadSubtree requires.
            reader.MoveToElement();

            try
            {
                // ReadSubtree limits the copy to the "list" element. Closing the subtree leaves
                // the outer reader on that element's end tag; reading past it keeps the caller's
                // reader in step for the following siblings.
                XmlReader subtree = reader.ReadSubtree();
                // The first Read puts the subtree on the list element. ReadOuterXml then captures
                // that element with all of its children.
                if (subtree.Read())
                {
                    string outerXml = subtree.ReadOuterXml();
                    subtree.Close();
                    reader.Read();

                    bw.RunWorkerAsync(outerXml);  // pass in our XML, because sending in the whole reader leads to problems..
                }
            }
            catch (System.Exception)
            {
                // If copying fails, skips the current node so the caller's reader can go on. The
                // worker is not started in that case.
                reader.Skip();
            }
        }

        public void WriteXml(XmlWriter writer)
        {
        }

        /// <summary>
        /// Returns null, so no schema is supplied for this type.
        /// </summary>
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Adds the given app on the calling thread, with no check for duplicates. A null argument
        /// is ignored.
        /// </summary>
        public void TemplateLoaded( AppInfo template )
        {
            if (template != null)
            {
                Apps.Add(template);
            }
        }
  

        /// <summary>
        /// Runs on the worker thread. It re-parses the copied list XML, deserializes each child
        /// element as an AppInfo, and reports each one. appCount is a running count passed as the
        /// progress value, not a percentage: the third app parsed is reported with 3.
        /// </summary>
        private void LoadAppInfo( string xmlData, BackgroundWorker worker , DoWorkEventArgs e )
        {
            int appCount = 0;
            // The string is encoded to UTF-8 bytes so that XmlTextReader can read it from a
            // stream.
            byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(xmlData);
            MemoryStream stream = new MemoryStream(byteArray);

            XmlTextReader reader = new XmlTextReader( stream );
            // Read and MoveToContent land on the root list element. ReadStartElement consumes its
            // start tag so the loop begins at the first child.
            reader.Read();
            reader.MoveToContent();
            reader.ReadStartElement();

            // IsStartElement skips whitespace and stops at the first node that is not an element,
            // normally the root's end tag.
            while ( reader.IsStartElement() )
            {
                try
                {
                    // ReadOuterXml moves the reader past the whole child element, which is what
                    // advances the loop.
                    string nodeText = reader.ReadOuterXml();
                    XmlSerializer ser = new XmlSerializer(typeof(AppInfo));
                    // Each child is deserialized as a separate document of its own, with an XML
                    // declaration prepended.
                    StringReader writerReader = new StringReader("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n" + nodeText );
                    AppInfo template = ser.Deserialize(writerReader) as AppInfo;

                    ++appCount;
                    // The template travels as UserState. bw_ProgressChanged receives it, and
                    // appCount counts only the elements that were deserialized.
                    worker.ReportProgress(appCount, template);
                }
                catch (XmlException )
                {
                    // Only XmlException is caught here. Any other exception ends the loop and
                    // reaches bw_RunWorkerCompleted as its Error.
                    reader.Skip();                 
                }
            }

            // Consumes the root's end tag once every child has been read.
            reader.ReadEndElement();
        }

        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            // this happens in a worker thread
            BackgroundWorker bw = sender as BackgroundWorker;

            // The argument is the outerXml string given to RunWorkerAsync in ReadXml.
            LoadAppInfo( (string)e.Argument, bw, e );
        }

        void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // this happens in main thread
            BackgroundWorker bw = sender as BackgroundWorker;
            // Runs on both success and failure, so every worker started by ReadXml is disposed.
            bw.Dispose();
        }
        
        void bw_Disposed(object sender, System.EventArgs e)
        {
            // this happens in main thread
        }

        void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is the AppInfo that LoadAppInfo reported for this step.
            AppInfo template = (AppInfo)e.UserState; 
            // Progress runs on pool threads when the reply was read off the UI thread, so the app
            // is joined to Apps on the UI thread, in order. The template is added only when
            // PostDeserialize returns false. TemplateLoaded offers another way to add an app
            // directly.
            UIThread.Execute(() =>
            {
                if (template.PostDeserialize(this) == false)
                {
                    Apps.Add(template);
                }
            }).Forget();
        }


    }

    /// <summary>
    /// Release permission flags, kept as the raw strings found in the XML. Every field starts as an
    /// empty string, and the release reference starts as an empty object rather than null.
    /// </summary>
    [System.Serializable()]
    public class AppPermissions
    {
        [XmlAttribute(AttributeName="id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("canComment")]
        public string CanComment
        {
            get { return m_canComment; }
            set { m_canComment = value; }
        }

        [XmlElement("canDownload")]
        public string CanDownload
        {
            get { return m_canDownload; }
            set { m_canDownload = value; }
        }

        [XmlElement("canEmbed")]
        public string CanEmbed
        {
            get { return m_canEmbed; }
            set { m_canEmbed = value; }
        }

        [XmlElement("canPlay")]
        public string CanPlay
        {
            get { return m_canPlay; }
            set { m_canPlay = value; }
        }

        [XmlElement("canRespond")]
        public string CanRespond
        {
            get { return m_canRespond; }
            set { m_canRespond = value; }
        }

        [XmlElement("release")]
        public AppReleaseReference ReleaseReference
        {
            get { return m_release; }
            set { m_release = value; }
        }

        private string m_id = "";
        private string m_canComment = "";
        private string m_canDownload = "";
        private string m_canEmbed = "";
        private string m_canPlay = "";
        private string m_canRespond = "";
        private AppReleaseReference m_release = new AppReleaseReference();
    }


    /// <summary>
    /// A named rating paired with its level text, both empty strings by default.
    /// </summary>
    [System.Serializable()]
    public class AppRatingLevel
    {
        [XmlAttribute(AttributeName="name")]
        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        [XmlElement("ratingLevel")]
        public string RatingLevel
        {
            get { return m_ratingLevel; }
            set { m_ratingLevel = value; }
        }

        private string m_name = "";
        private string m_ratingLevel = "";
    }

    /// <summary>
    /// One release of an app. XmlSerializer maps only the public properties below. Private fields
    /// that have no property are neither read nor written, and they keep their initial values.
    /// </summary>
    [System.Serializable()]
    public class AppRelease
    {
        private string m_id;
        private string m_appLanguage;
        private string m_appStoreUrl;
        private string m_copyrightInfo;
        private string m_dateCreated;
        private string m_defaultImage;
        private string m_defaultImageLandscape;
        private string m_description;
        private string m_gscVersion;
        private string m_keywords;
        private string m_lastUpdated;
        private string m_linkshareUrl;
        private string m_oldGameId;
        private string m_oldOnTheAppStoreId;
        private string m_oldScreenshotId;
        private string m_partnerServiceProperties;
        private string m_platform;
        private string m_pricingTier;
        private string m_primaryCategory;
        private string m_primarySubCategory1;
        private string m_primarySubCategory2;
        private string m_profileType;
        private string m_publishingCredit;
        private string m_releaseDate;
        private string m_releasePermissionsFixed;
        private string m_reviewNotes;
        private string m_secondaryCategory;
        private string m_secondarySubCategory1;
        private string m_secondarySubCategory2;
        private string m_shortTitle;
        private string m_supportUrl;
        private string m_title;
        private string m_urlKey;

        [XmlAttribute(AttributeName="id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("appBinary")]
        public FileUrl AppBinary
        {
            get { return m_appBinary; }
            set { m_appBinary = value; }
        }

        [XmlElement("title")]
        public string Title
        {
            get { return m_title; }
            set { m_title = value; }
        }

        [XmlElement("appFile")]
        public FileUrl AppFile
        {
            get { return m_appFile; }
            set { m_appFile = value; }
        }



        /// <summary>
        /// Maps to a screenshots element containing one GSAsset element per FileUrl.
        /// </summary>
        [XmlArrayItem("GSAsset")]
        [XmlArray("screenshots")]
        public List<FileUrl> Screenshots
        {
            get { return m_screenshots; }
            set { m_screenshots = value; }
        }

        /// <summary>
        /// Maps to a statusHistory element containing one Status element per AppStatus entry.
        /// </summary>
        [XmlArrayItem("Status")]
        [XmlArray("statusHistory")]
        public List<AppStatus> StatusHistory
        {
            get { return m_statusHistory; }
            set { m_statusHistory = value; }
        }

        [XmlElement("currentStatus")]
        public AppStatus CurrentStatus
        {
            get { return m_currentStatus; }
            set { m_currentStatus = value; }
        }

        [XmlElement("releasePermissions")]
        public AppPermissions ReleasePermissions
        {
            get { return m_releasePermissions; }
            set { m_releasePermissions = value; }
        }

        [XmlElement("contentRating")]
        public AppContentRating ContentRating
        {
            get { return m_contentRating; }
            set { m_contentRating = value; }
        }

        /// <summary>
        /// The icons whose GetProjectImage fetches this release's image.
        /// </summary>
        [XmlElement("appIcons")]
        public AppIcons AppIcons
        {
            get { return m_appIcons; }
            set { m_appIcons = value; }
        }

        [XmlElement("platform")]
        public string Platform
        {
            get { return m_platform; }
            set { m_platform = value; }
        }

        [XmlElement("plistConfig")]
        public PListConfig PListConfig
        {
            get { return m_plistConfig; }
            set { m_plistConfig = value; }
        }

        [XmlElement("description")]
        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        [XmlElement("keywords")]
        public string Keywords
        {
            get { return m_keywords; }
            set { m_keywords = value; }
        }

        private FileUrl m_appBinary = new FileUrl();
        private FileUrl m_appFile = new FileUrl();
        private AppIcons m_appIcons = new AppIcons();
        private AppContentRating m_contentRating = new AppContentRating();
        private AppCreator m_creator = new AppCreator();
        private AppStatus m_currentStatus = new AppStatus();
        private PListConfig m_plistConfig = new PListConfig();
        private AppPermissions m_releasePermissions = new AppPermissions();
        private List<FileUrl> m_screenshots = new List<FileUrl>();
        private List<AppStatus> m_statusHistory = new List<AppStatus>();
        private FileUrl m_videoUrl = new FileUrl();
    }

    /// <summary>
    /// Carries only a ref attribute that points to a release, as in a release element with a ref
    /// value.
    /// </summary>
    [System.Serializable()]
    public class AppReleaseReference
    {
        private string m_releaseReference;

        [XmlAttribute("ref")]
        public string ReleaseReference
        {
            get { return m_releaseReference; }
            set { m_releaseReference = value; }
        }
    }

    /// <summary>
    /// Usage counters and dates, stored as the text found in the XML. Nothing here parses them into
    /// numbers or dates.
    /// </summary>
    [System.Serializable()]
    public class AppStats
    {

        [XmlElement("dateCreated")]
        public string DateCreated
        {
            get { return m_dateCreated; }
            set { m_dateCreated = value; }
        }

        [XmlElement("lastUpdated")]
        public string LastUpdated
        {
            get { return m_lastUpdated; }
            set { m_lastUpdated = value; }
        }

        [XmlElement("timesPlayed")]
        public string TimesPlayed
        {
            get { return m_timesPlayed; }
            set { m_timesPlayed = value; }
        }

        [XmlElement("timesPlayedThisWeek")]
        public string TimesPlayedThisWeek
        {
            get { return m_timesPlayedThisWeek; }
            set { m_timesPlayedThisWeek = value; }
        }

        [XmlElement("timesShared")]
        public string TimesShared
        {
            get { return m_timesShared; }
            set { m_timesShared = value; }
        }

        [XmlElement("timesSharedThisWeek")]
        public string TimesSharedThisWeek
        {
            get { return m_timesSharedThisWeek; }
            set { m_timesSharedThisWeek = value; }
        }

        private string m_dateCreated = "";
        private string m_lastUpdated = "";
        private string m_timesPlayed = "";
        private string m_timesPlayedThisWeek = "";
        private string m_timesShared = "";
        private string m_timesSharedThisWeek = "";
    }


    /// <summary>
    /// One status entry with state, date and reviewer. It is used both for the current status and
    /// for each statusHistory item.
    /// </summary>
    [System.Serializable()]
    public class AppStatus
    {
        [XmlElement("state")]
        public string State
        {
            get { return m_state; }
            set { m_state = value; }
        }

        [XmlElement("date")]
        public string Date
        {
            get { return m_date; }
            set { m_date = value; }
        }

        [XmlElement("reviewer")]
        public string Reviewer
        {
            get { return m_reviewer; }
            set { m_reviewer = value; }
        }

        private string m_state = "";
        private string m_date = "";
        private string m_reviewer = "";
    }

    /// <summary>
    /// A reference to a file: an id attribute plus url and mimeType elements. The empty-string
    /// defaults let callers such as GetProjectImage test the fields with IsNullOrEmpty.
    /// </summary>
    [System.Serializable()]
    public class FileUrl
    {
        [XmlAttribute("id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("url")]
        public string Url
        {
            get { return m_url; }
            set { m_url = value; }
        }

        [XmlElement("mimeType")]
        public string MimeType
        {
            get { return m_mimeType; }
            set { m_mimeType = value; }
        }

        private string m_id = "";
        private string m_url = "";
        private string m_mimeType = "";
    }

    /// <summary>
    /// Bundle configuration values, each mapped to the XML element named in its attribute. All
    /// fields start as empty strings so that absent elements never read as null.
    /// </summary>
    [System.Serializable()]
    public class PListConfig
    {

        [XmlAttribute("id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("cfBundleDisplayName")]
        public string CFBundleDisplayName
        {
            get { return m_cfBundleDisplayName; }
            set { m_cfBundleDisplayName = value; }
        }

        [XmlElement("cfBundleExecutable")]
        public string CFBundleExecutable
        {
            get { return m_cfBundleExecutable; }
            set { m_cfBundleExecutable = value; }
        }

        [XmlElement("cfBundleIdentifier")]
        public string CFBundleIdentifier
        {
            get { return m_cfBundleIdentifier; }
            set { m_cfBundleIdentifier = value; }
        }

        [XmlElement("cfBundleName")]
        public string CFBundleName
        {
            get { return m_cfBundleName; }
            set { m_cfBundleName = value; }
        }

        [XmlElement("cfBundleShortVersionString")]
        public string CFBundleShortVersionString
        {
            get { return m_cfBundleShortVersionString; }
            set { m_cfBundleShortVersionString = value; }
        }

        [XmlElement("cfBundleVersion")]
        public string CFBundleVersion
        {
            get { return m_cfBundleVersion; }
            set { m_cfBundleVersion = value; }
        }

        [XmlElement("gsLoadletter")]
        public string GSLoadletter
        {
            get { return m_gsLoadletter; }
            set { m_gsLoadletter = value; }
        }

        [XmlElement("gsMASPublishing")]
        public string GSMASPublishing
        {
            get { return m_gsMASPublishing; }
            set { m_gsMASPublishing = value; }
        }

        [XmlElement("gsMeasure")]
        public string GSMeasure
        {
            get { return m_gsMeasure; }
            set { m_gsMeasure = value; }
        }

        [XmlElement("gsStartFullscreen")]
        public string GSStartFullscreen
        {
            get { return m_gsStartFullscreen; }
            set { m_gsStartFullscreen = value; }
        }

        [XmlElement("lsApplicationCategoryType")]
        public string LSApplicationCategoryType
        {
            get { return m_lsApplicationCategoryType; }
            set { m_lsApplicationCategoryType = value; }
        }

        [XmlElement("minimumOSVersion")]
        public string MinimumOSVersion
        {
            get { return m_minimumOSVersion; }
            set { m_minimumOSVersion = value; }
        }

        [XmlElement("playhavenKey")]
        public string PlayhavenKey
        {
            get { return m_playhavenKey; }
            set { m_playhavenKey = value; }
        }

        [XmlElement("playhavenToken")]
        public string PlayhavenToken
        {
            get { return m_playhavenToken; }
            set { m_playhavenToken = value; }
        }

        [XmlElement("uiInterfaceOrientation")]
        public string UiInterfaceOrientation
        {
            get { return m_uiInterfaceOrientation; }
            set { m_uiInterfaceOrientation = value; }
        }

        [XmlElement("uiPrerenderedIcon")]
        public string UiPrerenderedIcon
        {
            get { return m_uiPrerenderedIcon; }
            set { m_uiPrerenderedIcon = value; }
        }

        [XmlElement("uiRequiredDeviceCapabilities")]
        public string UiRequiredDeviceCapabilities
        {
            get { return m_uiRequiredDeviceCapabilities; }
            set { m_uiRequiredDeviceCapabilities = value; }
        }

        [XmlElement("uiSupportedInterfaceOrientations")]
        public string UiSupportedInterfaceOrientations
        {
            get { return m_uiSupportedInterfaceOrientations; }
            set { m_uiSupportedInterfaceOrientations = value; }
        }

        private string m_id = "";
        private string m_cfBundleDisplayName = "";
        private string m_cfBundleExecutable = "";
        private string m_cfBundleIdentifier = "";
        private string m_cfBundleName = "";
        private string m_cfBundleShortVersionString = "";
        private string m_cfBundleVersion = "";
        private string m_gsLoadletter = "";
        private string m_gsMASPublishing = "";
        private string m_gsMeasure = "";
        private string m_gsStartFullscreen = "";
        private string m_lsApplicationCategoryType = "";
        private string m_minimumOSVersion = "";
        private string m_playhavenKey = "";
        private string m_playhavenToken = "";
        private string m_uiInterfaceOrientation = "";
        private string m_uiPrerenderedIcon = "";
        private string m_uiRequiredDeviceCapabilities = "";
        private string m_uiSupportedInterfaceOrientations = "";
    }
}
