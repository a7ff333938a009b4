/*
 * GameLocalOnly is the Game subclass used for local projects and is serialized with "game" as its
 * XML root. It exposes two version strings as XML attributes, both stored in inherited fields. Its
 * Dispose override makes sure the base cleanup runs only once.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization;
using DrataZo.IO;
using DrataZo.Localization;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Xml.Schema;

namespace DrataZo.GameObjects
{
    /// <summary>
    /// Game only class for non-cloud local projects.
    /// </summary>
    [Serializable, XmlRoot("game")]
    public class GameLocalOnly : Game
    {
        /// <summary>
        /// Prevents accidental Double Destructs
        /// </summary>
        private bool m_disposed = false;

        /// <summary>
        /// Destructor
        /// </summary>
        ~GameLocalOnly()
        {
            // Passing false is how the dispose pattern marks a call that comes from the finalizer.
            Dispose(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_disposed)
                return;

            // The flag is set before the base call, so a second or re-entrant call returns early.
            m_disposed = true;
            base.Dispose(disposing);
        }

        [XmlAttribute]
        public string GSCVersion
        {
            // The value is stored in the inherited m_gscVersion field.
            get { return m_gscVersion; }
            set { m_gscVersion = value; }
        }

        [XmlAttribute]
        public string PGFVersion
        {
            get { return m_pgfVersion; }
            set { m_pgfVersion = value; }
        }
    }
}
