using DrataZo.GameObjects.Behaviors;
using DrataZo.Undo;
using DrataZo.Utility;
using System.Windows;
using System.Windows.Controls;
using Condition = DrataZo.GameObjects.Behaviors.Condition;

namespace DrataZo.BehaviorLibrary.Conditions
{
	public partial class StringExpression : UserControl
	{
		private SubjectPredicate m_lhsPredicate;
		private Predicate m_rhsPredicate;

		public SubjectPredicate LHSPredicate
		{
			get
			{
				if (DataContext != null)
				{
					// Reading this property also writes: an operand that is not text is replaced
					// with a copy of the cached text operand, so binding this panel converts the
					// condition.
					// A text operand is cached instead, and is restored if the type changes later.
					if ((DataContext as Condition).SubjectPredicate.Type != "string")
					{
						(DataContext as Condition).SubjectPredicate = (SubjectPredicate)m_lhsPredicate.DeepClone();
					}
					else
					{
						m_lhsPredicate = (DataContext as Condition).SubjectPredicate;
					}
				}
				return m_lhsPredicate;
			}
			set
			{
				m_lhsPredicate = value;
			}
		}

		public Predicate RHSPredicate
		{
			get
			{
				if (DataContext != null)
				{
					// Same swap for the right operand. DataContext must be a Condition, or the
					// cast yields null and this throws.
					if ((DataContext as Condition).Predicate.Type != "string")
					{
						(DataContext as Condition).Predicate = m_rhsPredicate.DeepClone();
					}
					else
					{
						m_rhsPredicate = (DataContext as Condition).Predicate;
					}
				}
				return m_rhsPredicate;
			}
			set
			{
				m_rhsPredicate = value;
			}
		}

		public StringExpression()
		{
			InitializeComponent();
			// Default operands are loaded inside IgnoreChanges, so building the panel records no
			// undo step.
			using (UndoManager.IgnoreChanges())
			{
				m_rhsPredicate = DrataZo.Serializer.ReadXmlResource<Predicate>("BehaviorLibrary/AttributeConditionPredicateXML/String.xml");
				m_lhsPredicate = DrataZo.Serializer.ReadXmlResource<SubjectPredicate>("BehaviorLibrary/AttributeConditionPredicateXML/StringSubject.xml");
			}
		}

		private void StringCombo_Loaded(object sender, RoutedEventArgs e)
		{
			var combo = sender as ComboBox;
			// Loaded comes again each time the view is shown; the items are added once.
			if (combo.Items.Count > 0)
			{
				return;
			}
			// Keep this order; each negation mirrors the entry four places earlier.
			combo.Items.Add(UtilityMethods.ToLocalizedString("contains"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("begins with"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("ends with"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("is"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("does not contain"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("does not begin with"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("does not end with"));
			combo.Items.Add(UtilityMethods.ToLocalizedString("is not"));
		}
	}
}
