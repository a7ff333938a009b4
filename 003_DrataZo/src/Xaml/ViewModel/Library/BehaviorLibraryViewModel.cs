using DrataZo.GameObjects.Attributes;
using DrataZo.GameObjects.Behaviors;
using Condition = DrataZo.GameObjects.Behaviors.Condition;
using DrataZo.Undo;
using DrataZo.Utility;
using DrataZo.Xaml.ExpressionEditor;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;

namespace DrataZo.Xaml.ViewModel.Library
{
	/// <summary>
	/// Builds the behavior library shown as categories, one BehaviorTagViewModel per UXInfoType
	/// except Action and Function, with the network-playstogether category only for Pro users. Each
	/// category is a filtered ListCollectionView over shared static lists such as
	/// Behavior.AllBehaviors, Behavior.CustomBehaviors and Condition.AllConditions. Adding or
	/// removing a custom behavior changes the static list and then refreshes every category view so
	/// the filters run again. UserPropertyChanged adds or removes the network category when the
	/// user's Pro status changes. RootItems and Tags are two names for the same collection, and
	/// each setter raises change notices for both names.
	/// </summary>
	public class BehaviorLibraryViewModel : CategoryViewModel
	{
		public static DependencyProperty TagsProperty = DependencyProperty.Register("Tags", typeof(String), typeof(ReadOnlyCollection<BehaviorTagViewModel>));

		private BehaviorTagViewModel m_custom;

		private ObservableCollection<BehaviorTagViewModel> m_tags;

		public ObservableCollection<BehaviorTagViewModel> RootItems
		{
			get
			{
				return this.m_tags;
			}
			private set
			{
				this.m_tags = value;
				base.OnPropertyChanged("RootItems");
				base.OnPropertyChanged("Tags");
			}
		}

		public ObservableCollection<BehaviorTagViewModel> Tags
		{
			get
			{
				return this.m_tags;
			}
			private set
			{
				this.m_tags = value;
				base.OnPropertyChanged("Tags");
				base.OnPropertyChanged("RootItems");
			}
		}

		public BehaviorLibraryViewModel()
		{
			this.Tags = new ObservableCollection<BehaviorTagViewModel>();
			UXInfoType[] values = (UXInfoType[])Enum.GetValues(typeof(UXInfoType));
			for (int i = 0; i < values.Length; i++)
			{
				UXInfoType uXInfoType = values[i];
				switch (uXInfoType)
				{
					// Action behaviors are not a category of their own; the Persistent category's
					// filter also admits them.
					case UXInfoType.Action:
					case UXInfoType.Function:
						{
							break;
						}
					// The multiplayer behaviors are for Pro users only.
					case UXInfoType.NetworkPlaystogether:
						{
							if (User.Instance.IsPro)
							{
								this.Tags.Add(new BehaviorTagViewModel(uXInfoType));
							}
							break;
						}
					default:
						{
							this.Tags.Add(new BehaviorTagViewModel(uXInfoType));
							break;
						}
				}
			}
		}

		/// <summary>
		/// Refreshing the views makes them re-read their static source lists, which have already
		/// been changed by the caller.
		/// </summary>
		public override void Add()
		{
			this.RefreshTags();
			base.OnPropertyChanged("BehaviorTags");
		}

		public void AddCustomBehavior(Behavior container)
		{
			// Deep-cloned, so later edits to the behavior in the scene do not change the library
			// entry.
			Behavior behavior = container.DeepClone();
			// Info is cloned as well, so setting the display name and description does not change
			// the UXInfo shared with the original behavior.
			behavior.Info = behavior.Info.Clone() as UXInfo;
			// The library name comes from the behavior's "name" text attribute, so that attribute
			// is expected to exist and to be a TextAttribute.
			behavior.Info.DisplayName = (behavior.Attributes["name"] as TextAttribute).Text;
			behavior.Info.Description = "A custom behavior, created by the user. Custom behaviors can contain collections of preset behaviors that work together to accomplish specific functions or tasks.";
			Behavior.AddCustomBehavior(behavior);
			this.RefreshTags();
			base.OnPropertyChanged("BehaviorTags");
		}

		/// <summary>
		/// Only IsPro changes on a User are handled: the NetworkPlaystogether category is shown
		/// while the user is Pro, and removed otherwise.
		/// </summary>
		public void UserPropertyChanged(object sender, PropertyChangedEventArgs eventArgs)
		{
			if (!(sender is User))
			{
				return;
			}
			else
			{
				if (eventArgs.PropertyName != "IsPro")
				{
					return;
				}
				else
				{
					BehaviorTagViewModel behaviorTagViewModel = this.Tags.FirstOrDefault<BehaviorTagViewModel>((BehaviorTagViewModel item) => item.UxInfoType == UXInfoType.NetworkPlaystogether);
					// Adds or removes only when needed, so repeated IsPro notices with the same
					// value leave a single category or none.
					if (behaviorTagViewModel != null && !(sender as User).IsPro)
					{
						this.Tags.Remove(behaviorTagViewModel);
					}
					else if (behaviorTagViewModel == null && (sender as User).IsPro)
					{
						this.Tags.Add(new BehaviorTagViewModel(UXInfoType.NetworkPlaystogether));
					}
				}
			}
		}

		private void RefreshTags()
		{
			foreach (BehaviorTagViewModel mTag in this.m_tags)
			{
				mTag.Children.Refresh();
			}
		}

		public override void Remove(object item)
		{
			if (!(item is Behavior))
			{
				return;
			}
			else
			{
				// Removes from the static custom list; refreshing then drops the item from the
				// Custom category view.
				Behavior.DeleteCustomBehavior(item as Behavior);
				this.RefreshTags();
				base.OnPropertyChanged("BehaviorTags");
				return;
			}
		}

		public override void MoveItem(object source, object target)
		{
		}
	}

	public class BehaviorTagViewModel
	{
		private readonly ICollectionView m_children;

		private readonly String m_name;

		private readonly UXInfoType m_infoType;

		public ICollectionView Children
		{
			get
			{
				return this.m_children;
			}
		}

		public String Name
		{
			get
			{
				return this.m_name;
			}
		}

		public UXInfoType UxInfoType
		{
			get
			{
				return this.m_infoType;
			}
		}

		public BehaviorTagViewModel()
		{
			throw new Exception("This constructor is only for Design Time, do not use anywhere!");
		}

		public BehaviorTagViewModel(UXInfoType type)
		{
            IEnumerable<Behavior> behaviors;
            this.m_infoType = type;
			// Persistent is labelled "Behaviors" because its view also includes Action behaviors.
			if (type != UXInfoType.Persistent)
			{
				this.m_name = UtilityMethods.ToLocalizedString(type);
			}
			else
			{
				this.m_name = UtilityMethods.ToLocalizedString("Behaviors");
			}
            switch (type)
            {
                case UXInfoType.Condition:
                    {
                        this.m_children = new ListCollectionView(Condition.AllConditions);
                        (this.m_children as ListCollectionView).Filter = (object o) => (o as Condition).Info.Type == UXInfoType.Condition.ToString();
                        break;
                    }
                case UXInfoType.Function:
                    {
                        // Functions are not behaviors, so placeholder Behavior objects are built
                        // to carry each function's name and placeholder text for display. ToList
                        // takes a snapshot, so a later Refresh does not pick up new functions.
                        behaviors = from s in FunctionInfo.Functions
                                    select new Behavior()
                                    {
                                        Info = new UXInfo()
                                        {
                                            DisplayName = s.Data.Name,
                                            Type = UXInfoType.Function.ToString(),
                                            Description = s.Data.PlaceholderVariables
                                        }
                                    };
                        this.m_children = new ListCollectionView(behaviors.ToList<Behavior>());
                        break;
                    }
                case UXInfoType.Custom:
                    {
                        // Unfiltered view of the shared custom list; AddCustomBehavior and Remove
                        // refresh it after changing that list.
                        this.m_children = new ListCollectionView(Behavior.CustomBehaviors);
                        break;
                    }
                case UXInfoType.Network:
                case UXInfoType.NetworkPlaystogether:
                    {
                        this.m_children = new ListCollectionView(Behavior.AllBehaviors);
                        // The lambda captures type, so each of the two network categories shows
                        // only behaviors whose Info.Type names its own member.
                        this.m_children.Filter = (object obj) => (obj as Behavior).Info.Type == type.ToString();
                        break;
                    }
                case UXInfoType.Block:
                    {
                        this.m_children = new ListCollectionView(Behavior.AllBehaviors);
                        this.m_children.Filter = (object obj) => (obj as Behavior).Info.Type == type.ToString();
                        break;
                    }
                // Any type not matched in this switch leaves m_children null.
                case UXInfoType.Persistent:
                    {
                        this.m_children = new ListCollectionView(Behavior.AllBehaviors);
                        this.m_children.Filter = (object obj) => {
                            if ((obj as Behavior).Info.Type == type.ToString())
                            {
                                return true;
                            }
                            return (obj as Behavior).Info.Type == UXInfoType.Action.ToString();
                        };
                        break;
                    }
            }
		}
	}
}
