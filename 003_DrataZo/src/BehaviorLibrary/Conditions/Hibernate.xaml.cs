using System.Windows;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Utility;

namespace DrataZo.BehaviorLibrary.Conditions
{
	/// <summary>
	/// Interaction logic for Hibernate.xaml
	/// </summary>
	partial class Hibernate 
	{
		#region Constructor
		/// <summary>
		/// Constructor for Hibernate
		/// </summary>
		public Hibernate()
		{
			// The XAML holds only an empty panel, so this only builds that tree.
			InitializeComponent();
		}
		#endregion
	}
}
