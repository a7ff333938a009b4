/*
 * Shows a project summary page whose data comes from its DataContext, and defines an
 * XML-serializable query response. When the load button is clicked, the page passes the project
 * from that DataContext, together with the XML storage, to the project manager. After the load
 * finishes, the page raises a bubbling Exit routed event so an enclosing element can react.
 * TemplateResponse maps a response whose root element is "GSResponse". Its string fields default
 * to empty and its entries list defaults to an empty list, so elements missing from the XML leave
 * empty values rather than null.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Xml;
using System.Xml.Serialization;
using System.Net;
namespace DrataZo.Xaml.Dashboard
{
    /// <summary>
    /// Interaction logic for ProjectSummaryView.xaml
    /// </summary>
    public partial class ProjectSummaryView : Page
    {
        /// <summary>
        /// Delegate for the ExitEvent 
        /// </summary>
        /// <param name="sender">Sending object</param>
        /// <param name="e">Event Arguments</param>
        public delegate void ExitEventHandler(object sender, RoutedEventArgs e);


        /// <summary>
        /// List of routed events used by this Dashboard to communicate externally
        /// </summary>
        public static readonly RoutedEvent ExitEvent = EventManager.RegisterRoutedEvent(
        "Exit", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ProjectSummaryView));


        /// <summary>
        /// Event handler for ExitEvent
        /// </summary>
        public event RoutedEventHandler Exit
        {
            // Handlers go through the routed event system, so a handler attached to Exit here and
            // one attached to ExitEvent on an ancestor both receive it.
            add { AddHandler(ExitEvent, value); }
            remove { RemoveHandler(ExitEvent, value); }
        }


        /// <summary>
        /// Raises the Exit event.
        /// </summary>
        private void RaiseExitEvent()
        {
            // The args name ExitEvent as their RoutedEvent, and RaiseEvent bubbles them from this
            // page up through its ancestors.
            RoutedEventArgs newEventArgs = new RoutedEventArgs(ProjectSummaryView.ExitEvent);
            RaiseEvent(newEventArgs);
        }

        public ProjectSummaryView()
        {
            // Loads the XAML and wires named elements and handlers such as
            // LoadProjectButton_Click, so it must run before any of them is used.
            InitializeComponent();
        }

        /// <summary>
        /// The handler is async void because it is an event handler, and nothing here catches a
        /// failure from the load, so a failed load leaves Exit unraised.
        /// </summary>
        private async void LoadProjectButton_Click(object sender, RoutedEventArgs e)
        {
            // The as cast yields null when DataContext is unset or holds another type, and in that
            // case the click does nothing.
            var appInfo = this.DataContext as AppInfo;

            if (appInfo != null)
            {
				// Exit is raised only after the awaited load completes, and the await resumes on
				// the WPF dispatcher, so RaiseEvent runs on the UI thread.
				await ProjectManager.Instance.LoadProject (appInfo.GetProject (), DrataZo.IO.XMLStorage.Instance);

                RaiseExitEvent();
            }
        }

     }


    /// <summary>
    /// Template Query Response Info
    /// </summary>
    [System.Xml.Serialization.XmlRoot("GSResponse")]
    [Serializable]
    public class TemplateResponse
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public TemplateResponse()
        {
        }


        /// <summary>
        /// Class of Response
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "class")]
        public string ResponseClass
        {
            get
            {
                return m_class;
            }
            set
            {
                m_class = value;
            }
        }


        /// <summary>
        /// License info
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "license")]
        public string License
        {
            get
            {
                return m_license;
            }
            set
            {
                m_license = value;
            }
        }

        /// <summary>
        /// Messages description of fail/success
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "messages")]
        public string Messages
        {
            get
            {
                return m_messages;
            }
            set
            {
                m_messages = value;
            }
        }


        /// <summary>
        /// All the entries returned by Query
        /// </summary>
        [System.Xml.Serialization.XmlArrayItem(ElementName = "entry")]
        [System.Xml.Serialization.XmlArray(ElementName = "object")]
        public List<AppList> Entries
        {
            // Serialized as an "object" element that wraps one "entry" element per list item.
            get
            {
                return m_entries;
            }
            set
            {
                m_entries = value;
            }
        }


        /// <summary>
        /// Status of the response
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "status")]
        public string Status
        {
            get
            {
                return m_status;
            }
            set
            {
                m_status = value;
            }
        }


        /// <summary>
        /// Authorization Token
        /// </summary>
        [System.Xml.Serialization.XmlElement(ElementName = "token")]
        public string Token
        {
            get
            {
                return m_token;
            }
            set
            {
                m_token = value;
            }
        }




        /// <summary>
        /// Field initializers run before the XmlSerializer fills the object, so absent elements
        /// keep these empty defaults.
        /// </summary>
        private string m_class = "";
        private string m_license = "";
        private string m_messages = "";
        private List<AppList> m_entries = new List<AppList>();
        private string m_status = "";
        private string m_token = "";
    }
}
