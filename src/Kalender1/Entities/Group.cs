/*
 * A named calendar group that holds entries, display settings and sharing flags. A header such as
 * "G: Anna" splits into a group sign and a pure name, and a sign makes the group a birthday group.
 * Periods are stored as two linked begin and end entries, so adding, replacing and removing keep
 * the pair together, and removal also deletes reminders through Global.AlarmJobs.
 * CreateDisplayEntries turns the entries into sorted display rows and marks the next upcoming one.
 * ApplyCalUserSetup pulls colours and flags from the saved user setup by display name.
 */
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Handler;
using System;
using System.Linq;
using System.Collections.Generic;

namespace Kalender1.Entities {
    public class Group {
        public enum Kinds { Birthday, Termin, UnKnown };

        /// <summary>
        /// Header prefixes for the two group kinds, each made of a sign followed by ":".
        /// </summary>
        public static string[] KIND_TAGS = { Consts.BirthDayGroupSign + ":", Consts.EventGroupSign + ":" };
        private static char[] SPLIT_CHARS = new char[] { ' ' };

        private const Boolean NOT_PUBLIC = false;


        private string _name;
        private string _groupSign;
        private Kinds _kind;
        private List<Entry> _entries;
        private List<string> _commentLines;
        private Consts.TM _textmarkerValue;

        public string Name
        {
            get
            {
                // IsShared is tested first, so a group that is both shared and own gets "**", not
                // "***". The marker only appears when IsPublic is set.
                string ownMarker = IsShared ? "**" : IsOwn ? "***" : IsPublic ? "*" : string.Empty;
                // Example: a public own group named "Team" with no user-given name shows
                // "Team***". A group that is not public returns the bare name even if IsShared is
                // set.
                return IsPublic ?
                    ((PublGrFiInfo != null && !string.IsNullOrEmpty(PublGrFiInfo.GroupNameByUser) )
                            ? (PublGrFiInfo.GroupNameByUser + ownMarker)
                            : (_name + ownMarker))
                        :  _name;
            }
        }
        /// <summary>
        /// nur für Group.Kinds.Birthday
        /// </summary>
        public string GroupSign {
            // Empty for appointment groups. A birthday group without a parsed sign falls back to
            // Consts.BirthDayGroupSign.
            get { return Kind == Kinds.Birthday ? (_groupSign != null ? _groupSign : Consts.BirthDayGroupSign) : string.Empty; }
            set { _groupSign = value; }
        }
        public string NamePure {
            get { return _name; }
        }
        public string NameWithPrefix
        {
            get { return Kind == Kinds.Birthday ? GroupSign + ": " + Name : Name; }
        }
        public int GroupFgColorIdx { get; set; }
        public int GroupBgColorIdx { get; set; }
        public bool IsBold { get; set; }
        public bool IsSelected { get; set; }
        public bool ShowCollision { get; set; }

        /// <summary>
        /// Returns a copy, so callers cannot change the list through it; CommentLines, by contrast,
        /// exposes the live list.
        /// </summary>
        public Entry[] Entries { get { return _entries.ToArray(); } }
        public List<string> CommentLines { get { return _commentLines; } }

        public PublicGroupFileInfo PublGrFiInfo { get; set; }
        public string Author { get; set; }

        public Kinds Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }
        public bool IsPublic { get; set; }
        public bool IsOwn { get; set; }
        public bool IsShared { get; set; }
        public bool IsWritable
        {
            // False only for a public group by another author that is not shared. Example:
            // IsPublic true, IsOwn false, IsShared false gives false; setting IsShared makes it
            // true.
            get { return !(IsPublic && !IsOwn) || IsShared; }
        }

        public bool IsDiskGroup
        {
            get { return PublGrFiInfo != null && !PublGrFiInfo.IsInternetFile; }
        }
        public bool IsNetGroup
        {
            get { return PublGrFiInfo != null && PublGrFiInfo.IsInternetFile; }
        }

        public string ErrorText { get; private set; }
        public int AlarmLevel { get; set; }

        public bool IsOutlookGroup { get; set; }
        public bool EntriesLoaded { get; set; }
        public Consts.TM TextmarkerValue { get { return _textmarkerValue; } set { _textmarkerValue = value; } }

        public Group(String pName, Kinds pKind, Boolean pIsPublic, Boolean pIsShared, String pAuthor, int pAlarmLevel) {
            _name = GetPureName(pName);
            _groupSign = GetGroupSign(pName);
            IsPublic = pIsPublic;
            IsShared = pIsShared;
            // Ownership means the author string equals the current Windows user name exactly.
            IsOwn = pAuthor == Environment.UserName;
            // A parsed sign forces Birthday even if pKind says otherwise; Termin and UnKnown
            // without a sign both become Termin, so UnKnown never survives construction.
            _kind = _groupSign != null || pKind == Kinds.Birthday ? Kinds.Birthday : Kinds.Termin;
            _entries = new List<Entry>();
            _commentLines = new List<string>();
            GroupFgColorIdx = 0;
            GroupBgColorIdx = 0;
            IsBold = false;
            IsSelected = false;
            ShowCollision = false;
            PublGrFiInfo = null;
            Author = pAuthor;
            AlarmLevel = pAlarmLevel;
            IsOutlookGroup = false;
            EntriesLoaded = true;
            _textmarkerValue = Consts.TM.NotSet;
        }

        /// <summary>
        /// The shorter constructors chain down to this one and end with AlarmLevel -2.
        /// </summary>
        public Group(String pName, Kinds pKind, Boolean pIsPublic, Boolean pIsCommon, String pAuthor)
            : this(pName, pKind, pIsPublic, pIsCommon, pAuthor, -2) {
        }

        public Group(String pName, Kinds pKind, Boolean pIsPublic, Boolean pIsCommon)
            : this(pName, pKind, pIsPublic, pIsCommon, String.Empty) { }

        public Group(String pName, Kinds pKind, Boolean pIsPublic) : this(pName, pKind, pIsPublic, false) { }

        public Group(String pName, Kinds pKind) : this(pName, pKind, Group.NOT_PUBLIC) { }

        public Group(String pName) : this(pName, Kinds.UnKnown) { }

        public override string ToString() {
            string prefix = Kind == Kinds.Birthday ? (GroupSign + ": "): "";
            return prefix + Name;
        }

        public void AddEntry(Entry pE) {
            // For a period, pE gets its Group set but is not stored itself; only its two derived
            // halves are added.
            pE.Group = this;
            // A ToDate of DateTime.MinValue means a single date rather than a period.
            if (pE.ToDate == DateTime.MinValue) {
                _entries.Add(pE);
            } else {
                // create 2 new Entries
                Entry fromEntry = pE.FromEntry();
                Entry toEntry = pE.ToEntry();
                // link them to each other
                fromEntry.LinkToPartner(toEntry);
                // and add both to our own list
                _entries.Add(fromEntry);
                _entries.Add(toEntry);
            }
        }

        public bool RemoveEntry(Entry pEntry) {
            // Reminders are deleted by ID even when the entry is not in this group; the return
            // value only reports the list removal.
            Global.AlarmJobs.DeleteEntryReminders(pEntry.ID);
            return _entries.Remove(pEntry);
        }
        /// <summary>
        /// löscht angegebenen Eintrag, falls es ein Zeitraum ist, wird wird auch der andere (Ende,Anfang)-Eintrag gelöscht.
        /// </summary>
        /// <param name="pEntry">zu löschende Eintrag</param>
        /// <returns>true-> ok, false->nicht existiert</returns>
        public bool RemoveEntryPlus(Entry pEntry) {
            // Without this step, deleting one half of a period would leave its partner behind in
            // the list with live reminders.
            if (pEntry.IsBeginOfPeriod || pEntry.IsEndOfPeriod) {
                Entry twinEntry = pEntry.PartnerEntry;
                if ( twinEntry != null) {
                    _entries.Remove(twinEntry);
                    Global.AlarmJobs.DeleteEntryReminders(twinEntry.ID);
                }
            }
            Global.AlarmJobs.DeleteEntryReminders(pEntry.ID);
            return _entries.Remove(pEntry);
        }

        // replace entry pEntry with new entry and return true, if replacing was successful, otherwise return false
        public bool ReplaceEntry(Entry pOldEntry, Entry pNewEntry) {
            bool retValue = false;
            int idx = _entries.IndexOf(pOldEntry);
            if (idx >= 0) {
                pNewEntry.Group = this;
                // if new entry has period set then make 2 entries from
                if (pNewEntry.ToDate == DateTime.MinValue) {
                    // Replaced in place, so the position is kept, and the old entry's partner link
                    // moves to the new entry on both sides.
                    _entries[idx] = pNewEntry;
                    pNewEntry.PartnerEntry = pOldEntry.PartnerEntry;
                    if (pOldEntry.PartnerEntry != null) {
                        pOldEntry.PartnerEntry.PartnerEntry = pNewEntry;
                    }
                } else {
                    // create 2 new Entries
                    Entry fromEntry = pNewEntry.FromEntry();
                    Entry toEntry = pNewEntry.ToEntry();

                    // link them to each other
                    fromEntry.LinkToPartner(toEntry);
                    // and add both to our own list
                    _entries.Add(fromEntry);
                    _entries.Add(toEntry);
                    // The halves are appended at the end before the old entry is removed by index,
                    // so idx still points at the old entry when RemoveAt runs.
                    _entries.RemoveAt(idx);
                }
                retValue = true;
            }
            return retValue;
        }

        public void RemoveAllEntries() {
            // do not use: _entries.Clear();
            // use RemoveEntry because of reminders
            foreach (Entry e in _entries.ToArray()) {
                RemoveEntry(e);
            }

        }

        public void ClearEntries() {
            // Unlike RemoveAllEntries, this leaves any reminders in place.
            _entries.Clear();
        }

        public void SortTermine() {
            // The sort order is a static setting on Entry, so it must be set before Sort and
            // affects every other sort of entries too.
            Entry.SortFor = SortFor.EntryFile;
            if (Kind == Kinds.Termin) 
                _entries.Sort();
        }

        public DisplayEntry[] CreateDisplayEntries(int pDisplayYear, SortBy pSortBy, SortDir pSortDir) {
            List<DisplayEntry> dispEntries = new List<DisplayEntry>();

            if (_entries.Count > 0) {
                // The width is taken over all entries, deactivated ones included, so that names
                // line up in the display.
                int maxNameWithBeginEndPrefixLen = _entries.Max(e => e.NameWithBeginEndPrefix.Length);
                foreach (Entry entry in _entries) {
                    if (entry.Deaktivated) continue;
                    DisplayEntry de = new DisplayEntry(entry, pDisplayYear, pSortBy, pSortDir, _kind,maxNameWithBeginEndPrefixLen);
                    if ( ! string.IsNullOrEmpty(de.DisplayText))
                        dispEntries.Add(de);
                }
                dispEntries.Sort();
                // mark next event 
                bool nextIsMarked = false;
                DateTime today = DateTime.Now;
                // Marking happens only for ascending date order in the current year. Example: on
                // 15 March an entry on 15 March is not next, but one on 20 March is; once one is
                // found, later rows are left untouched.
                if (pSortBy == SortBy.Datum && pSortDir == SortDir.Up && pDisplayYear == today.Year) {
                    foreach (DisplayEntry de in dispEntries) {
                        if (!nextIsMarked) {
                            de.isNext = de.Entry.Date.Month == today.Month ?
                                de.Entry.Date.Day > today.Day :
                                de.Entry.Date.Month > today.Month;
                            if (de.isNext ) nextIsMarked = true;
                        }
                    }
                }
            }
            return dispEntries.ToArray();

        }

        /// <summary>
        /// Add blanks till all Names are as long as the longest one.
        /// </summary>
        public void PadNamesToMaxName() {
            int maxLen = 0;
            foreach (Entry e in _entries) {
                // Names are trimmed first so that earlier padding does not inflate the maximum.
                e.Name = e.Name.Trim();
                if (e.Name.Length > maxLen) maxLen = e.Name.Length;
            }
            foreach (Entry e in _entries) {
                e.PadName(maxLen);
            }
        }
        public void AddCommentLine(string commentLine) {
            _commentLines.Add(commentLine);
        }

        public void Rename(string pUserGroupName) {
            if (string.IsNullOrEmpty(pUserGroupName)) return;
            // Public groups and empty input are ignored. A birthday group re-parses the sign from
            // the new header and falls back to the default sign.
            if (!IsPublic) {
                if (Kind == Kinds.Termin) {
                    _name = pUserGroupName;
                } else {
                    _name = GetPureName(pUserGroupName);
                    _groupSign = Group.GetGroupSign(pUserGroupName);
                    if ( _groupSign == null ) {
                        _groupSign = Consts.BirthDayGroupSign;
                    }
                }
                
            }
        }

        public bool WriteToFile() {
            // Only public, writable groups are written. PublGrFiInfo must then be non-null,
            // because its Path is read.
            if (!IsPublic || !IsWritable) return false;
            EntryFile ef = new EntryFile(PublGrFiInfo.Path, IsPublic, IsShared);
            return ef.Write(this);
        }

        public void SetOutlookFlag(string pOutlookGroupName) {
            // Compares the display Name, so a public group's marker or user-given name takes part
            // in the match.
            IsOutlookGroup = Name == pOutlookGroupName;
        }

        public void ApplyCalUserSetup(bool pIsSelected) {
            int idx = 0;
            bool found = false;
            // Linear search over the parallel setup arrays by display name; the same index is used
            // in each array.
            while (!found && (idx != Global.CalUserStartSetup.AllGroupNames.Length)) {
                found = Global.CalUserStartSetup.AllGroupNames[idx] == Name;
                if (!found) idx++;
            }
            if (found) {
                GroupFgColorIdx = Global.CalUserStartSetup.FgColorIdxs[idx];
                GroupBgColorIdx = Global.CalUserStartSetup.BgColorIdxs[idx];
                IsBold = Global.CalUserStartSetup.IsBold[idx];
                ShowCollision = Global.CalUserStartSetup.ShowCollision[idx];
                TextmarkerValue = (Consts.TM)Global.CalUserStartSetup.TextmarkerColorIdxs[idx];
            }
            // IsSelected is set even when no setup entry matches, in which case the colours stay
            // unchanged.
            IsSelected = pIsSelected;
        }

        public void Adapt(Group pOther) {
            Kind = pOther.Kind;
            ClearEntries();
            // Entries go through AddEntry, so each entry's Group now points at this group instead
            // of pOther.
            foreach (Entry entry in pOther.Entries) {
                AddEntry(entry);
            }
            EntriesLoaded = true;
            Author = pOther.Author;
            IsShared = pOther.IsShared;
            GroupFgColorIdx = pOther.GroupFgColorIdx;
            GroupBgColorIdx = pOther.GroupBgColorIdx;
            IsBold = pOther.IsBold;
            AlarmLevel = pOther.AlarmLevel;
            // Runs last, so a matching user setup overrides the colours and bold flag just copied
            // from pOther.
            ApplyCalUserSetup(IsSelected);
        }
        public static string GetPureName(string pGroupHeader) {
            if ( pGroupHeader == null ) return null;
            string pureName = pGroupHeader;
            int pos = pGroupHeader.IndexOf(":");
            // Splits only when the colon is at index 1 or 2 and is not the last character.
            // Example: "G: Anna" gives "Anna"; "Termin: x" and "G:" come back unchanged.
            if (pos > 0 && pos < (pGroupHeader.Length - 1) && pos < 3) {
                pureName = pGroupHeader.Substring(pos+1).Trim();
            }
            return pureName;
        }
        public static string GetGroupSign(string pGroupHeader) {
            if (pGroupHeader == null) return null;
            string groupSign = null;
            int pos = pGroupHeader.IndexOf(":");
            // Same rule as GetPureName: "G: Anna" gives "G", and anything else gives null.
            if (pos > 0 && pos < (pGroupHeader.Length -1) && pos < 3) {
                groupSign = pGroupHeader.Substring(0, pos).Trim();
            }
            return groupSign;
        }

        public static string GetNameWithPrefix(string pGroupName) {
            // Up to three passes shrink ": " to ":", then every ":" becomes ": ". Example: "G:
            // Anna" becomes "G: Anna", then "G:Anna", and finally "G: Anna".
            return pGroupName != null ?
                    pGroupName.Replace(": ", ":").Replace(": ", ":").Replace(": ", ":")
                        .Replace(":", ": ")
                : string.Empty ;
            
        }
    }
}
