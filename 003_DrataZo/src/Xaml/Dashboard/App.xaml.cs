/*
 * Defines XML-serializable data shapes for an app's creator and content rating. Each string field
 * starts as an empty string, so the properties never return null unless a caller sets null. The
 * XmlElement, XmlAttribute and XmlArray attributes map each property to a child element, an "id"
 * attribute or a wrapped list.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DrataZo.Xaml.Dashboard
{
    [Serializable]
    public class AppCreator
    {
        string m_username = "";

        string m_id = "";

        [XmlElement(ElementName = "username")]
        public string UserName
        {
            get { return m_username; }
            set { m_username = value; }
        }

        [XmlAttribute(AttributeName = "id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }
    }

    [Serializable]
    public class AppContentRating
    {
        string m_id = "";
        /// <summary>
        /// The list starts empty rather than null, so RatingList can be read and added to before
        /// any value is assigned.
        /// </summary>
        List<AppRatingLevel> m_ratingList = new List<AppRatingLevel>();

        [XmlAttribute(AttributeName = "id")]
        public string Id
        {
            get { return m_id; }
            set { m_id = value; }
        }

        /// <summary>
        /// The list serializes as one contentRating wrapper element holding a ratingLevel element
        /// for each item.
        /// </summary>
        [XmlArray(ElementName = "contentRating")]
        [XmlArrayItem(ElementName = "ratingLevel")]
        public List<AppRatingLevel> RatingList
        {
            get { return m_ratingList; }
            set { m_ratingList = value; }
        }
    }
}
