/*
 * Decides which calendar entries to remind the user of, shows them in a popup, and records the day
 * of the last check in a text file in the application directory. CheckAlarms is the entry point:
 * it sets the static _today, reads _lastCheckDate from the file, and may return early in
 * once-a-day mode. GetAlarmEntries then selects entries from the shared CalendarStarter data.
 * Afterwards CheckAlarms stores any "don't remind anymore" choices as entry levels and writes
 * today as the new check date. Other helpers turn alarm levels into display text and register a
 * daily Windows Task Scheduler task that starts the program with the "Autostart" argument.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using PrivoVan;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;
using Kalender1.Windows;
using TaskScheduler;

namespace Kalender1.Handler
{
    public class Reminding
    {
        public const string AlarmTag = "Alarm";
        /// <summary>
        /// An alarm level of LevelNever switches reminding off for the entry or group.
        /// GetAlarmEntries skips such entries, and CheckAlarms sets this level for entries the user
        /// dismissed for good.
        /// </summary>
        public const int LevelNever = -2;
        /// <summary>
        /// An entry level of LevelNotSet means the entry uses its group's level (see
        /// ActualAlarmLevel).
        /// </summary>
        public const int LevelNotSet = -1;
        public const int MaxLevel = 31;
        public const int MinDayCnt = 0; 
        public const int MaxDayCnt = 31; 
        public const int DaysFutureMax = 31; 
        public const double DaysPastMax = 31;

        private const string LastAlarmCheckDateFn = "K1_AlarmingLastCheckDate.txt";

        public enum StartModeEn { AtComputerStartup, AtProgramStartup, Never };

        /// <summary>
        /// Shared by CheckAlarms, ReadLastAlarmCheckDate and GetAlarmEntries. It must be set before
        /// the other two run; until then it holds DateTime.MinValue.
        /// </summary>
        private static DateTime _today;

        /// <summary>
        /// DateTime.MinValue means no usable last check. GetAlarmEntries then skips its catch-up
        /// test.
        /// </summary>
        private static DateTime _lastCheckDate;

        public class AlarmingSetup
        {
            public StartModeEn StartMode { get; set; }

            public AlarmingSetup() { }
        }

        public class AlarmEntry : IComparable<AlarmEntry>
        {
            private Entry _entry;
            private DateTime _today;

            /// <summary>
            /// Appointment ("Termin") entries use their stored date. Every other kind uses
            /// Util.BirthdayNearToday applied to the entry date and the day passed to the
            /// constructor.
            /// </summary>
            public DateTime Date
            {
                get
                {
                    if (_entry.Group.Kind == Group.Kinds.Termin)
                        return _entry.Date;
                    else
                        return Util.BirthdayNearToday(_entry.Date, _today);
                }
            }

            public string Text1
            {
                get
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(_entry.CalRowStr);
                    return sb.ToString();
                }
            }

            public string Text2
            {
                get { return "(" + TG.get("Gen_GroupAbbr") + ". " + _entry.Group.Name + ")"; }
            }

            public bool IsBirthday
            {
                get { return _entry.Group.Kind == Group.Kinds.Birthday; }
            }

            public Entry Entry
            {
                get { return _entry; }
            }

            /// <summary>
            /// Set through the popup. CheckAlarms turns it into AlarmLevel = LevelNever for the
            /// entry afterwards.
            /// </summary>
            public bool DontAlarmAnymore { get; set; }

            public AlarmEntry(Entry e, DateTime today)
            {
                _entry = e;
                _today = today;
                DontAlarmAnymore = false;
            }

            public int CompareTo(AlarmEntry pOther)
            {
                // Ascending by Date, so alarmEntries.Sort() in CheckAlarms lists the earliest
                // dates first.
                return Date > pOther.Date ? 1 : Date == pOther.Date ? 0 : -1;
            }
        }

        public enum RunCondition { Always, OnlyOnceADay };

        /// <summary>
        /// Copied from the popup's DoOpenCalendar after it closes. Left unchanged when no popup is
        /// shown.
        /// </summary>
        public static bool DoOpenCalendarAfterPopup { get; set; }

        public static void CheckAlarms(bool pShowEmptyMsgToo,
                                       bool pOnlyOnceADay)
        {
            _today = DateTime.Now.Date;
            _lastCheckDate = ReadLastAlarmCheckDate();
            // A missing or unreadable check file counts as "checked yesterday". Then
            // lastCheckBeforeToday is true, and a once-a-day run is not skipped.
            if (_lastCheckDate == DateTime.MinValue)
            {
                _lastCheckDate = _today - TimeSpan.FromDays(1);
            }
            bool lastCheckBeforeToday = _lastCheckDate < _today;

            // Example: if the file says today, a once-a-day call returns here without showing
            // anything and without rewriting the file.
            if (pOnlyOnceADay)
            {
                if(!lastCheckBeforeToday)
                    return;
            }

            // Tray mode means the program was auto-started but the calendar window itself is not
            // configured to open at computer start.
            bool isTrayMode = Global.CallMode == Global.CallModeEn.AutoStart
                              && !Global.CalendarOptions.AtComputerStart_DoStartCalendar;

            List<Reminding.AlarmEntry> alarmEntries = GetAlarmEntries(CalendarStarter.CalEntryData);
            ReminderPopup reminderPopup;
            if (alarmEntries.Count > 0)
            {
                alarmEntries.Sort();
                reminderPopup = new ReminderPopup(alarmEntries, isTrayMode);
                reminderPopup.ShowDialog();
                DoOpenCalendarAfterPopup = reminderPopup.DoOpenCalendar;
                foreach (AlarmEntry ae in alarmEntries)
                {
                    if (ae.DontAlarmAnymore)
                    {
                        // Marking DataChanged makes the write below happen only when at least one
                        // entry was changed here or the data was already flagged as changed.
                        ae.Entry.AlarmLevel = Reminding.LevelNever;
                        CalendarStarter.CalEntryData.DataChanged = true;
                    }
                }
                if (CalendarStarter.CalEntryData.DataChanged)
                    CalendarStarter.CalEntryData.WriteToEntryFile();
            }
            else
            {
                if (pShowEmptyMsgToo)
                {
                    // A null list tells the popup that nothing is due. This only happens when the
                    // caller asked for the empty message too.
                    reminderPopup = new ReminderPopup(null, isTrayMode);
                    reminderPopup.ShowDialog();
                    DoOpenCalendarAfterPopup = reminderPopup.DoOpenCalendar;
                }
            }
            // Reached after the popup, and also when nothing was due, so the next once-a-day call
            // on the same day returns early.
            WriteLastAlarmCheckDate(_today);
        }

        /// <summary>
        /// Gets from CalEntryData a list of alarm entries;
        /// 
        /// Condition:
        ///      - Group-Alarms only: if not the entry alarm level is not set
        ///      - the level of group of public groupas counts
        ///      - Level of an entry or group <> LevelNever(=-2)
        ///      - date within the level interval or
        ///        between a possible last check and today
        /// </summary>
        public static List<AlarmEntry> GetAlarmEntries(CalEntryData pCalEntryData)
        {
            List<AlarmEntry> alarmEntries = new List<AlarmEntry>();
            DateTime today = DateTime.Now.Date;
            int aLevel;
            AlarmEntry alarmEntry;
            DateTime alarmEntryDate;
            DateTime AlarmEntryFirstDate;

            pCalEntryData.LateLoadForAlarming();
            foreach (Group group in pCalEntryData.Groups)
            {
                foreach (Entry entry in group.Entries)
                {
                    // Private groups use the entry's effective level. Public groups use the level
                    // from their PublGrFiInfo for every entry, ignoring per-entry levels.
                    if (!group.IsPublic)
                        aLevel = Reminding.ActualAlarmLevel(entry);
                    else
                        aLevel = group.PublGrFiInfo.AlarmLevel;
                    if (aLevel == Reminding.LevelNever) 
                        continue;

                    // Uses the static _today set by CheckAlarms, while the window test below uses
                    // the local today.
                    alarmEntry = new AlarmEntry(entry, _today);
                    alarmEntryDate = alarmEntry.Date.Date;
                    // Example: level 3 and a date on the 12th give a first reminder day of the
                    // 9th. A level of -1 puts the first day after the date, so the window test
                    // below can never hold for it.
                    AlarmEntryFirstDate = alarmEntryDate - new TimeSpan(aLevel, 0, 0, 0);
                    
                    // Catch-up test: a date that fell strictly after the last check and before
                    // today was missed while no check ran. The clamp in ReadLastAlarmCheckDate
                    // limits this look-back to at most 31 days.
                    if (_lastCheckDate > DateTime.MinValue && 
                        _lastCheckDate < _today && 
                        _lastCheckDate < alarmEntryDate &&
                        alarmEntryDate < _today)
                    {
                        alarmEntries.Add(alarmEntry);
                    }

                    // Window test: the date is today or later, and today has reached the first
                    // reminder day. Example: dates on the 12th with level 3 qualify from the 9th
                    // through the 12th. When _today equals today, the two tests exclude each
                    // other.
                    if (alarmEntryDate >= today && AlarmEntryFirstDate <= today)
                    {
                        alarmEntries.Add(alarmEntry);
                    }
                }
            }
            return alarmEntries;
        }
        /// <summary>
        /// Null gives LevelNever. LevelNotSet falls back to the group's level, which can itself be
        /// any value, including -1.
        /// </summary>
        public static int ActualAlarmLevel(Entry e)
        {
            return e != null ? e.AlarmLevel == Reminding.LevelNotSet 
                                            ? e.Group.AlarmLevel
                                            : e.AlarmLevel 
                             : Reminding.LevelNever;
        }

        /// <summary>
        /// Unlike ActualAlarmLevel, this also handles public groups and returns LevelNever when the
        /// group or its PublGrFiInfo is null.
        /// </summary>
        public static int ActualAlarmLevelInclPublic(Entry e)
        {
            int ret = Reminding.LevelNever;
            if (e != null && e.Group != null)
            {
                if (!e.Group.IsPublic)
                {
                    ret = e.AlarmLevel == Reminding.LevelNotSet
                              ? e.Group.AlarmLevel
                              : e.AlarmLevel;
                }
                else
                {
                    if(e.Group.PublGrFiInfo != null)
                        ret = e.Group.PublGrFiInfo.AlarmLevel;
                }
            }
            return ret;

        }
        public static string AlarmLevelString(int pAlarmLevel)
        {
            if (pAlarmLevel == Reminding.LevelNever)
                return TG.get("Reminding_lbl_DoNotRemind");
            else
            {
                // The singular day text is used only for exactly 1. Example: 3 yields the "first
                // time" text, "3", the plural day text and the "before" text joined by spaces.
                string dayStr = pAlarmLevel == 1 ? TG.get("Gen_Day") : TG.get("Gen_Days");
                return TG.get("Gen_FirstTime") + " " + pAlarmLevel.ToString() + " " + dayStr + " " + TG.get("Gen_Before");
            }
        }
        public static string AlarmLevelOORString()
        {
            // Shows the valid range built from MinDayCnt and MaxDayCnt, i.e. "(0 ... 31)".
            return TG.get("Gen_ValueOutOfRange") + " (" + Reminding.MinDayCnt + " ... " + Reminding.MaxDayCnt + ") !"; 
        }
        public static bool WriteLastAlarmCheckDate(DateTime pDate)
        {
            string fullfn = Path.Combine(Global.ApplDir, LastAlarmCheckDateFn);
            // The short date pattern of the current culture. ReadLastAlarmCheckDate trims each
            // line and skips blank ones, so the surrounding newlines and spaces do no harm.
            string s = "\n  " + pDate.ToString("d") + "\n";
            // Overwrite keeps only one date in the file.
            Util.Result result = Util.WriteToTextFile(fullfn, Util.FileWriteMode.Overwrite, Encoding.Unicode, s);
            return result == Util.Result.Ok;
        }

        /// <summary>
        /// Uses the Task Scheduler COM API. Any exception is caught and discarded, and the method
        /// returns normally either way.
        /// </summary>
        public static void CreateScheduledTasksEntry(bool pIsEnabled)
        {
            try
            {

                TaskScheduler.TaskScheduler taskScheduler = new TaskScheduler.TaskScheduler();
                // Null arguments connect to the local machine as the current user.
                taskScheduler.Connect(null, null, null, null);
                ITaskDefinition taskDefinition = taskScheduler.NewTask(0);

                taskDefinition.RegistrationInfo.Author = "K1";
                taskDefinition.RegistrationInfo.Description = TG.get("Reminding_Calendar1Reminder");

                taskDefinition.Settings.Enabled = pIsEnabled;
                taskDefinition.Settings.DisallowStartIfOnBatteries = false;

                IDailyTrigger dailyTrigger = (IDailyTrigger)taskDefinition.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_DAILY);
                DateTime today = DateTime.Now;
                DateTime triggerDate = today.Date.AddDays(1);
                
                // The trigger starts tomorrow at 03:00 local time and repeats daily. The boundary
                // string is built as yyyy-MM-ddT03:00:00.
                dailyTrigger.StartBoundary = triggerDate.Year.ToString("0000") + "-"
                                           + triggerDate.Month.ToString("00") + "-"
                                           + triggerDate.Day.ToString("00") + "T03:00:00";
                dailyTrigger.Enabled = pIsEnabled;

                IExecAction execAction = (IExecAction)taskDefinition.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC);
                execAction.Id = TG.get("Reminding_Calendar1Reminder");
                System.Reflection.Assembly currAssemb = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.FileInfo fi = new System.IO.FileInfo(currAssemb.Location);
                execAction.Path = fi.FullName;
                // With this argument, the program started by the task takes the auto-start path.
                execAction.Arguments = "Autostart";

                ITaskFolder taskFolder = taskScheduler.GetFolder("\\");
                // TASK_CREATE_OR_UPDATE replaces an existing task of the same localized name in
                // the root folder instead of failing. The interactive token runs the task only in
                // the logged-on user's session.
                IRegisteredTask registeredTask = taskFolder.RegisterTaskDefinition(TG.get("Reminding_Calendar1Reminder"),
                                                                                   taskDefinition,
                                                                                   (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE,
                                                                                   null,
                                                                                   null,
                                                                                   _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN,
                                                                                   "");
            }
            catch(Exception)
            {
            }
        }
        
        /// <summary>
        /// Depends on _today already being set, so it must be called after CheckAlarms assigns it.
        /// It returns DateTime.MinValue if the file is missing or cannot be read.
        /// </summary>
        private static DateTime ReadLastAlarmCheckDate()
        {
            DateTime date = DateTime.MinValue;
            string fullfn = Path.Combine(Global.ApplDir, LastAlarmCheckDateFn);
            if (File.Exists(fullfn))
            {
                try
                {
                    string[] lines = File.ReadAllLines(fullfn, Encoding.Unicode);
                    string s;
                    bool ok;
                    foreach (string ln in lines)
                    {
                        s = ln.Trim();
                        if (string.IsNullOrEmpty(s))
                            continue;
                        // A failed TryParse also sets date to DateTime.MinValue, so the result
                        // comes from the last non-empty line, parsed or not.
                        ok = DateTime.TryParse(s, out date);
                        if (ok)
                        {
                            // Clamps old dates. Example: a check 40 days ago becomes 31 days
                            // before _today, which bounds the catch-up range.
                            if ((_today - date).TotalDays > DaysPastMax)
                            {
                                date = _today - TimeSpan.FromDays(DaysPastMax);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    date = DateTime.MinValue;
                }
            }
            return date;
        }
    }
}
