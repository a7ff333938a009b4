/*
 * Builds per-tag checkbox models for one actor and keeps the actor's tag list in sync with them.
 * The converter takes a collection of tag strings and an Attribute, and returns a new collection
 * of TagStateViewModel objects, one per tag except the localized "All" entry. Each model is bound
 * to the Actor found two path levels above the attribute. Setting ActorContext reads the actor's
 * Tags into Flag. Changing Flag afterwards adds the tag to, or removes it from, that same Tags
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using DrataZo.GameObjects;
using DrataZo.GameObjects.Attributes;
using DrataZo.Utility;
using Attribute = DrataZo.GameObjects.Attributes.Attribute;
using ContentControl = System.Windows.Controls.ContentControl;

namespace DrataZo.Xaml.Controls
{
  public class TagListToViewModelListConverter : IMultiValueConverter
  {
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // Both bound values must be of the expected types; otherwise UnsetValue is returned, so the
      // binding treats the result as having no value.
      if (values[0] is ObservableCollection<string> && values[1] is Attribute)
      {
        ObservableCollection<string> tags = values[0] as ObservableCollection<string>;
        Attribute localTag = (values[1]) as Attribute;
        // The actor is the attribute's grandparent in the path; if that object is not an Actor,
        // actorContext is null.
        Actor actorContext = localTag.PathParent.PathParent as Actor;
        ObservableCollection<TagStateViewModel> stateModels = new ObservableCollection<TagStateViewModel>();
        foreach(string tag in tags)
        {
          // Compared against the localized text of "All", so that pseudo-tag gets no checkbox
          // model.
          if(tag.Equals(UtilityMethods.ToLocalizedString("All")) == false)
          {
            // Flag starts at false, which is its default, so no change callback runs before
            // ActorContext is assigned.
            TagStateViewModel model = new TagStateViewModel() { Tag = tag, Flag = false };
            // Assigned after Tag so the ActorContext callback can read Tag and set Flag from the
            // actor's current tags.
            model.ActorContext = actorContext;
            stateModels.Add(model);
          }
        }
        return stateModels;
      }
      else
      {
        return DependencyProperty.UnsetValue;
      }
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  public class TagStateViewModel : DependencyObject
  {
    public static readonly DependencyProperty TagProperty = DependencyProperty.Register("Tag", typeof(string), typeof(TagStateViewModel), new UIPropertyMetadata(string.Empty));
    public string Tag
    {
      get { return (string)GetValue(TagProperty); }
      set { SetValue(TagProperty, value); }
    }

    public static readonly DependencyProperty FlagProperty = DependencyProperty.Register("Flag", typeof(bool), typeof(TagStateViewModel), new UIPropertyMetadata(false, new PropertyChangedCallback(Flag_PropertyChanged)));
    public bool Flag
    {
      get { return (bool)GetValue(FlagProperty); }
      set { SetValue(FlagProperty, value); }
    }

    static void Flag_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // True adds the tag only if it is absent, so no duplicates arise; false removes it only if
      // present; a null or empty Tag changes nothing.
      if (e.NewValue != null && e.NewValue != DependencyProperty.UnsetValue)
      {
        bool isTrue = (bool)e.NewValue;
        TagStateViewModel context = sender as TagStateViewModel;
        var tags = context.ActorContext.Tags;
        if (context.Tag != null && context.Tag != string.Empty)
        {
          if (isTrue)
          {
            if (tags.Contains(context.Tag) == false)
            {
              tags.Add(context.Tag);
            }
          }
          else if(tags.Contains(context.Tag))
          {
            tags.Remove(context.Tag);
          }
        }
      }
      
    }

    public static readonly DependencyProperty ActorContextProperty = DependencyProperty.Register("ActorContext", typeof(Actor), typeof(TagStateViewModel), new UIPropertyMetadata(null, new PropertyChangedCallback(ActorContext_PropertyChanged)));
    public Actor ActorContext
    {
      get { return (Actor)GetValue(ActorContextProperty); }
      set { SetValue(ActorContextProperty, value); }
    }

    static void ActorContext_PropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Only mirrors membership into Flag. If Flag changes, its callback writes back the same
      // membership, which leaves Tags as it was.
      if (e.NewValue != null && e.NewValue != DependencyProperty.UnsetValue)
      {
        Actor actor = e.NewValue as Actor;
        TagStateViewModel context = sender as TagStateViewModel;
        if (context.Tag != null && context.Tag != string.Empty)
        {
          var tags = actor.Tags;
          if (tags.Contains(context.Tag))
          {
            context.Flag = true;
          }
          else
          {
            context.Flag = false;
          }
        }
      }
    }
  }
}
