/*
 * Ein Eintrag einer Gruppe: Termin (Datum, evtl. Uhrzeit, evtl. Zeitraum bis ToDate) oder
 * Geburtstag. Eine Uhrzeit wird durch Sekunde = 1 gekennzeichnet (siehe EntryFileLineParser).
 * Ein Zeitraum wird von Group.AddEntry in Anfangs- und Ende-Eintrag geteilt (FromEntry, ToEntry,
 * LinkToPartner) und für das Schreiben durch CloneForWrite wieder zusammengefügt.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Media;

using Kalender1.Constants;
using Kalender1.Handler;
using Kalender1.Windows.ViewModel;

namespace Kalender1.Entities {
    /// <summary>
    /// Holds one calendar entry, either an appointment or a birthday, and renders it for the
    /// calendar row and for the entry file. A time of day is marked by a seconds value of 1, which
    /// HasTime, TimeStr and the file writer all test. A period is split into a begin copy and an
    /// end copy through FromEntry and ToEntry, which LinkToPartner links both ways. CloneForWrite
    /// merges a linked begin copy back into one period before writing. The static SortFor switches
    /// CompareTo for every instance between full date order and time-of-day order.
    /// </summary>
    public class Entry : IComparable {

        /// <summary>
        /// Kennung eines Eintrags (Datum mit Uhrzeit und Name), wird mit den Weckaufträgen gespeichert
        /// </summary>
        public struct IDStruct {
            public DateTime DateNTime { get; set; }
            public string Name { get; set; }

            /// <summary>
            /// With a null entry, both properties keep their default values: DateTime.MinValue and
            /// a null Name.
            /// </summary>
            public IDStruct(Entry pEntry) : this() {
                if (pEntry != null) {
                    DateNTime = pEntry.Date;
                    // The name is trimmed so that IDs still match after PadName has padded the
                    // name.
                    Name = pEntry.Name.Trim();
                }
            }
        }

        private const string BeginPrefix = "Anfang ";
        private const string EndPrefix = "Ende ";

        /// <summary>
        /// The invariant culture keeps file dates and times independent of the user's regional
        /// settings.
        /// </summary>
        private static readonly CultureInfo FILE_CULTURE = CultureInfo.InvariantCulture;

        /// <summary>
        /// This is static, so setting it changes every later comparison of every Entry; set it
        /// before sorting.
        /// </summary>
        public static SortFor SortFor { get; set; }

        public Group Group { get; set; }
        public DateTime Date { get; private set; }
        public DateTime ToDate { get; set; }
        public string Name { get; set; }
        public string Comment { get; set; }
        public int AlarmLevel { get; set; }
        public bool Deaktivated { get; set; }
        public Consts.TM TextmarkerValue { get; set; }

        public Entry PartnerEntry { get; set; }
        public bool IsBeginOfPeriod { get; private set; }
        public bool IsEndOfPeriod { get; private set; }

        /// <summary>
        /// Jahr der Anzeige (für das Alter bei Geburtstagen)
        /// </summary>
        public int DisplayYear { get; set; }

        public Entry(Group pGroup, DateTime pDate, DateTime pToDate, string pName, string pComment, int pAlarmLevel, Consts.TM pTextmarkerValue) {
            Group = pGroup;
            Date = pDate;
            ToDate = pToDate;
            Name = pName ?? string.Empty;
            Comment = pComment ?? string.Empty;
            AlarmLevel = pAlarmLevel;
            TextmarkerValue = pTextmarkerValue;
            // The display year defaults to the current year; CalRowStr uses it to compute birthday
            // ages.
            DisplayYear = DateTime.Now.Year;
        }

        /// <summary>
        /// AlarmLevel -1 and TM.None mean no alarm level and no own textmarker; ToCalFileLine
        /// writes neither for these values.
        /// </summary>
        public Entry(Group pGroup, DateTime pDate, DateTime pToDate, string pName, string pComment)
            : this(pGroup, pDate, pToDate, pName, pComment, -1, Consts.TM.None) {
        }

        public bool HasTime {
            // For example, 14:30:01 counts as timed, while 14:30:00 and 00:00:00 count as date
            // only.
            get { return Date.Second == 1; }
        }

        public bool IsBirthday {
            get { return Group != null && Group.Kind == Group.Kinds.Birthday; }
        }

        public string TimeStr {
            get { return HasTime ? Date.ToString("H:mm", FILE_CULTURE) : string.Empty; }
        }

        public string NameWithBeginEndPrefix {
            get { return IsBeginOfPeriod ? BeginPrefix + Name : IsEndOfPeriod ? EndPrefix + Name : Name; }
        }

        public string PeriodName {
            get { return Name.Trim(); }
        }

        /// <summary>
        /// Text in der Kalenderzeile: Geburtstag mit Alter im Anzeigejahr, Termin mit Uhrzeit
        /// </summary>
        public string CalRowStr {
            get {
                if (IsBirthday) {
                    // For example, display year 2024 and birth year 1990 give 34. In the birth
                    // year or earlier, no age is appended.
                    int age = DisplayYear - Date.Year;
                    // The group sign is put before the name unless HideBdPrefix is set, and that
                    // switch applies to every row.
                    string prefix = CalRowVM.HideBdPrefix ? string.Empty : Group.GroupSign + ": ";
                    return prefix + Name.Trim() + (age > 0 ? " (" + age + ")" : string.Empty);
                }
                return (HasTime ? TimeStr + " " : string.Empty) + NameWithBeginEndPrefix.Trim();
            }
        }

        /// <summary>
        /// Wirksamer Textmarker: die eigene Farbe, sonst (nicht gesetzt) die der Gruppe.
        /// NotSet = keine Markierung.
        /// </summary>
        public Consts.TM TextmarkerResult {
            get {
                // An own color wins. Any other own value except NotSet and None means explicitly
                // unmarked and blocks the group's color. Only NotSet or None fall back to the
                // group's color, and only if that is a color.
                if (IsColor(TextmarkerValue)) return TextmarkerValue;
                if (TextmarkerValue != Consts.TM.NotSet && TextmarkerValue != Consts.TM.None) return Consts.TM.NotSet;
                return Group != null && IsColor(Group.TextmarkerValue) ? Group.TextmarkerValue : Consts.TM.NotSet;
            }
        }

        public Brush Background {
            get {
                Consts.TM tm = TextmarkerResult;
                // NotSet is drawn with the brush for Normal; every other value indexes
                // TextmarkerColors directly by its number.
                return Consts.TextmarkerColors[(int)(tm == Consts.TM.NotSet ? Consts.TM.Normal : tm)];
            }
        }

        public IDStruct ID {
            get { return new IDStruct(this); }
        }

        // ----------------------------------------------------------------- Zeitraum
        public Entry FromEntry() {
            // The begin copy keeps Date and drops ToDate, since MinValue means no period. It
            // copies all other data, including Deaktivated, and is flagged so
            // NameWithBeginEndPrefix adds BeginPrefix.
            Entry e = new Entry(Group, Date, DateTime.MinValue, Name, Comment, AlarmLevel, TextmarkerValue);
            e.Deaktivated = Deaktivated;
            e.IsBeginOfPeriod = true;
            return e;
        }

        public Entry ToEntry() {
            // The end copy takes ToDate as its own Date, so it sorts and shows on the period's
            // last day.
            Entry e = new Entry(Group, ToDate, DateTime.MinValue, Name, Comment, AlarmLevel, TextmarkerValue);
            e.Deaktivated = Deaktivated;
            e.IsEndOfPeriod = true;
            return e;
        }

        public void LinkToPartner(Entry pPartner) {
            PartnerEntry = pPartner;
            // Links both ways; passing null clears only this entry's link.
            if (pPartner != null) pPartner.PartnerEntry = this;
        }

        public Entry Clone() {
            // This is a shallow copy, so Group and PartnerEntry point to the same objects as in
            // the original.
            return (Entry)MemberwiseClone();
        }

        /// <summary>
        /// Kopie zum Schreiben: ein Anfangs-Eintrag wird mit seinem Ende wieder zum Zeitraum
        /// </summary>
        public Entry CloneForWrite() {
            Entry e = Clone();
            // Only a linked begin copy is merged. Its ToDate is taken from the partner's current
            // Date, so an end half that was moved writes its new date. Any other entry is returned
            // as a plain clone.
            if (IsBeginOfPeriod && PartnerEntry != null) {
                e.ToDate = PartnerEntry.Date;
                e.IsBeginOfPeriod = false;
                e.PartnerEntry = null;
            }
            return e;
        }

        public void PadName(int pLen) {
            Name = Name.PadRight(pLen);
        }

        // ----------------------------------------------------------------- Datei
        /// <summary>
        /// Zeile der Eintragsdatei, so wie EntryFileLineParser sie liest:
        /// Termin "d.m.yyyy [h:mm] [- d.m.yyyy [h:mm]] Betreff [# Kommentar] [#* A=n TM=n]",
        /// Geburtstag "Name (auf pMaxNameLen aufgefüllt) d.m.yyyy [# Kommentar] [#* A=n TM=n]".
        /// Deaktivierte Einträge werden zu Kommentarzeilen ("#x").
        /// </summary>
        public string ToCalFileLine(int pMaxNameLen) {
            StringBuilder sb = new StringBuilder();
            // Deactivated entries get the "#x " prefix, so the written line is a comment line.
            if (Deaktivated) sb.Append("#x ");

            if (IsBirthday) {
                sb.Append(Name.Trim().PadRight(pMaxNameLen)).Append("  ").Append(FileDateStr(Date, false));
            }
            else {
                sb.Append(FileDateStr(Date, HasTime));
                // MinValue marks no period. The end's time is written only when its seconds value
                // is 1, the same rule HasTime uses for Date.
                if (ToDate != DateTime.MinValue)
                    sb.Append(" - ").Append(FileDateStr(ToDate, ToDate.Second == 1));
                sb.Append("  ").Append(Name.Trim().PadRight(pMaxNameLen));
            }

            if (Comment.Length > 0)
                sb.Append("  ").Append(EntryFileLineParser.CommentTag).Append(Comment);

            string ctrl = string.Empty;
            if (AlarmLevel != -1)
                ctrl = "A=" + AlarmLevel;
            // Own colors are written as their number, and any other explicit value is written as
            // Normal's number. For example, AlarmLevel 2 with a color gives "A=2 TM=n"; with
            // AlarmLevel -1 and TM NotSet, no control part is written.
            if (TextmarkerValue != Consts.TM.NotSet && TextmarkerValue != Consts.TM.None)   // ausdrücklich ohne Farbe -> Normal
                ctrl += (ctrl.Length > 0 ? " " : string.Empty) + "TM=" + (int)(IsColor(TextmarkerValue) ? TextmarkerValue : Consts.TM.Normal);
            if (ctrl.Length > 0)
                sb.Append("  ").Append(EntryFileLineParser.CtrlStrTag).Append(" ").Append(ctrl);

            // TrimEnd removes the name padding when no comment or control part follows it.
            return sb.ToString().TrimEnd();
        }

        private static string FileDateStr(DateTime pDt, bool pWithTime) {
            return pDt.ToString(pWithTime ? "d.M.yyyy H:mm" : "d.M.yyyy", FILE_CULTURE);
        }

        private static bool IsColor(Consts.TM pTm) {
            return pTm >= Consts.TM.Yellow && pTm <= Consts.TM.Gray;
        }

        // ----------------------------------------------------------------- Sortierung
        public int CompareTo(object pOther) {
            Entry other = pOther as Entry;
            if (other == null) return 1;
            // In tooltip mode the date is ignored, so 9:00 on any day sorts before 14:00 on any
            // other day.
            int cmp = SortFor == SortFor.Tooltips
                        ? Date.TimeOfDay.CompareTo(other.Date.TimeOfDay)
                        : Date.CompareTo(other.Date);
            // Equal times or dates are ordered by the untrimmed name.
            return cmp != 0 ? cmp : string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }
    }
}
