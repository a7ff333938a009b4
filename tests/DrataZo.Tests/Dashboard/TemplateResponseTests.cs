using System.IO;
using System.Xml.Serialization;
using DrataZo.Xaml.Dashboard;
using Xunit;

namespace DrataZo.Tests.Dashboard
{
    /// <summary>
    /// The dashboard's reply from the server, read through the XML model (each entry an AppList
    /// that reads itself). The entries hold no app: joining an app runs on the WPF dispatcher.
    /// </summary>
    public class TemplateResponseTests
    {
        [Fact]
        public void ReadsEveryListEntryAndTheFieldsAfterThem()
        {
            const string reply =
                "<GSResponse><class>template</class>" +
                "<object><entry key=\"list\"></entry><entry key=\"list\"></entry></object>" +
                "<status>ok</status><token>t0k3n</token></GSResponse>";

            var response = (TemplateResponse)new XmlSerializer(typeof(TemplateResponse)).Deserialize(new StringReader(reply));

            Assert.Equal(2, response.Entries.Count);
            Assert.All(response.Entries, list => Assert.Equal("list", list.Key));
            Assert.Equal("ok", response.Status);
            Assert.Equal("t0k3n", response.Token);
        }
    }
}
