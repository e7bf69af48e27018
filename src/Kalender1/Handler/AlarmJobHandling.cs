/*
 * Manages alarm-clock reminders kept in the shared Global.AlarmJobs list. CheckInReminder replaces
 * reminders for the same entry, purges expired ones, adds the new job and creates a scheduled task
 * for it. DoAlarmJob fires one job by its ID in a modal popup. ShowMissedReminders pops up every
 * job whose time has already passed. PlayRingTone plays the selected sound. DoAlarmJob and
 * ShowMissedReminders load the list themselves when Global.AlarmJobs is still null.
 */
using System;
using Kalender1.Data;
using Kalender1.Dialogs;
using Kalender1.Entities;
using PrivoVan;

namespace Kalender1.Handler
{
    /// <summary>Handling von Alarmclock-Erinnerungen</summary>
    public class AlarmJobHandling
    {
        #region ErrorText
        /// <summary>
        /// Static and written only when task creation fails. It is never reset on success, so it
        /// can still hold an older message.
        /// </summary>
        private static string _ErrorText;
        /// <summary>Fehlermeldung</summary>
        public static string ErrorText
        {
            get { return _ErrorText; }
            private set { _ErrorText = value; }
        } 
        #endregion

        #region CheckInReminder
        /// <summary>Prüft ob eine Erinnerung hinterlegt werden kann</summary>
        static public bool CheckInReminder(Kalender1.Entities.AlarmJob pShortTermReminder)
        {
            //Gibt es einen ALarmJob für den gleichen Termin ? Wenn ja , altes dafür löschen
            if (!string.IsNullOrEmpty(pShortTermReminder.EntryId.Name))
            {
                Global.AlarmJobs.DeleteEntryReminders(pShortTermReminder.EntryId);
            }

            //Aufräumen: alle veralteten Kurzzeit-Reminder löschen
            Global.AlarmJobs.DeleteEntryExpiredReminders(DateTime.Now);

            // The job is added to the list before the task is created. If
            // CreateScheduledTasksEntry fails, the job stays in the list and the method returns
            // false.
            Global.AlarmJobs.Add(pShortTermReminder);
            bool rc = TaskScheduling.CreateScheduledTasksEntry(pShortTermReminder);
            if (!rc) ErrorText = TaskScheduling.ErrorText;
            return rc;
        } 
        #endregion

        #region DoAlarmJob
        /// <summary>Alarmclock ausführen</summary>
        /// <param name="pAlarmJobID">ID des Alarmclockjobs</param>
        public static void DoAlarmJob(string pAlarmJobID)
        {
            // ApplDir is rebuilt from LocalApplicationData plus the application name, so loading
            // the job file below works even when nothing else has initialised Global.
            Global.ApplDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Constants.Consts.ApplName);

            if (Global.AlarmJobs == null) Global.AlarmJobs = AlarmJobs.LoadFromXMLFile();

            AlarmJob currentAlarmJob;
            // An unknown ID yields null, which leads to the warning in the else branch.
            currentAlarmJob = Global.AlarmJobs.Get(pAlarmJobID);
            if (currentAlarmJob != null)
            {
                string title;
                if (currentAlarmJob.EntryId.DateNTime > DateTime.MinValue) //Erinnerung für Einträge
                {
                    title = Utilities.TG.get("Cmd_NewShortTermEntryReminder");
                }
                else //Kurzzeit-Erinnerung
                {
                    title = Utilities.TG.get("AlarmClock_Item");
                }
                
                AlarmClockPopup currAlarmWin = new AlarmClockPopup(currentAlarmJob.Text, title, currentAlarmJob.RingTone, currentAlarmJob);
                // The job leaves the list before the modal dialog opens, so it is already gone
                // while the popup is shown. This method does not save the list.
                Global.AlarmJobs.Remove(currentAlarmJob);
                currAlarmWin.ShowDialog();
            }
            else
            {
                PrivoVan.MsgBoxes.Warning(Utilities.TG.get("AlarmClock_IDNotFound", pAlarmJobID));
            }
        }
      
        #endregion

        #region ShowMissedReminders
        /// <summary>Zeigt vergesossene Erinnerungen an</summary>
        public static void ShowMissedReminders()
        {
            if (Global.AlarmJobs == null) Global.AlarmJobs = AlarmJobs.LoadFromXMLFile();

            DateTime now = Util.NowSec();
            string extendedInfo;
            AlarmJob currAlarmJob;
            int i = 0;
            // The index advances only when a job is kept, because removing the job at i shifts the
            // next one into i. Example: [A past, B future, C past] shows A, keeps B, shows C, and
            // ends with [B].
            while (i < Global.AlarmJobs.Count)
            {
                currAlarmJob = Global.AlarmJobs[i];
                if (currAlarmJob.RemindDT < now)
                {
                    extendedInfo = Kalender1.Utilities.TG.get("AlarmClock_MissedRem", Util.TimeSpanString(now - currAlarmJob.RemindDT));
                    // Missed reminders are shown silently with RingToneEn.None. The extra text
                    // states how long ago each one was due.
                    AlarmClockPopup currAlarmWin = new AlarmClockPopup(currAlarmJob.Text, extendedInfo, AlarmJob.RingToneEn.None, currAlarmJob);
                    currAlarmWin.ShowDialog();
                    Global.AlarmJobs.Remove(currAlarmJob);
                }
                else
                {
                    i++;
                }
            }
        }
        #endregion

        #region PlayRingTone
        /// <summary>Spielt den Ton für eine Erinnerung</summary>
        public static void PlayRingTone(AlarmJob.RingToneEn pRingTone)
        {
            // There is no default branch, so any value not listed here plays nothing.
            switch (pRingTone)
            {
                case AlarmJob.RingToneEn.WindowsShort:
                    System.Media.SystemSounds.Asterisk.Play();
                    break;
                case AlarmJob.RingToneEn.WindowsLong:
                    System.Media.SystemSounds.Asterisk.Play();
                    // WindowsLong plays the asterisk sound four times, 300 ms apart, and blocks
                    // the calling thread for about 900 ms.
                    for (int i = 0; i < 3; i++)
                    {
                        System.Threading.Thread.Sleep(300);
                        System.Media.SystemSounds.Asterisk.Play();
                    }
                    break;
                case AlarmJob.RingToneEn.AlarmClock:
                    try
                    {
                        // The wav is read from the application's resources through a relative URI.
                        // Any exception here, including a missing resource, is shown in an info
                        // box instead of being passed to the caller.
                        System.Windows.Resources.StreamResourceInfo stream = System.Windows.Application.GetResourceStream(new Uri("../Images/alter_wecker.wav", UriKind.Relative));
                        System.Media.SoundPlayer wave = new System.Media.SoundPlayer(stream.Stream);
                        // SoundPlayer.Play starts playback asynchronously, so this method returns
                        // without waiting for the sound to finish.
                        wave.Play();
                    }
                    catch (Exception ex)
                    {
                        PrivoVan.MsgBoxes.Info(ex.Message, "SoundProblem");
                    }
                    break;
                case AlarmJob.RingToneEn.None:
                    break;
            }
        }
        #endregion
    }
}
