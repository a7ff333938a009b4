#region # Using Directives #

using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Threading;
using DrataZo.GameObjects;


#endregion

namespace Microsoft.Shell
{
	/// <summary>
	/// Implement this interface to support single instance.
	/// </summary>
	public interface ISingleInstanceApp
	{
		#region Public Methods and Operators

		/// <summary>
		/// The signal external command line args.
		/// </summary>
		/// <param name="args">
		/// The args.
		/// </param>
		/// <returns>
		/// The signal external command line args.
		/// </returns>
		bool SignalExternalCommandLineArgs(IList<string> args);

		#endregion
	}
}
