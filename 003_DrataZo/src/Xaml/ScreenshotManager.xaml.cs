/*
 * Shows a freshly captured bitmap beside the project's current image and the current scene's
 * image, and writes that bitmap out as a PNG. It can become the scene's image (named by scene Id)
 * or the project's primary image, both in the project's screenshots folder, or be exported to any
 * file the user picks. After the project or scene image is written, the game object reloads its
 * image through InitImage, and the matching preview is rebound so the window shows the new file.
 */
using System;
using System.Windows;
using System.Windows.Media.Imaging;
using System.IO;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Markup;
using System.CodeDom.Compiler;
using System.Windows.Resources;
using System.Xml.Serialization;
using System.Windows.Interop;
using DrataZo.Utility;
using DrataZo.GameObjects;

namespace DrataZo.Xaml
{
	/// <summary>
	/// Interaction logic for ScreenShotManager.xaml
	/// </summary>
	public partial class ScreenshotManager : System.Windows.Window
	{
	
		/// <summary>
		/// Built when the window is created, from the project path known to ProjectManager at that
		/// moment; scene and project images are written under this folder.
		/// </summary>
		private string m_path = ProjectManager.Instance.FullProjectPath + Globals.GSScreenshotsPath;
		private Scene m_currentScene;
		private BitmapSource m_newBmp;

		public ScreenshotManager(BitmapSource bitmap, Scene scene)
		{
			m_currentScene = scene;
			InitializeComponent();
			m_newBmp = bitmap;
			m_newScreenshotImage.Source = m_newBmp;
			m_currentProjectImage.Source = ProjectManager.Instance.Game.Bitmap;
			

			if( m_currentScene != null)
			{
				m_currentSceneImage.Source = m_currentScene.Bitmap;
			}
			else
			{
				// Without a scene, the scene preview falls back to the application's packaged
				// project icon; Freeze makes the image immutable so it can be shared across
				// threads.
				BitmapImage defaultProjectImage = new BitmapImage(new Uri("pack://application:,,,/Images/project-icon.png", UriKind.RelativeOrAbsolute));
				defaultProjectImage.Freeze();
				m_currentSceneImage.Source = defaultProjectImage;
			}
		}

		private void CloseWindowButton_Click(object sender, RoutedEventArgs e)
		{
			this.Close();
		}

		private void SetSceneScreenshotButton_Click(object sender, RoutedEventArgs e)
		{
			SetSceneScreenshot();
		}
		public void SetSceneScreenshot()
		{
			// With no scene there is no scene image to set.
			if (m_currentScene == null)
			{
				return;
			}
			// FileMode.Create overwrites any existing image for this scene, so setting it again
			// replaces the file in place.
			FileStream fs = new FileStream(m_path + m_currentScene.Id + ".png", FileMode.Create);
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(m_newBmp));
			encoder.Save(fs);
			fs.Close();
			// The stream must be closed before InitImage so the scene reloads the complete file
			// that was just written.
			m_currentScene.InitImage();
			m_currentSceneImage.Source = m_currentScene.Bitmap;
		}
		private void SetProjectScreenshotButton_Click(object sender, RoutedEventArgs e)
		{
			// Same write-then-reload sequence as the scene image, but to the fixed project file
			// name.
			FileStream fs = new FileStream(m_path + "primary.png", FileMode.Create);
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(m_newBmp));
			encoder.Save(fs);
			fs.Close();
			ProjectManager.Instance.Game.InitImage();
			m_currentProjectImage.Source = ProjectManager.Instance.Game.Bitmap;
		}

		private void SaveButton_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog sfd = new SaveFileDialog();
			// Named after the scene when there is one.
			if (m_currentScene != null)
			{
				sfd.FileName = m_currentScene.Id + ".png";
			}
			sfd.DefaultExt = "png";
			sfd.Filter = "PNG files (*.png)|*.png";
			// ShowDialog returns a nullable bool, so comparing with true treats both cancel
			// (false) and no result (null) as "do nothing".
			if (sfd.ShowDialog() != true)
			{
				return;
			}
			FileStream fs = new FileStream(sfd.FileName, FileMode.Create);
			PngBitmapEncoder encoder = new PngBitmapEncoder();
			encoder.Frames.Add(BitmapFrame.Create(m_newBmp));
			encoder.Save(fs);
			fs.Close();
		}
	}
}
