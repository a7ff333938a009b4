using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;

namespace DrataZo.BehaviorLibrary.Behaviors
{
    /// <summary>
    /// One column row of ChangeRow and ChangeTableValue: the column to change (ColumnSelection)
    /// and its new value (ColumnValue) of one TableColumnAttribute, with + and - buttons. Edits of
    /// either are announced as the "Selection" or "Value" property.
    /// </summary>
    public partial class ColumnChanger : UserControl, INotifyPropertyChanged
    {
        private bool m_minusEnabled = true;

        /// <summary>
        /// A row for a new column, not yet held by any behavior.
        /// </summary>
        public ColumnChanger() : this(new TableColumnAttribute())
        {
        }

        /// <summary>
        /// A row for <paramref name="attribute"/>, a column the behavior already holds.
        /// </summary>
        public ColumnChanger(TableColumnAttribute attribute)
        {
            InitializeComponent();
            ColumnAttribute = attribute;
            using (UndoManager.IgnoreChanges())
            {
                if (attribute.ColumnSelection == null)
                {
                    attribute.ColumnSelection = new TextAttribute { Id = "selection", Text = "" };
                }
                if (attribute.ColumnValue == null)
                {
                    attribute.ColumnValue = new TextAttribute { Id = "value", Text = "" };
                }
            }
            attribute.ColumnSelection.PropertyChanged += (sender, e) => OnPropertyChanged("Selection");
            attribute.ColumnValue.PropertyChanged += (sender, e) => OnPropertyChanged("Value");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public event RoutedEventHandler PlusButtonClicked;

        public event RoutedEventHandler MinusButtonClicked;

        public TableColumnAttribute ColumnAttribute { get; private set; }

        public Attribute ColumnSelection
        {
            get { return ColumnAttribute.ColumnSelection; }
        }

        public Attribute ColumnValue
        {
            get { return ColumnAttribute.ColumnValue; }
        }

        /// <summary>
        /// The row's position among the rows, which is the column's index in the behavior.
        /// </summary>
        public int ColumnIndex { get; set; }

        public bool MinusEnabled
        {
            get { return m_minusEnabled; }
            set
            {
                m_minusEnabled = value;
                OnPropertyChanged("MinusEnabled");
            }
        }

        private void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        private void PlusButton_Click(object sender, RoutedEventArgs e)
        {
            if (PlusButtonClicked != null)
            {
                PlusButtonClicked(this, e);
            }
        }

        private void MinusButton_Click(object sender, RoutedEventArgs e)
        {
            if (MinusButtonClicked != null)
            {
                MinusButtonClicked(this, e);
            }
        }
    }
}
