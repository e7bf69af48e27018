/*
 * Zeile der Gruppenansicht (GroupTabsWdw) für einen Eintrag in einem Anzeigejahr, sortierbar nach
 * Datum, Alter oder Name. Ein leerer DisplayText heißt: im Anzeigejahr nicht zu zeigen
 * (Termin eines anderen Jahres, Geburtstag vor der Geburt).
 */
using System;

using Kalender1.Constants;

namespace Kalender1.Entities {
    /// <summary>
    /// Builds one row of the group view for an entry in a given display year and orders such rows.
    /// The constructor works out the sort date, the highlight flags and the fixed-width row text.
    /// If the entry does not belong to that year, it returns early, so DisplayText stays empty and
    /// the flags stay false. CompareTo orders rows by the sort mode and direction given to each
    /// row's constructor, so rows sorted together need the same settings.
    /// </summary>
    public class DisplayEntry : IComparable {
        private SortBy _sortBy;
        private SortDir _sortDir;
        private Group.Kinds _kind;
        private DateTime _sortDate;     // Datum im Anzeigejahr (Geburtstag) bzw. Termin

        public bool isCurrent;          // heute (rot)
        public bool isNext;             // nächster nach heute (blau), setzt Group
        public bool isRound;            // runder Geburtstag (grün)

        public Entry Entry { get; private set; }
        public string DisplayText { get; private set; }

        public DisplayEntry(Entry pEntry, int pDisplayYear, SortBy pSortBy, SortDir pSortDir, Group.Kinds pKind, int pMaxNameLen) {
            Entry = pEntry;
            _sortBy = pSortBy;
            _sortDir = pSortDir;
            _kind = pKind;
            DisplayText = string.Empty;
            DateTime today = DateTime.Now.Date;
            DateTime date = pEntry.Date;

            if (_kind == Group.Kinds.Birthday) {
                // Age in the display year. For example, born 1980 and display year 2024 gives 44.
                // A negative age means the year comes before the birth, and the row stays empty.
                int age = pDisplayYear - date.Year;
                if (age < 0) return;
                // 29.2. in Jahren ohne diesen Tag am 1.3.
                _sortDate = DateTime.IsLeapYear(pDisplayYear) || date.Month != 2 || date.Day != 29
                                ? new DateTime(pDisplayYear, date.Month, date.Day)
                                : new DateTime(pDisplayYear, 3, 1);
                // Only the date is compared. A birthday row is current only when its anniversary
                // in the display year is today, so it is never current for any other year.
                isCurrent = _sortDate == today;
                // Age 0, the birth year itself, is not round; 10, 20, 30 and so on are.
                isRound = age > 0 && age % 10 == 0;
                // The name is padded to pMaxNameLen and the age is left-padded to three places, so
                // the columns line up in a monospaced list.
                DisplayText = Consts.DayShortNames[(int)_sortDate.DayOfWeek] + " " + _sortDate.ToString("dd.MM.") + "   "
                            + pEntry.Name.Trim().PadRight(pMaxNameLen) + "  " + age.ToString().PadLeft(3)
                            + "   (" + date.ToString("dd.MM.yyyy") + ")";
            }
            else {
                // Appointments appear only in their own year. The begin and end halves of a period
                // are separate entries and are checked one by one.
                if (date.Year != pDisplayYear) return;
                _sortDate = date;
                isCurrent = date.Date == today;
                DisplayText = Consts.DayShortNames[(int)date.DayOfWeek] + " " + date.ToString("dd.MM.yyyy") + "  "
                            + pEntry.TimeStr.PadLeft(5) + "   " + pEntry.NameWithBeginEndPrefix.Trim();
            }
        }

        public int CompareTo(object pOther) {
            DisplayEntry other = (DisplayEntry)pOther;
            int cmp;
            switch (_sortBy) {
                // Birth dates are compared in reverse order, so with ascending direction the later
                // birth date, the younger person, comes first.
                case SortBy.Alter:      // jüngster zuerst
                    cmp = other.Entry.Date.CompareTo(Entry.Date);
                    break;
                case SortBy.Name:
                    cmp = string.Compare(Entry.Name.Trim(), other.Entry.Name.Trim(), StringComparison.CurrentCulture);
                    break;
                default:
                    cmp = _sortDate.CompareTo(other._sortDate);
                    break;
            }
            // Ties in any mode fall back to the untrimmed name, so two entries on the same date
            // appear alphabetically.
            if (cmp == 0)
                cmp = string.Compare(Entry.Name, other.Entry.Name, StringComparison.CurrentCulture);
            // Direction is applied after the tie-breaker, so Down also reverses the name order of
            // ties.
            return _sortDir == SortDir.Down ? -cmp : cmp;
        }
    }
}
