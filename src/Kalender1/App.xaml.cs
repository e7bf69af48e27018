/*
 * Reads the command-line arguments to pick a call mode and a run mode, then loads settings and
 * entries through CalendarStarter and quits if that load reports expiry or an error. The
 * short-term alarm mode runs the alarm job and quits. The other modes check reminders and then
 * open the calendar window, followed by the trial countdown and the new-version dialog. The modes
 * are kept in the shared Global fields, which are set first and read by every later branch;
 * Global.RunMode can change once more on the reminder-only path.
 */
using System;
using System.Windows;
using Kalender1.Data;
using Kalender1.Handler;
using Kalender1.Windows;
using PrivoVan;

namespace Kalender1
{
  /// <summary>
  /// Programmstart: liest die Aufrufargumente der eigenen geplanten Aufgaben, lädt Einstellungen und Einträge
  /// über den CalendarStarter und zeigt je nach Betriebsart den Kalender, die Erinnerungen oder den Wecker.
  /// </summary>
  public partial class App : Application
  {
    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);
      string alarmJobID = null;
      // The match ignores case, so "autostart" also counts; any further arguments are ignored.
      if (e.Args.Length > 0 && e.Args[0].Equals("Autostart", StringComparison.OrdinalIgnoreCase)) {
        Global.CallMode = Global.CallModeEn.AutoStart;
        Global.RunMode = Global.RunModeEn.ReminderCheckOnly;
      }
      else if (e.Args.Length > 1 && e.Args[0].Equals("SHORTTERMREMINDER", StringComparison.OrdinalIgnoreCase)) {
        Global.CallMode = Global.CallModeEn.Taskmanager;
        Global.RunMode = Global.RunModeEn.AlarmClockPopup;
        // Example: the arguments SHORTTERMREMINDER, Zahnarzt, morgen give the job ID "Zahnarzt
        // morgen". The Length > 1 test guarantees at least one ID word.
        alarmJobID = string.Join(" ", e.Args, 1, e.Args.Length - 1);   // Präfix ist ein Text, der Leerzeichen enthalten kann
      }
      else {
        Global.CallMode = Global.CallModeEn.Manually;
        Global.RunMode = Global.RunModeEn.Window;
      }

      var starter = new CalendarStarter();
      CalendarStarter.Result res = starter.GetSetupAndEntryData();
      // Expiry and load errors both end the program before any window or scheduled task is
      // touched.
      if (res == CalendarStarter.Result.Expired) {
        new ThankYouWdw().ShowDialog();
        Shutdown();
        return;
      }
      if (res == CalendarStarter.Result.Error) {
        MsgBoxes.Error(starter.ErrorText);
        Shutdown();
        return;
      }

      CalendarOptions opts = Global.CalendarOptions;
      // The alarm popup leaves before the scheduled-task entry, the reminder check and the
      // calendar window.
      if (Global.RunMode == Global.RunModeEn.AlarmClockPopup) {
        AlarmJobHandling.DoAlarmJob(alarmJobID);
        Shutdown();
        return;
      }
      // The flag passed is true when either start-up option is on.
      Reminding.CreateScheduledTasksEntry(opts.AtComputerStart_DoStartCalendar || opts.AtComputerStart_DoRemind);
      if (Global.RunMode == Global.RunModeEn.ReminderCheckOnly) {
        if (opts.AtComputerStart_DoRemind)
          Reminding.CheckAlarms(opts.Reminding_ShowEmptyMsgToo, opts.Reminding_OnlyOnceADay);
        // Here the program stays open only if the options ask for the calendar or the reminder
        // popup asked to open it.
        if (!opts.AtComputerStart_DoStartCalendar && !Reminding.DoOpenCalendarAfterPopup) {
          Shutdown();
          return;
        }
        // der Kalender wird geöffnet: auch die Gruppen laden, die beim reinen Erinnern fehlen
        Global.RunMode = Global.RunModeEn.Window;
        CalendarStarter.CalEntryData.LoadEntries();
      }
      else if (opts.AtProgramStart_DoRemind) {
        Reminding.CheckAlarms(opts.Reminding_ShowEmptyMsgToo, opts.Reminding_OnlyOnceADay);
      }

      AlarmJobHandling.ShowMissedReminders();
      starter.CreateCalendarWdw();
      // From here on, closing the main window ends the program; the earlier exits call Shutdown
      // themselves.
      ShutdownMode = ShutdownMode.OnMainWindowClose;

      // The countdown appears only on the day's first start and only while the trial status is
      // Testing.
      if (CalendarStarter.IsFirstK1StartOfDay && ExpirationChecker.ExpireStatus == ExpirationChecker.ExpirationStatus.Testing)
        new CountdownDlg { Owner = MainWindow }.ShowDialog();

      if (NewVersionChecker.DoCheck()) {
        var dlg = new CheckNewVersionDlg(NewVersionChecker.RunningVersion, NewVersionChecker.CurrentVersion) { Owner = MainWindow };
        dlg.ShowDialog();
        // Closing the main window ends the program because of the shutdown mode set above. On
        // refusal, today's date and the offered version are stored.
        if (dlg.DownloadStarted) MainWindow.Close();
        else NewVersionChecker.WriteRefusedVersionCheckDate(DateTime.Now.Date, NewVersionChecker.CurrentVersion);
      }
    }
  }
}
