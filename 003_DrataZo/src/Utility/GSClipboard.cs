/*
 * Keeps copied data in a static in-process DataObject and puts only a small serializable tag on
 * the system clipboard. GetDataObject returns the in-process data while that tag is still there.
 * Once something else has replaced the tag, it returns the system clipboard's own content.
 */
using System;
using System.Windows;

namespace DrataZo.Utility
{
    public static class GSClipboard
    {
        private static DataObject msClippedData = new DataObject();
        private static GSClipboardTag msClipboardTag = new GSClipboardTag();

        public static void Clear()
        {
            msClippedData = new DataObject();
            Clipboard.Clear();
        }

        public static bool ContainsData()
        {
            // Only the in-process data is checked, not the system clipboard.
            string[] formats = msClippedData.GetFormats();
            return formats != null && formats.Length > 0;
        }

        public static bool ContainsData(string format)
        {
            if (format == null)
                return false;

            string[] formats = msClippedData.GetFormats();
            if (formats == null)
                return false;

            foreach (string clippedFormat in formats)
            {
                if (format.Equals(clippedFormat))
                    return true;
            }

            return false;
        }

        // returns the in-app data when the system clipboard still holds our tag
        public static IDataObject GetDataObject()
        {
            IDataObject data = Clipboard.GetDataObject();
            if (data.GetDataPresent(typeof(GSClipboardTag)))
                return msClippedData;

            return data;
        }

        public static void SetDataObject(object data)
        {
            // Clear runs first so the new data lands in a fresh object. Passing false keeps the
            // tag on the clipboard only while the application runs.
            Clear();
            msClippedData.SetData(data);
            Clipboard.SetDataObject(msClipboardTag, false);
        }
    }

    [Serializable]
    internal class GSClipboardTag
    {
        private int foo;

        public GSClipboardTag()
        {
        }
    }
}
