using System;
using System.Windows.Data;
using DrataZo.Tables;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.Utility.Converters
{
	/// <summary>
	/// Between a table's name (shown) and the reference of its TableAttribute in the game's
	/// attributes (stored by behaviors and predicates, e.g. "game.attributes.&lt;table id&gt;").
	/// Either way an unknown value gives null.
	/// </summary>
	[ValueConversion(typeof(string), typeof(string))]
	public class TableToAttributeResourceConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			foreach (TableWrapper table in ProjectManager.Instance.Game.Tables)
			{
				string reference = TableReference(table);
				if (reference != null && reference == value as string)
				{
					return table.Name;
				}
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			foreach (TableWrapper table in ProjectManager.Instance.Game.Tables)
			{
				if (table.Name == value as string)
				{
					return TableReference(table);
				}
			}
			return null;
		}

		/// <summary>
		/// A table's Id is the Id of its TableAttribute in the game's attributes (Game.AddTable).
		/// </summary>
		private static string TableReference(TableWrapper table)
		{
			Attribute attribute = ProjectManager.Instance.Game.Attributes[table.Id];
			return attribute != null ? attribute.AttributeReference : null;
		}
	}
}
