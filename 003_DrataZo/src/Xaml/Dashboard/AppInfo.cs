using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Serialization;
using Ionic.Zip;

namespace DrataZo.Xaml.Dashboard
{
    /// <summary>
    /// One app of the dashboard's list: an App element of the server's reply, read on the
    /// AppList's worker and joined to its list on the UI thread.
    /// </summary>
    [System.Serializable()]
    [XmlRoot("App")]
    public class AppInfo
    {
        [XmlAttribute(AttributeName="id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        [XmlElement("release")]
        public AppRelease Release
        {
            get { return m_release; }
            set { m_release = value; }
        }

        /// <summary>
        /// Starts loading the app's icon. Returns true when the load began: the app then joins the
        /// list itself once the icon is in (ProjectImageLoaded). False means the list adds it now.
        /// </summary>
        public bool PostDeserialize(AppList list)
        {
            m_list = list;
            return m_release.AppIcons.GetProjectImage(this);
        }

        /// <summary>
        /// Called by the icons when their load has finished, loaded or not.
        /// </summary>
        public void ProjectImageLoaded()
        {
            if (m_list != null)
            {
                m_list.TemplateLoaded(this);
            }
        }

        /// <summary>
        /// Downloads the release's app file (the zipped project) into the temp folder, unpacks it
        /// and returns the path of its project file (*.gsproj), or null when it holds none.
        /// </summary>
        public string GetProject()
        {
            string folder = Path.Combine(App.TempPath, "Dashboard", m_id);
            string zipPath = folder + ".zip";
            Directory.CreateDirectory(folder);

            using (var client = new WebClient())
            {
                client.DownloadFile(m_release.AppFile.Url, zipPath);
            }

            using (var zip = ZipFile.Read(zipPath))
            {
                zip.ExtractAll(folder, ExtractExistingFileAction.OverwriteSilently);
            }

            return Directory.GetFiles(folder, "*.gsproj", SearchOption.AllDirectories).FirstOrDefault();
        }

        private string m_id = "";
        private AppRelease m_release = new AppRelease();
        private AppList m_list;
    }
}
