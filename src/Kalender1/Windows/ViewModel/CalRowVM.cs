/*
 * Represents one calendar day row in a WPF calendar view. It holds the day's holidays, entries,
 * period colors and moon markers, and exposes them as bound properties that raise PropertyChanged
 * when they change. A row is first built by the constructor, and then ClearEntries must run before
 * anything reads the holidays, because _holidays stays null until then. After that, AddEntry and
 * AddPeriodColorIdx fill the row, SetCalRowTextsAndColors turns it into EntryTbl text blocks, and
 * SetTooltipText builds the tooltip once. The moon dates are static and shared by all rows, so
 * rows need to be created in ascending date order for the full and new moon markers to advance.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;

namespace Kalender1.Windows.ViewModel
    {
    /// <summary>
    /// CompareTo orders rows by Date, so a collection of rows can be sorted chronologically.
    /// </summary>
    public class CalRowVM : INotifyPropertyChanged, IComparable
        {
        private DateTime _dt;
        private List<Holiday> _holidays;
        /// <summary>
        /// A Heavy clear replaces this instance instead of clearing it, so a reference read earlier
        /// no longer reflects the row.
        /// </summary>
        public ObservableCollection<EntryTbl> _dayTbls;
        private string _rightAlignedText;
        private string _toolTipText;
        private bool _isFree;
        private bool _isPrioHigh;
        private bool _hasCollision;
        private SolidColorBrush _dayNbrForeground;
        private int _isInPeriodCnt;
        private List<Entry> _entries;
        private List<string> _entryStrs;
        private List<string> _periodNames;
        private double _entryFontSize;
        /// <summary>
        /// Each value indexes Consts.GroupBgScbs, or Consts.GroupBgOverlapScbs when several periods
        /// cover the day; there is one value per covering period.
        /// </summary>
        private List<int> _periodColorIdxs;
        private bool _isPossibleDropAim;
        private Visibility _fullMoonVisibility;
        private Visibility _newMoonVisibility;

        /// <summary>
        /// Shared by every row: when a row's date matches, the constructor moves the date forward
        /// by one synodic month so a later row can match the next phase.
        /// </summary>
        public static DateTime NextFullMoonDT;
        public static DateTime NextNewMoonDT;

        public event PropertyChangedEventHandler PropertyChanged;

        public DateTime Date
            {
            get { return _dt; }
            }
        public string DayNbr
            {
            get { return _dt.Day.ToString(); }
            }
        public string DayTxt
            {
            get { return Consts.DayShortNames[(int)_dt.DayOfWeek]; }
            }
        public string DayTxtFull
            {
            get { return Consts.DayNames[(int)_dt.DayOfWeek]; }
            }
        /// <summary>
        /// Only EntryBackground is notified, because the collision flag affects nothing else that
        /// is bound.
        /// </summary>
        public bool HasCollision
            {
            get { return _hasCollision; }
            set
                {
                _hasCollision=value;
                PropChanged("EntryBackground");
                }
            }
        public ObservableCollection<EntryTbl> DayTbls
            {
            get { return _dayTbls; }
            }
        public Visibility FullMoonVisibility
            {
            get { return _fullMoonVisibility; }
            private set
                {
                _fullMoonVisibility=value;
                PropChanged("FullMoonVisibility");
                }
            }
        public Visibility NewMoonVisibility
            {
            get { return _newMoonVisibility; }
            private set
                {
                _newMoonVisibility=value;
                PropChanged("NewMoonVisibility");
                }
            }
        public string RightAlignedText
            {
            get { return _rightAlignedText; }
            set
                {
                _rightAlignedText=value;
                PropChanged("RightAlignedText");
                }
            }
        /// <summary>
        /// Relies on ClearEntries having loaded _holidays; before that the field is null.
        /// </summary>
        public string HolidayText
            {
            get { return _holidays.Count>0 ? _holidays[0].Name : string.Empty; }
            }
        public bool IsFree
            {
            get { return _isFree; }
            }
        public int IsInPeriodCnt
            {
            get { return _isInPeriodCnt; }
            set
                {
                _isInPeriodCnt=value;
                PropChanged("EntryBackground");
                }
            }
        public List<Entry> Entries
            {
            get { return _entries; }
            }
        public List<string> EntryStrs
            {
            get { return _entryStrs; }
            }
        public List<string> PeriodNames
            {
            get { return _periodNames; }
            }
        /// <summary>
        /// The brush is picked by a fixed order of precedence: drop target, today (if shown),
        /// collision, Sunday, free holiday, high-priority holiday, periods, marked Saturday, then
        /// the default. For example, a Sunday inside a period shows the Sunday brush, and a day in
        /// periods with indices 1 and 3 uses GroupBgOverlapScbs[3].
        /// </summary>
        public Brush EntryBackground
            {
            get
                {
                if(_isPossibleDropAim)
                    return Consts.IsPossibleDropAimColor;
                if(_dt.Date==Global.Today && Global.ShowToday)
                    return Consts.TodayLgb;
                if(_hasCollision)
                    return Consts.CollisionScb;
                if(_dt.Date.DayOfWeek==DayOfWeek.Sunday)
                    return Consts.SundayScb;
                if(_isFree)
                    return Consts.HolidayLgb;
                if(_isPrioHigh)
                    return Consts.SaturdayScb;
                if(_periodColorIdxs.Count>0)
                    {
                    if(_periodColorIdxs.Count==1)
                        {
                        // A Saturday inside a single period with color index 0 keeps the Saturday
                        // brush instead of that period's color.
                        if(_dt.Date.DayOfWeek==DayOfWeek.Saturday && Consts.MarkSaturdays && _periodColorIdxs[0]==0)
                            return Consts.SaturdayScb;
                        return Consts.GroupBgScbs[_periodColorIdxs[0]];
                        }
                    return Consts.GroupBgOverlapScbs[_periodColorIdxs.Max()];
                    }
                if(Consts.MarkSaturdays && _dt.Date.DayOfWeek==DayOfWeek.Saturday)
                    return Consts.SaturdayScb;
                return Consts.EvenYearDayBgScb;
                }
            }
        public Brush DayNbrForeground
            {
            get { return _dayNbrForeground; }
            // The value is cast to SolidColorBrush, so any other Brush type throws
            // InvalidCastException.
            set
                {
                _dayNbrForeground=(SolidColorBrush)value;
                PropChanged("DayNbrForeground");
                }
            }
        /// <summary>
        /// Raises no change notification, so a change after binding is not pushed to the view.
        /// </summary>
        public double EntryFontSize
            {
            get { return _entryFontSize; }
            set { _entryFontSize=value; }
            }
        public FontWeight DayFontWeight
            {
            get { return _dt.Date==Global.Today ? FontWeights.Bold : FontWeights.Normal; }
            }
        public string ToolTipText
            {
            get { return _toolTipText; }
            set
                {
                _toolTipText=value;
                PropChanged("ToolTipText");
                PropChanged("ToolTipVisibility");
                }
            }
        public Visibility ToolTipVisibility
            {
            get { return !string.IsNullOrEmpty(_toolTipText) ? Visibility.Visible : Visibility.Hidden; }
            }
        /// <summary>
        /// Returns the row itself, so a binding can reach the view model object.
        /// </summary>
        public CalRowVM Tag
            {
            get { return this; }
            }
        public bool IsPossibleDropAim
            {
            get { return _isPossibleDropAim; }
            set
                {
                _isPossibleDropAim=value;
                PropChanged("EntryBackground");
                }
            }
        public static bool IsBigFont { get; set; }
        public static bool HideBdPrefix { get; set; }

        /// <summary>
        /// Starts with empty lists and collapsed moon markers; _holidays is not loaded here.
        /// </summary>
        public CalRowVM(DateTime pDt)
            {
            _dt=pDt;
            _dayTbls=new ObservableCollection<EntryTbl>();
            RightAlignedText=string.Empty;
            HasCollision=false;
            _isInPeriodCnt=0;
            _entries=new List<Entry>();
            _toolTipText=string.Empty;
            _entryStrs=new List<string>();
            _periodNames=new List<string>();
            _periodColorIdxs=new List<int>();
            _isPrioHigh=false;
            _entryFontSize=12d;
            _isPossibleDropAim=false;
            _newMoonVisibility=Visibility.Collapsed;
            _fullMoonVisibility=Visibility.Collapsed;
            // Only one marker is possible per row, and the full moon is checked first; only the
            // matched phase's date is advanced.
            if(Global.BasicSetup.ShowMoonPhases)
                {
                if(NextFullMoonDT.Date==_dt.Date)
                    {
                    _fullMoonVisibility=Visibility.Visible;
                    NextFullMoonDT+=Consts.SynodischerMonatTS;
                    }
                else if(NextNewMoonDT.Date==_dt.Date)
                    {
                    _newMoonVisibility=Visibility.Visible;
                    NextNewMoonDT+=Consts.SynodischerMonatTS;
                    }
                }
            }

        /// <summary>
        /// Finds an insert position by scanning from the start. A period begin goes before the
        /// first end marker with the same name; a period end goes before the first begin marker
        /// with another name; a birthday goes before the first period marker. A timed entry passes
        /// ordinary entries whose Date is not later and stops at a later time, a birthday or a
        /// marker. An untimed entry stops at the first timed entry, birthday or marker. For
        /// example, in [untimed A, 10:00, birthday B], a 09:00 entry goes at index 1.
        /// </summary>
        public void AddEntry(Entry pE)
            {
            int insertIdx=0;
            int cnt=_entries.Count;
            if(pE.IsBeginOfPeriod)
                {
                while(insertIdx!=cnt && !(_entries[insertIdx].IsEndOfPeriod && _entries[insertIdx].Name==pE.Name))
                    insertIdx++;
                }
            else if(pE.IsEndOfPeriod)
                {
                while(insertIdx!=cnt && !(_entries[insertIdx].IsBeginOfPeriod && _entries[insertIdx].Name!=pE.Name))
                    insertIdx++;
                }
            else if(pE.Group.Kind==Group.Kinds.Birthday)
                {
                while(insertIdx!=cnt && !_entries[insertIdx].IsBeginOfPeriod && !_entries[insertIdx].IsEndOfPeriod)
                    insertIdx++;
                }
            else if(pE.HasTime)
                {
                while(insertIdx!=cnt && !_entries[insertIdx].IsBeginOfPeriod && !_entries[insertIdx].IsEndOfPeriod
                      && _entries[insertIdx].Group.Kind!=Group.Kinds.Birthday && !(_entries[insertIdx].Date>pE.Date))
                    insertIdx++;
                }
            else
                {
                while(insertIdx!=cnt && !_entries[insertIdx].IsBeginOfPeriod && !_entries[insertIdx].IsEndOfPeriod
                      && _entries[insertIdx].Group.Kind!=Group.Kinds.Birthday && !_entries[insertIdx].HasTime)
                    insertIdx++;
                }
            // _entryStrs mirrors _entries index for index, and SetCalRowTextsAndColors pairs them
            // by position.
            _entries.Insert(insertIdx,pE);
            pE.DisplayYear=_dt.Year;
            EntryStrs.Insert(insertIdx,pE.CalRowStr);
            }

        public void RemoveEntry(Entry pE)
            {
            _entries.Remove(pE);
            }

        /// <summary>
        /// Reloads holidays for the date and resets all per-day state. Light clears the existing
        /// collection in place so bound views see the removals; Heavy hands out a new collection.
        /// </summary>
        public void ClearEntries(EntryClearMode pEntryClearMode)
            {
            _holidays=HdsOfYears.GetHolidays(_dt);
            Holiday holiday=_holidays.Count>0 ? _holidays[0] : null;
            // A Sunday counts as free even when it has no holiday.
            _isFree=(holiday!=null && holiday.IsFree) || _dt.Date.DayOfWeek==DayOfWeek.Sunday;
            _isPrioHigh=holiday!=null && holiday.Priority==HolidayPriorityEn.High;
            if(pEntryClearMode==EntryClearMode.Light)
                _dayTbls.Clear();
            else
                _dayTbls=new ObservableCollection<EntryTbl>();
            DayNbrForeground=_isFree ? Consts.SundayFgColor : Consts.NormalForegroundColor;
            RightAlignedText=string.Empty;
            _entries.Clear();
            _entryStrs.Clear();
            _periodNames.Clear();
            HasCollision=false;
            _periodColorIdxs.Clear();
            IsInPeriodCnt=0;
            // Null, not empty, marks the tooltip as not yet built; SetTooltipText does nothing
            // while the value is non-null.
            ToolTipText=null;
            }

        /// <summary>
        /// Returns whether the calendar-week label was written; it returns true when writing was
        /// not requested.
        /// </summary>
        public bool SetCalRowTextsAndColors(bool pDoWriteCalWeek)
            {
            bool calWeekWritten=true;
            // A day without entries shows its holidays instead, in the order HdsOfYears returned
            // them.
            if(_entries.Count==0)
                {
                foreach(Holiday holiday in _holidays)
                    {
                    _dayTbls.Add(new EntryTbl(holiday.Name,
                                              holiday.IsFree ? Consts.SundayFgColor : Consts.NotImportantScb,
                                              Brushes.Transparent,
                                              (holiday.IsFree || holiday.Priority==HolidayPriorityEn.High) ? FontWeights.Bold : FontWeights.Normal,
                                              FontStyles.Normal,
                                              _dayTbls.Count==0));
                    }
                // Here the entry count is always 0, so only the holiday and month conditions
                // decide.
                if(pDoWriteCalWeek)
                    calWeekWritten=WriteCalWeekIfAllowed(_entries.Count);
                return calWeekWritten;
                }

            int entryIdx=0;
            foreach(Entry entry in _entries)
                {
                _dayTbls.Add(new EntryTbl(_entryStrs[entryIdx],
                                          Consts.GroupFgColors[entry.Group.GroupFgColorIdx],
                                          entry.Background,
                                          entry.Group.IsBold ? FontWeights.Bold : FontWeights.Normal,
                                          entry.Group.IsWritable ? FontStyles.Italic : FontStyles.Normal,
                                          _dayTbls.Count==0));
                entryIdx++;
                }

            // Counts entries, not distinct groups, so two entries from the same ShowCollision
            // group already mark a collision.
            int collisionCnt=Entries.Select(e => e.Group).Count(g => g.ShowCollision);
            if(collisionCnt>1)
                HasCollision=true;

            if(pDoWriteCalWeek)
                calWeekWritten=WriteCalWeekIfAllowed(_entryStrs.Count);
            return calWeekWritten;
            }

        private bool WriteCalWeekIfAllowed(int pCountEntries)
            {
            // With a big font or more than 6 months shown, maxEntries is 0 and holiday days are
            // excluded, so "KW n" appears only on empty non-holiday rows. For example, with 12
            // months a row with one entry gets no label. With 6 months and a normal font, a row
            // with one entry still gets one, even on a holiday.
            int maxEntries=(IsBigFont || Global.CalUserStartSetup.CntMonths>6) ? 0 : 1;
            if(pCountEntries<=maxEntries && (_holidays.Count==0 || Global.CalUserStartSetup.CntMonths<=6))
                {
                DateUtils.CalendarWeek calWeek=DateUtils.GetGermanCalendarWeek(_dt);
                RightAlignedText="KW " + calWeek.Week;
                return true;
                }
            return false;
            }

        /// <summary>
        /// A row with no color index added keeps the non-period background.
        /// </summary>
        public void AddPeriodColorIdx(int pPeriodColorIdx)
            {
            _periodColorIdxs.Add(pPeriodColorIdx);
            PropChanged("EntryBackground");
            }

        /// <summary>
        /// Built once per ClearEntries cycle. Timed and untimed entries are aligned in columns,
        /// holiday and "today" lines go on top, and period names go at the end.
        /// </summary>
        public void SetTooltipText()
            {
            if(ToolTipText!=null)
                return;
            if(Entries.Count==0 && PeriodNames.Count==0)
                return;
            StringBuilder sb=new StringBuilder();
            sb.AppendLine();
            if(Entries.Count>0)
                {
                // The time column is the longest TimeStr plus 2, capped at 10 characters. For
                // example, "10:30" gives 7, so untimed entries are indented 7 spaces to line up
                // with timed ones.
                int maxTimeLen=Entries.Max(p => p.TimeStr.Length);
                if(maxTimeLen>0)
                    maxTimeLen+=2;
                string spaces="          ";
                string indentNoTimeOfDay=spaces.Substring(0,Math.Min(maxTimeLen,spaces.Length));
                int maxEnNamLen=Entries.Max(p => p.CalRowStr.Length);
                int maxGrNamLen=Entries.Max(p => p.Group.Name.Length);
                List<string> lines=new List<string>();
                foreach(Entry entry in Entries)
                    lines.Add(EntryToolTipLine(entry,indentNoTimeOfDay,maxEnNamLen,maxGrNamLen));
                // Both lines are inserted at index 0, so the today line ends up above the holiday
                // line.
                if(_holidays.Count>0)
                    lines.Insert(0,"  " + _holidays[0].Name);
                if(_dt==Global.Today)
                    lines.Insert(0,"  " + TG.get("Gen_Today"));
                foreach(string line in lines)
                    sb.AppendLine(line);
                }
            // Period names are listed even when the day has no entries; the first AppendLine
            // leaves a leading blank line.
            foreach(string periodName in PeriodNames)
                sb.AppendLine("  " + periodName + "  ");
            ToolTipText=sb.ToString();
            }

        /// <summary>
        /// Builds one tooltip line: the indent, the time for timed Termin entries, the entry name
        /// padded to the longest name plus 5, the group label padded to the longest group name plus
        /// 7, and then the comment.
        /// </summary>
        private string EntryToolTipLine(Entry e, string pIndentNoTimeOfDay, int pMaxEnNamLen, int pMaxGrNamLen)
            {
            string indent=e.HasTime ? string.Empty : pIndentNoTimeOfDay;
            StringBuilder sb=new StringBuilder("  " + indent);
            if(e.Group.Kind==Group.Kinds.Termin)
                {
                if(e.HasTime)
                    sb.Append(PrivoVan.Util.ShortTimeStringLZ(e.Date) + "  ");
                sb.Append(e.NameWithBeginEndPrefix.PadRight(pMaxEnNamLen+5));
                }
            else
                sb.Append(e.CalRowStr.PadRight(pMaxEnNamLen+5));
            sb.Append((TG.get("Gen_GroupAbbr") + ": " + e.Group.Name).PadRight(pMaxGrNamLen+7));
            // The comment starts at this column. Each "#|" in the comment becomes a line break
            // padded to commentPos+2 characters, which is the 2-character newline plus commentPos
            // spaces on Windows. For example, with commentPos 40 the continuation text starts in
            // column 40.
            int commentPos=sb.Length;
            if(!string.IsNullOrEmpty(e.Comment))
                sb.Append(e.Comment.Replace("#|","  " + Environment.NewLine.PadRight(commentPos+2)));
            sb.Append("  ");
            return sb.ToString();
            }

        private void PropChanged(string pPropertyName)
            {
            if(PropertyChanged!=null)
                PropertyChanged(this,new PropertyChangedEventArgs(pPropertyName));
            }

        /// <summary>
        /// A null or non-row argument compares as equal (0) instead of throwing.
        /// </summary>
        public int CompareTo(object other)
            {
            CalRowVM otherRow=other as CalRowVM;
            return otherRow!=null ? Date.CompareTo(otherRow.Date) : 0;
            }

        /// <summary>
        /// One TextBlock per entry or holiday. Every block except the first starts with a gray
        /// diamond separator, so the blocks read as one line when shown side by side.
        /// </summary>
        public class EntryTbl : TextBlock
            {
            public EntryTbl(string pText, Brush pEntryForeground, Brush pEntryBackground, FontWeight pEntryFontWeight, FontStyle pEntryFontStyle, bool pIsFirst)
                {
                if(!pIsFirst)
                    Inlines.Add(new SeparatorRun());
                Run run=new Run(pText);
                run.Foreground=pEntryForeground;
                run.Background=pEntryBackground;
                run.FontWeight=pEntryFontWeight;
                run.FontStyle=pEntryFontStyle;
                Inlines.Add(run);
                }

            private class SeparatorRun : Run
                {
                public SeparatorRun()
                    {
                    Text=" ♦ ";
                    Foreground=new SolidColorBrush(Color.FromRgb(64,64,64));
                    FontStyle=FontStyles.Normal;
                    }
                }
            }

        public enum EntryClearMode
            {
            Light=0,
            Heavy=1
            }
        }
    }
