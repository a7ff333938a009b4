/*
 * Presents a game's actor tags as toggles over one actor's tag text, which is a tab-delimited list
 * stored in a TextAttribute. Each ActorTag checks or edits membership of its own tag by splitting
 * the text into a list, changing it and joining it back. ActorTagManagerViewModel creates one
 * ActorTag per game tag, except the localized "All", and all of them share the same attribute, so
 * each toggle rewrites the same text.
 */
using DrataZo.GameObjects.Attributes;
using DrataZo.Undo;
using DrataZo.Utility;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DrataZo.Xaml.ViewModel.Library
{
  public class ActorTag
  {
    private readonly TextAttribute m_actorTags;
    private readonly string        m_tag;

    public ActorTag( string tag, TextAttribute actorTags )
    {
      m_tag        = tag;
      m_actorTags = actorTags;
    }

    public Boolean IsSet
    {
      get
      {
        // A whole tag of the tab-delimited text, so a tag contained in a longer tag is not set.
        return ( UtilityMethods.TabDelimitedToList( m_actorTags.Text ).Contains( m_tag ) );
      }

      set
      {
        // Setting true appends the tag at the end of the list, so the order in the text is the
        // order in which tags were turned on.
        if( value )
        {
          {
            String         tagString = m_actorTags.Text;
            List<String> tags      = UtilityMethods.TabDelimitedToList( tagString );
            
            // If the helper returns null, or the tag is already there, the text is left unchanged.
            if( tags != null && !tags.Contains( m_tag ) )
            {
              tags.Add( m_tag );
              m_actorTags.Text = UtilityMethods.ListToTabDelimited( tags );
            }
          }
        }
        else
        {
          {
            String         tagString = m_actorTags.Text;
            List<String> tags      = UtilityMethods.TabDelimitedToList( tagString );

            if( tags != null )
            {
              // List.Remove drops only the first match, and the text is rewritten even when the
              // tag was absent.
              tags.Remove( m_tag );
              m_actorTags.Text = UtilityMethods.ListToTabDelimited( tags );
            }
          }
        }
      }
    }

    public String Tag
    {
      get { return m_tag; }
    }
  }

  public class ActorTagManagerViewModel : CategoryViewModel
  {
    private ObservableCollection<ActorTag>     m_actorTags;
    private readonly TextAttribute             m_tags;

    public ActorTagManagerViewModel( TextAttribute tags ) 
    {
      m_tags = tags;
      CreateViewModel();
    }

    private void CreateViewModel()
    {
      // With no game tags, m_actorTags stays null and ActorTags returns null.
      if( ProjectManager.Instance.Game.ActorTags == null )
      {
        return;
      }

      ObservableCollection<ActorTag> viewModels = new ObservableCollection<ActorTag> ();

      List<String> tagInfo = new List<String>(m_tags.Text.Split('\t'));
      tagInfo.Remove( UtilityMethods.ToLocalizedString("All") );
      foreach( String tag in ProjectManager.Instance.Game.ActorTags )
      {
        //for some reason, game is returning "all" as a tag
        if( tag != UtilityMethods.ToLocalizedString("All") )
        {
          // Every ActorTag gets the same attribute instance, so each reads the others' changes on
          // its next IsSet get.
          ActorTag actorTag = new ActorTag( tag, m_tags );
          {
            viewModels.Add( actorTag );
          }
        }
      }

      m_actorTags = viewModels;
    }

    public ObservableCollection<ActorTag> ActorTags
    {
      get { return m_actorTags; }
      set { m_actorTags = value; }
    }
  }
}
