/*
 * Finds calendar entries whose name, or optionally comment, contains a search text. A Searcher
 * holds its options and list, and Search scans that list or, when it is null, every entry of every
 * group in CalendarStarter.CalEntryData, returning matches in scan order.
 */
using Kalender1.Constants;
using Kalender1.Entities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kalender1.Handler
{
    public class Searcher
    {
        private String _searchText;
        private Boolean _optionIsCaseSensitive;
        private Boolean _optionCommentsToo;
        private List<Entry> _entriesToCheck;

        public Searcher(string pSearchText, Boolean pOptionCaseSensitive, Boolean pOptionCommentsToo,
                        List<Entry> pEntriesToCheck)
        {
            _searchText = pSearchText;
            _optionIsCaseSensitive = pOptionCaseSensitive;
            _optionCommentsToo = pOptionCommentsToo;
            _entriesToCheck = pEntriesToCheck;
        }

        public List<Entry> Search()
        {
            List<Entry> retFoundEntries = new List<Entry>();
                                    
            // When not case sensitive, both sides are lowered: "Arzt" then matches "Zahnarzt", but
            // with case sensitivity it does not. An empty search text matches every entry, because
            // Contains of an empty string is true.
            string searchTextICase = _optionIsCaseSensitive ? _searchText : _searchText.ToLower();

            Boolean found;
            string s;
            if (_entriesToCheck == null)
            {
                foreach (Group g in CalendarStarter.CalEntryData.Groups)
                {
                    foreach (Entry e in g.Entries)
                    {
                        s = _optionIsCaseSensitive ? e.Name : e.Name.ToLower();
                        found = s.Contains(searchTextICase);
                        // The comment is read only after the name fails, so an entry matching in
                        // both fields is added once.
                        if (!found && _optionCommentsToo)
                        {
                            s = _optionIsCaseSensitive ? e.Comment : e.Comment.ToLower();
                            found = s.Contains(searchTextICase);
                        }
                        if (found)
                            retFoundEntries.Add(e);
                    }
                }
            }
            else
                foreach (Entry e in _entriesToCheck)
                {
                    s = _optionIsCaseSensitive ? e.Name : e.Name.ToLower();
                    found = s.Contains(searchTextICase);
                    // Same test as in the group scan above, applied to the caller's list.
                    if (!found && _optionCommentsToo)
                    {
                        s = _optionIsCaseSensitive ? e.Comment : e.Comment.ToLower();
                        found = s.Contains(searchTextICase);
                    }
                    if (found) 
                        retFoundEntries.Add(e);
                }
            return retFoundEntries;
        }

        public enum SearchRange { All, Group }
    }
}
