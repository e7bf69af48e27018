/*
 * Looks up a translated text in the WPF application's resources by key, optionally replacing
 * placeholders #1 to #3 with the given strings in order. Each overload falls back to the key in
 * angle brackets, so a missing translation stays visible.
 */
using System;
using System.Windows;

namespace Kalender1.Utilities
{
    // Translation Get
    public static class TG
    {
        public static string get(string pKey)
        {
            string resource = null;
            try
            {
                // FindResource throws when the key is absent; the exception is swallowed, and a
                // non-string resource also yields null through 'as'.
                resource = Application.Current.FindResource(pKey) as string;
            }
            catch (Exception) { }
            return resource != null ? resource : "<" + pKey + ">";
        }

        public static string get(string pKey, string pInsertStr1)
        {
            string resource = null;
            try
            {
                resource = Application.Current.FindResource(pKey) as string;
            }
            catch (Exception) { }
            // Example: a resource 'Datei #1 fehlt' with 'a.txt' gives 'Datei a.txt fehlt'; when
            // lookup fails, the insert text does not appear.
            return resource != null ? resource.Replace("#1", pInsertStr1) : "<" + pKey + ">";
        }

        public static string get(string pKey, string pInsertStr1, string pInsertStr2)
        {
            string resource = null;
            try
            {
                resource = Application.Current.FindResource(pKey) as string;
            }
            catch (Exception) { }
            return resource != null ? resource.Replace("#1", pInsertStr1).Replace("#2", pInsertStr2) : "<" + pKey + ">";
        }

        public static string get(string pKey, string pInsertStr1, string pInsertStr2, string pInsertStr3)
        {
            string resource = null;
            try
            {
                resource = Application.Current.FindResource(pKey) as string;
            }
            catch (Exception) { }
            return resource != null ? resource.Replace("#1", pInsertStr1).Replace("#2", pInsertStr2).Replace("#3", pInsertStr3) : "<" + pKey + ">";
        }
    }
}
