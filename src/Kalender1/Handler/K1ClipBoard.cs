/*
 * Holds the most recently copied entries for the whole program through static members, together
 * with the start date of the area they came from.
 */
using System;
using System.Collections.Generic;
using Kalender1.Entities;

namespace Kalender1.Handler
{
    // Zwischenablage von K1
    internal static class K1ClipBoard
    {
        public static Boolean IsEmpty { get { return _entryBuffer.Count == 0; } }
        public static DateTime SourceAreaStartDate { get { return _sourceAreaStartDate; } }
        public static List<Entry> EntryBuffer { get { return _entryBuffer; } }
        static private DateTime _sourceAreaStartDate;
        static private List<Entry> _entryBuffer;

        static K1ClipBoard()
        {
            // Stays at the earliest possible date until the first Copy.
            _sourceAreaStartDate = DateTime.MinValue.Date;        // Kopierzeitraum von
            _entryBuffer = new List<Entry>(0);
        }

        /// <summary>
        /// Replaces the earlier contents rather than appending, storing each entry as returned by
        /// its Clone; the list object stays the same one that EntryBuffer hands out.
        /// </summary>
        public static void Copy(List<Entry> pEntriesToCopy, DateTime pSourceAreaStartDate)
        {
            _entryBuffer.Clear();
            foreach (Entry entr in pEntriesToCopy)
                _entryBuffer.Add(entr.Clone());

            _sourceAreaStartDate = pSourceAreaStartDate;
        }
   }
}
