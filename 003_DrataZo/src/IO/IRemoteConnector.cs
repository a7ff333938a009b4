using System.Reactive.Subjects;

namespace DrataZo.IO
{
    /// <summary>
    /// Link to a device viewer; its replies arrive through ViewerMessages.
    /// </summary>
    public interface IRemoteConnector
    {
        ISubject<string> ViewerMessages { get; }
        /// <summary>
        /// Path of the packaged project archive sent to the viewer.
        /// </summary>
        string ProjectZipFile { get; }

        /// <summary>
        /// Scans for the viewer to connect to
        /// </summary>
        void StartSearching();

        /// <summary>
        /// Sends a string message to the listening viewer
        /// </summary>
        void SendMessage(string message);

        /// <summary>
        /// Sends a packaged project to the listening viewer
        /// </summary>
        void SendProjectToViewer(string projectFileName);
    }
}
