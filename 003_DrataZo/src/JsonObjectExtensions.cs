using System;
using System.Collections.Generic;
using System.Globalization;

namespace DrataZo
{
    public static class JsonObjectExtensions
    {
        /// <summary>
        /// The value under the key as T (numbers and strings converted), or the fallback when the
        /// key is missing, null or not convertible.
        /// </summary>
        public static T GetValueOr<T>(this Dictionary<string, object> json, string key, T fallback)
        {
            object value;
            if (!json.TryGetValue(key, out value) || value == null)
            {
                return fallback;
            }
            if (value is T)
            {
                return (T)value;
            }
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
