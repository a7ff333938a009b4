namespace DrataZo.Xaml.Publishing
{
	/// <summary>
	/// Interaction logic for ProjectUploader.xaml
	/// </summary>
	public partial class ProjectUploader
	{
		#region Methods

		/// <summary>
		/// The payload is the path of the zip to upload; its file name is announced and its bytes
		/// are sent.
		/// </summary>
		public ProjectUploader(string payload)
		{
			InitializeComponent();

			// Show our window and make it the active window
			Activate();

			// Remember our payload
			m_payload = payload;
		}

		// This method is called from the publish window.
		public void Upload()
		{
			// Update the contents our window to show that we are announcing the pending upload
			ProgressLabel.Content = "Announcing upload...";
			m_progressBar.IsIndeterminate = true;

			// Start a back ground thread to announce the upload
			_worker = new System.ComponentModel.BackgroundWorker();
			_worker.DoWork += announceUpload_DoWork;
			_worker.RunWorkerCompleted += announceUpload_RunWorkerCompleted;
			_worker.WorkerReportsProgress = false;
			_worker.WorkerSupportsCancellation = true;

			// Pass in our user name and token
			_worker.RunWorkerAsync(new string[] { User.Instance.UserName, User.Instance.WebSessionToken } );
		}

		#endregion void Upload()


		#region Private Methods

		// This method runs on a background thread and announces the upload
		private void announceUpload_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// Announce our upload by doing an http post with the gsc version + filename
			try
			{
				// Argument is user name then web session token; the same two values are passed
				// along in the result so the later steps keep them.
				var args = e.Argument as string[];

				// Build a string containing the verion and filename
				string postData = 
					"doc[gsc_version]=" + System.Uri.EscapeDataString(DrataZo.Properties.Settings.Default.GsPublishVersion) +
					"&doc[file_name]=" + System.Uri.EscapeDataString(System.IO.Path.GetFileName(m_payload)) + 
					"&tokenUsername=" + System.Uri.EscapeDataString(args[0]) +
					"&token=" + System.Uri.EscapeDataString(args[1]);

				// Create the post
				m_request = (System.Net.HttpWebRequest) System.Net.WebRequest.Create("https://" + DrataZo.Properties.Settings.Default.PublishApiDomain + "/gameproj");

				m_request.Method = "POST";
				m_request.ContentType = "application/x-www-form-urlencoded";

				// Get the request stream and write in our embeded publication identifiers
				using (var stream = m_request.GetRequestStream())
				{
					// ASCII is used for the body; values are already escaped by EscapeDataString.
					var data = System.Text.Encoding.ASCII.GetBytes(postData);

					stream.Write(data, 0, data.Length);
					stream.Flush();
				}

				// Send the request out over the interwebs and read the response
				var response = m_request.GetResponse();
				string responseString = new System.IO.StreamReader(response.GetResponseStream()).ReadToEnd();

				// Return the array of responses to our publish server
				e.Result = new string[] { responseString, args[0], args[1] } ;   
			}
			catch (System.Net.WebException webEx)
			{
				// A WebException is returned as the result; the completed handler tells it apart
				// from a string array by type.
				e.Result = webEx;
			}
			catch (System.Exception ex)
			{
				// Any other failure, such as an unreadable response, is returned the same way and
				// reported as an unknown reply.
				e.Result = ex;
			}
		} // announceUpload_DoWork(...)

		// This method is called once the announceUpload_DoWork method is complete
		void announceUpload_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Cancel has closed the window already: nothing is shown and no upload starts.
			if (((System.ComponentModel.BackgroundWorker) sender).CancellationPending)
				return;

			// Check for errors
			if (e.Result is System.Net.WebException)
			{
				var ex = e.Result as System.Net.WebException;
				var response = ex.Response as System.Net.HttpWebResponse;
				// If the web response is forbidden 
				if (response != null && response.StatusCode == System.Net.HttpStatusCode.Forbidden)
				{
					Close();
					System.Windows.MessageBox.Show(Utility.UtilityMethods.ToLocalizedString("Error Upload Forbidden"), Utility.UtilityMethods.ToLocalizedString("Error Upload Forbidden Title"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
					LoginManager.Logout().Forget();
					return;
				}
				if (response != null)
					System.Windows.MessageBox.Show("An error was encountered when announcing upload: " + (int)response.StatusCode + " " + response.StatusDescription, Utility.UtilityMethods.ToLocalizedString("Error"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
				else
					System.Windows.MessageBox.Show(Utility.UtilityMethods.ToLocalizedString("Unable to connect to publish server"), Utility.UtilityMethods.ToLocalizedString("Error"), System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);

				Close();
				return;
			}

			// read the response of the publish server
			string[] responseObj;
			SignalResponse signalResponse;
			try
			{
				// Result is the array built by the announce step: response JSON, user name, token.
				responseObj = e.Result as string[];
				var responseString = responseObj[0];

				var reader = new Newtonsoft.Json.JsonTextReader(new System.IO.StringReader(responseString));

				var serializer = new Newtonsoft.Json.JsonSerializer();

				signalResponse = serializer.Deserialize<SignalResponse>(reader);
			}
			catch (System.Exception)
			{
				// Covers an unreadable body as well as a result that is not the expected array.
				System.Windows.MessageBox.Show(Utility.UtilityMethods.ToLocalizedString("The publish server replied with an unknown error."));
				Close();
				return;
			}

			// queue the upload process
			ProgressLabel.Content = "Uploading...";
			m_progressBar.IsIndeterminate = false;

			// Start a back ground thread to upload the file
			_worker = new System.ComponentModel.BackgroundWorker();
			_worker.DoWork += uploadFile_DoWork;
			_worker.ProgressChanged += uploadFile_ProgressChanged;
			_worker.RunWorkerCompleted += uploadFile_RunWorkerCompleted;
			_worker.WorkerReportsProgress = true;
			_worker.WorkerSupportsCancellation = true;

			// Pass in our user name and token
			_worker.RunWorkerAsync(new object[] { signalResponse, responseObj[1], responseObj[2] });
		}

		private void uploadFile_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
		{
			// our upload response json
			var args = e.Argument as object[];
			// The game project id is stored in the result first, so a successful run can open its
			// page; any later exception replaces the whole result.
			var signalResponse = args[0] as SignalResponse;

			e.Result = new object[] { signalResponse.gameproj_id, args[1], args[2] };

			// an arbitrary boundary that is unique
			var boundary = System.DateTime.Now.Ticks.ToString("x");
			var boundaryBytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

			// Create the post
			m_request = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(signalResponse.post_url);

			m_request.Method = "POST";
			m_request.ContentType = "multipart/form-data; boundary=" + boundary;

			// Redirects are turned off so a 303 from storage is seen here and its Location is
			// followed by hand below.
			m_request.AllowAutoRedirect = false;
			// No timeout, since a large zip can take longer than the default to send.
			m_request.Timeout = -1;

			// Get file stream
			var file = new System.IO.FileStream(m_payload, System.IO.FileMode.Open, System.IO.FileAccess.Read);
			var contentLength = file.Length;

			// Get the request stream and write in our embeded publication identifiers
			var stream = m_request.GetRequestStream();

			// Each field opens with CRLF and the boundary, so the first part starts with a blank
			// line before the first boundary.
			string formdataTemplate = "\r\n--" + boundary + "\r\nContent-Disposition: form-data; name=\"{0}\";\r\n\r\n{1}";
			
			// Bulid metadata
			var dic = new System.Collections.Generic.Dictionary<string, string>();

			dic["key"]= signalResponse.key;
			dic["policy"]= signalResponse.policy;
			dic["signature"]= signalResponse.signature;
			dic["Content-Type"]= signalResponse.content_type;
			dic["success_action_redirect"]= signalResponse.success_action_redirect;
			dic["AWSAccessKeyId"]= signalResponse.access_key;
			dic["acl"]= signalResponse.acl;
			// Asks storage for a 200 status; the 303 branch below only applies if it redirects
			// anyway.
			dic["success_action_status"]= "200";

			// Write metadata
			foreach (var key in dic.Keys)
			{
				string formitem = string.Format(formdataTemplate, key, dic[key]);
				var formitembytes = System.Text.Encoding.UTF8.GetBytes(formitem);

				stream.Write(formitembytes, 0, formitembytes.Length);
			}

			// Write file boundary
			stream.Write(boundaryBytes, 0, boundaryBytes.Length);

			System.Net.WebResponse response = null;

			// The file part must come after the policy fields; the form fields are all written
			// before it.
			var headerTemplate = "Content-Disposition: form-data; name=\"file\"; " +
								 "filename=\""+ signalResponse.key +"\"\r\n" +
								 "Content-Type: "+ signalResponse.content_type +"\r\n\r\n";

			var headerbytes = System.Text.Encoding.UTF8.GetBytes(headerTemplate);

			stream.Write(headerbytes, 0, headerbytes.Length);

			var buffer = new byte[1024*10]; 	//File buffer
			var completedLength = 0L; 	  	//Bytes Uploaded

			var bytesRead = 0;
			while ((bytesRead = file.Read(buffer, 0, buffer.Length)) != 0)
			{
				completedLength+=bytesRead;

				// Write progress to background worker
				((System.ComponentModel.BackgroundWorker) sender).ReportProgress((int)(100*completedLength / contentLength));

				try
				{
					// Write binary packet
					stream.Write(buffer, 0, bytesRead);
				}
				catch (System.Exception ex)
				{
					// A write failure, including the one caused by Abort on cancel, stops the
					// upload with the exception as the result.
					e.Result = ex;

					return;
				}

			}

			//Check the file is fully read/uploaded
			if (file.Position == file.Length)
			{
				file.Close();

				var trailer = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--");
				stream.Write(trailer, 0, trailer.Length);
				stream.Close();

				try
				{
					// Request upload
					response = m_request.GetResponse() as System.Net.HttpWebResponse;

					// Check the response status code
					var httpResponse = response as System.Net.HttpWebResponse;
					if (httpResponse != null && httpResponse.StatusCode == System.Net.HttpStatusCode.SeeOther)
					{
						// A 303 from storage points at the redirect URL; requesting it lets the
						// publish server confirm the upload.
						var redirectUrl = httpResponse.Headers[System.Net.HttpResponseHeader.Location];
						if (!string.IsNullOrEmpty(redirectUrl))
						{
							var redirectRequest = (System.Net.HttpWebRequest) System.Net.WebRequest.Create(redirectUrl);
							redirectRequest.GetResponse();
						}
					}
				}
				catch (System.Net.WebException webEx)
				{
					e.Result = webEx;
				}
				catch (System.Exception ex)
				{
					e.Result = ex;
				}
			}
		} // uploadFile_DoWork(...)

		private void uploadFile_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
		{
			m_progressBar.Value = e.ProgressPercentage;
		}

		private void uploadFile_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			if (!e.Cancelled) 
			{
				System.Exception error = null;

				try
				{
					// A plain cast cannot throw here; the catches only keep errors from reaching
					// the UI.
					error = e.Result as System.Exception;
				}
				catch (System.Reflection.TargetInvocationException exc)
				{
					error = exc.InnerException;
				}
				catch (System.Exception exc)
				{
					error = exc;
				}
			
				if (error != null)
				{
					if (error is System.Net.WebException)
					{
						var webEx = error as System.Net.WebException;

						// if the user clicked on cance, we get a webexception ( with the status RequestCanceled )
						// we don't want to show any errors if the user cancelled the upload
						if (webEx.Status != System.Net.WebExceptionStatus.RequestCanceled)
						{
							var response = webEx.Response as System.Net.HttpWebResponse;

							if (response != null)
								System.Windows.MessageBox.Show("An error was encountered when uploading project: " + (int)response.StatusCode + " " + response.StatusDescription);
							else
								System.Windows.MessageBox.Show("An error was encountered when uploading project: " + webEx.ToString());
						}
					}
					else
					{
						System.Windows.MessageBox.Show("An error was encountered when uploading project: " + error.ToString());
					}
				}
				else
				{
					// With no error, the first element is the game project id set at the start of
					// the upload.
					var responseInfo = e.Result as object[];
					ProjectManager.Instance.OpenURL("http://" + DrataZo.Properties.Settings.Default.PublishApiDomain + "/gameproj/" + responseInfo[0].ToString() );
				}
			}				
			Close();
		}

		private void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			// Aborting the request ends any blocking write or GetResponse; CancelAsync alone would
			// only raise a flag the workers never check.
			if (m_request != null)
				m_request.Abort();
			// Cancel is only on the uploader window, which Upload creates the worker for first.
			_worker.CancelAsync();
			Close();
		}

		// inner class for the upload signal response
		private class SignalResponse
		{

			public int gameproj_id { get; set; }
			public string post_url { get; set; }
			public string policy { get; set; }
			public string signature { get; set; }
			public string key { get; set; }
			public string success_action_redirect { get; set; }
			public string content_type { get; set; }
			public string url { get; set; }
			public string access_key { get; set; }
			public string acl { get; set; }
		}



		#endregion

		#region Member Variables
		private System.Net.HttpWebRequest m_request;
		private string m_payload;
		private System.ComponentModel.BackgroundWorker _worker;
		#endregion
	}
}
