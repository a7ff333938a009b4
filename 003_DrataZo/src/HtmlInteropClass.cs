using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;

namespace DrataZo
{
	/// <summary>
	/// Simplifies adding JS-InterOp by only carrying methods defined in up-to-date IWCC and
	/// also abstracts events from WebBrowser to .NET events enabling multi-delegate subscribe, without breaking
	/// our architecture when manipulating MainPage in Program Level.
	/// This class will be instantiated as "externalObject" in "external" variable in JScript client code
	/// </summary>
	[ComVisibleAttribute(true)]
	public class HtmlInteropClass
	{
		private Grid m_wavPlayerGrid;

		private Preview m_preview;

		/// <summary>
		/// Every scene and sound call is forwarded to previewPlayer, so it must not be null.
		/// </summary>
		public HtmlInteropClass(Grid wavPlayerGrid, Preview previewPlayer)
		{
			m_wavPlayerGrid = wavPlayerGrid;
			m_preview = previewPlayer;
		}

		/// <summary>
		/// Sets or Gets the action on <see cref="MainPage"/> that corresponds to Output to Program Level console.
		/// </summary>
		public Action<string, string> OnOutput { get; set; }

		/// <summary>
		/// Logs a Debug statement from valid MASALA source in a <see cref="LogBehavior"/>.
		/// </summary>
		/// <param name="entityName">Entity Name who's <see cref="LogBehavior"/> made the call.</param>
		/// <param name="text">Text to be printed by <see cref="MainPage"/>.</param>
		public void LogDebuggingStatement(string entityName, string text)
		{
			// With no handler assigned the message is dropped.
			if (OnOutput != null)
				OnOutput(entityName, text);
		}

		/// <summary>
		/// Simple Log to make assitance with debugging in browser.
		/// </summary>
		/// <param name="message">Message to print to console log as string.</param>
		public void ConsoleLog(string message)
		{
			Console.WriteLine("MASALA: " + message);
		}

		/// <summary>
		/// Allows setting what scene is playing in game. Triggers changes in game controller.
		/// </summary>
		/// <param name="sceneId">Id of scene as string.</param>
		public void SetScene(string sceneId)
		{
			// Whatever FindScene returns is assigned as is.
			m_preview.CurrentScene = ProjectManager.Instance.Game.FindScene(sceneId);
		}

		/// <summary>
		/// options is not used. The preview's string is returned to the script unchanged.
		/// </summary>
		public string PlaySound(string soundName, object options)
		{
			return m_preview.PlaySound(soundName);
		}

		public void PauseSound(string id)
		{
			m_preview.PauseSound(id);
		}

		public void ResumeSound(string id)
		{
			m_preview.ResumeSound(id);
		}

		public void StopSound(string id)
		{
			m_preview.StopSound(id);
		}

		public void PauseAllSounds()
		{
			m_preview.PauseAllSounds();
		}

		public void ResumeAllSounds()
		{
			m_preview.ResumeAllSounds();
		}

		public void StopAllSounds()
		{
			m_preview.StopAllSounds();
		}
	}
}
