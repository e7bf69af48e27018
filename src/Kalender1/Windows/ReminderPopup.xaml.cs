/*
 * Shows due alarm entries as a list, one EntryView row per entry under a TimeView day heading, and
 * lets the user tick entries to stop being reminded of. The constructor builds the rows and gives
 * every first text column the widest measured width. btnClose_Click later copies each checkbox
 * into AlarmEntry.DontAlarmAnymore and asks for confirmation. A routed command, whose handler
 * lbxMain_MouseDoubleClick also calls, opens NewAlarmJobDlg to set or delete a short-term
 * reminder. Expired freeware shows a notice and the upgrade button instead of the list, and
 * DoOpenCalendar reports whether the open-calendar button closed the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using static Kalender1.Handler.Reminding;
using Kalender1.Utilities;
using Kalender1.Handler;
using Kalender1.Dialogs;
using Kalender1.Entities;
using Kalender1.Constants;
using Kalender1.Data;
using PrivoVan;

namespace Kalender1.Windows
{
  public partial class ReminderPopup : Window
  {
    private const double WidthText1Default = 350.0;

    /// <summary>
    /// Taken once at construction. Headings, checkbox visibility and the birthday test in
    /// CanExecute all compare against it.
    /// </summary>
    private DateTime _today;
    private List<AlarmEntry> _alarmEntries;
    private List<EntryView> _evList;

    /// <summary>
    /// Static, but each constructor replaces it, so the property returns the command of the latest
    /// popup.
    /// </summary>
    private static RoutedUICommand _newShortTermEntryReminder;
    public static RoutedUICommand NewShortTermEntryReminder
    {
      get { return _newShortTermEntryReminder; }
    }

    /// <summary>
    /// Reset to null by each constructor, then created on first use and reused within that popup.
    /// </summary>
    private static Window _helpUpgradeWdw;

    public bool DoOpenCalendar { get; private set; }

    public ReminderPopup(List<AlarmEntry> pAlarmEntries, bool pShowBtnOpenCal)
    {
      _newShortTermEntryReminder =
        new RoutedUICommand(TG.get("Cmd_NewShortTermEntryReminder"), "NewShortTimeEntryReminder", typeof(CalendarWdw));

      CommandBindings.Add(new CommandBinding(_newShortTermEntryReminder,
          HandleNewShortTermEntryReminderExecuted, HandleNewShortTermEntryReminderCanExecute));

      _helpUpgradeWdw = null;

      InitializeComponent();

      if (ExpirationChecker.ExpireStatus == ExpirationChecker.ExpirationStatus.Testing) {
        Title += string.Format("  [{0}]", TG.get("Reminding_lbl_ReaminingTestDays", ExpirationChecker.DaysLeft.ToString()));
      }

      this.MaxHeight = System.Windows.SystemParameters.PrimaryScreenHeight * 0.75;

      // When expired, entries are not listed even if passed, so _evList stays null and
      // btnClose_Click just closes.
      if (Consts.IsFreeware && ExpirationChecker.DaysLeft <= ExpirationChecker.DaysLeftForStopReminding) {
        tblDontForget.Text = TG.get("Reminding_Info_ServiceExpired");
      } else
      if (pAlarmEntries != null && pAlarmEntries.Count > 0) {
        tblDontForget.Text = TG.get("Reminding_lbl_DontForget");

        _alarmEntries = pAlarmEntries;
        _today = DateTime.Now.Date;

        _evList = new List<EntryView>();
        foreach (var ae in _alarmEntries)
          _evList.Add(new EntryView(ae, _today));

        // Max never sees an empty list here, as Count > 0 was tested, and every row is later
        // widened to this value.
        double text1Width = _evList.Max(r =>  r.Text1Width);

        // A heading is inserted whenever an entry's day differs from the previous one, so entries
        // are expected in date order. Days 3, 3, 4 give heading 3, two rows, heading 4, one row,
        // while unsorted input repeats headings.
        DateTime markerDt = DateTime.MinValue;
        foreach (var ev in _evList) {
          if (ev.Date.Date != markerDt) {
            markerDt = ev.Date.Date;
            TimeView tv = new TimeView(ev.Date.Date, _today);
            lbxMain.Items.Add(tv.ToListBoxItem());
          }
          lbxMain.Items.Add( ev.ToListBoxItem(text1Width) );
        }

      } else {
        tblDontForget.Text = TG.get("Reminding_NoEntriesToRemind");
      }

      if (Consts.IsFreeware && ExpirationChecker.DaysLeft <= ExpirationChecker.DaysLeftForStopReminding) {
        btnUpgradeCalendar.Visibility = Visibility.Visible;
      } else {
        btnUpgradeCalendar.Visibility = Visibility.Collapsed;
      }

      if (pShowBtnOpenCal) {
        btnOpenCalendar.Visibility = Visibility.Visible;
      } else {
        btnOpenCalendar.Visibility = Visibility.Collapsed;
      }

      DoOpenCalendar = false;
    }

    /// <summary>
    /// With rows present, each checkbox state overwrites DontAlarmAnymore, the ticked rows are
    /// counted, and the first ticked entry's text is kept for the singular question.
    /// </summary>
    private void btnClose_Click(object sender, RoutedEventArgs e)
    {
      if (_evList == null || _evList.Count == 0) {
        Close();
      } else {
        int noReminding = 0;
        string lastText1 = string.Empty;
        foreach (var ev in _evList) {
          ev.AlarmEntry.DontAlarmAnymore = ev.IsSelected;
          if (ev.AlarmEntry.DontAlarmAnymore) {
            noReminding++;
            if (noReminding == 1)
              lastText1 = ev.AlarmEntry.Text1;
          }
        }

        MessageBoxResult mbr = MessageBoxResult.None;
        string text;
        if (noReminding > 0) {
          if (noReminding == 1) {
            text = TG.get("Reminding_Qst_NoRemindAnyMore1", lastText1);
          } else {
            text = TG.get("Reminding_Qst_NoRemindAnyMoreX", noReminding.ToString());
          }
          mbr = MsgBoxes.Question(text);
        }

        // None means no entry was ticked and no question was asked. On No the window stays open
        // with the flags already written.
        if (mbr == MessageBoxResult.None || mbr == MessageBoxResult.Yes) {
          Close();
        }
      }
    }

    /// <summary>
    /// Set before the close attempt, so if the question is declined the flag stays true while the
    /// popup remains open.
    /// </summary>
    private void btnOpenCalendar_Click(object sender, RoutedEventArgs e)
    {
      DoOpenCalendar = true;
      btnClose_Click(null, null);
    }

    /// <summary>
    /// Tries to close first, then shows the upgrade window modally. If closing is declined, the
    /// popup stays behind it.
    /// </summary>
    private void btnUpgradeCalendar_Click(object sender, RoutedEventArgs e)
    {
      btnClose_Click(null, null);
      if (_helpUpgradeWdw == null)
        _helpUpgradeWdw = new HelpUpgradeWdw();
      _helpUpgradeWdw.ShowDialog();
    }

    /// <summary>
    /// Calls the executed handler directly, without asking CanExecute.
    /// </summary>
    private void lbxMain_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      HandleNewShortTermEntryReminderExecuted(null, null);
    }

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      System.Media.SystemSounds.Asterisk.Play();
    }

    /// <summary>
    /// Walks from the selected item to the EntryView, AlarmEntry and Entry, returning at any gap; a
    /// selected heading is a TimeView, fails the as cast and ends here. A returned AlarmJob is
    /// checked in, with its error shown on failure. Otherwise DoDeleteReminder removes all
    /// reminders for the entry's ID.
    /// </summary>
    void HandleNewShortTermEntryReminderExecuted(object sender, ExecutedRoutedEventArgs e)
    {
      if (lbxMain.SelectedItem == null)
        return;

      EntryView ev = ((ListBoxItem)lbxMain.SelectedItem).Content as EntryView;
      if (ev == null)
        return;

      AlarmEntry ae = ev.AlarmEntry;
      if (ae == null)
        return;

      Entry entry = ae.Entry;

      if (entry == null)
        return;

      NewAlarmJobDlg dlg = new NewAlarmJobDlg(entry);
      dlg.ShowDialog();
      if (dlg.AlarmJob != null) {
        bool success =
          AlarmJobHandling.CheckInReminder(dlg.AlarmJob);
        if (!success) {
          MsgBoxes.Error(AlarmJobHandling.ErrorText);
        }
      } else if (dlg.DoDeleteReminder) {
        Global.AlarmJobs
          .DeleteEntryReminders(entry.ID);
      }
    }
    void HandleNewShortTermEntryReminderCanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = false;

      if (lbxMain.SelectedItem == null)
        return;

      EntryView ev = ((ListBoxItem)lbxMain.SelectedItem).Content as EntryView;
      if (ev == null)
        return;

      AlarmEntry ae = ev.AlarmEntry;
      if (ae == null)
        return;

      Entry entry = ae.Entry;

      if (entry == null)
        return;

      DateTime now = DateTime.Now;
      // Timed entries must not have passed, untimed ones must be today or later, and birthdays
      // count while the alarm date is not before _today. Example: at 14:00 a timed entry at 13:00
      // today is refused, while an untimed entry today is allowed.
      e.CanExecute =
        (entry.HasTime && entry.Date >= now)
        ||
        (!entry.HasTime && entry.Date >= now.Date)
        ||
        (entry.IsBirthday && ae.Date.Date >= _today);

      // Also labels the first context-menu item with the time of an existing reminder, if
      // Global.AlarmJobs has one for the entry.
      string remInfo = string.Empty;
      AlarmJob ajRem = null;
      if (entry != null) {
        ajRem = Global.AlarmJobs.Get(entry.ID);
      }
      if (ajRem != null)
        remInfo = " (" + ajRem.RemindDT.ToShortTimeString() + ")";
      ((MenuItem)lbxMain.ContextMenu.Items[0])
        .Header = TG.get("AlarmClock_Item") + remInfo;
    }


    private class TimeView : TextBlock
    {
      public TimeView(DateTime pDt, DateTime pToday)
      {
        FontSize = 20;
        FontStyle = FontStyles.Italic;
        FontWeight = FontWeights.Bold;
        Foreground = Brushes.Maroon;

        // Press and release on a heading are marked handled before they bubble on to the list item
        // and list.
        PreviewMouseDown += new MouseButtonEventHandler(TimeView_PreviewMouseDown);
        PreviewMouseUp += new MouseButtonEventHandler(TimeView_PreviewMouseDown);

        // Both dates are midnight, so the difference is whole days. Five days back gives -5 and
        // the XDaysAgo text with 5, and 0 gives the today text in red.
        int daysToToday = (int)(pDt - pToday).TotalDays;
        // Indexed by DayOfWeek, which counts Sunday as 0.
        string dayOfWeekStr = " (" + Consts.DayNamesShortDlg[(int)pDt.DayOfWeek] + ")";

        if (daysToToday < -2) {
          Text = TG.get("Gen_XDaysAgo", (daysToToday * -1).ToString()) + dayOfWeekStr;
        } else if (daysToToday == -2) {
          Text = TG.get("Gen_BeforeYesterday") + dayOfWeekStr;
        } else if (daysToToday == -1) {
          Text = TG.get("Gen_Yesterday") + dayOfWeekStr;
        } else if (daysToToday == 0) {
          Text = TG.get("Gen_Today") + dayOfWeekStr;
          Foreground = Brushes.Red;
        } else if (daysToToday == 1) {
          Text = TG.get("Gen_Tomorrow") + dayOfWeekStr;
        } else if (daysToToday == 2) {
          Text = TG.get("Gen_AfterTomorrow") + dayOfWeekStr;
        } else if (daysToToday > 2) {
          Text = TG.get("Gen_InXdays", daysToToday.ToString()) + dayOfWeekStr;
        }
      }

      void TimeView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
      {
        // Doppelklick auf Zeit Erinnerung an Termin nicht möglich
        e.Handled = true;
      }


      public ListBoxItem ToListBoxItem()
      {
        return new ListBoxItem() { Content = this };
      }
    }

    private class EntryView : StackPanel
    {
      #region data

      private CheckBox _cbxDelete;
      private TextBlock _tbl1;
      private TextBlock _tbl2;

      private AlarmEntry _alarmEntry;
      public DateTime Date
      {
        get { return _alarmEntry.Date; }
      }

      public bool IsSelected
      {
        get { return _cbxDelete.IsChecked.Value; }
      }

      public AlarmEntry AlarmEntry
      {
        get { return _alarmEntry; }
      }

      public double Text1Width
      {
        get
        {
          return MeasureText1Width();
        }
      }
      #endregion


      public EntryView(AlarmEntry pAlarmEntry, DateTime pToday)
      {
        _alarmEntry = pAlarmEntry;

        Orientation = Orientation.Horizontal;
        Margin = new Thickness(10, 5, 5, 5);

        SolidColorBrush fgColor =
          (pAlarmEntry.IsBirthday) ? Brushes.Green : Brushes.Navy;

        _tbl1 = new EntryTextBlock();
        _tbl1.Text = pAlarmEntry.Text1;
        _tbl1.Foreground = fgColor;


        _tbl2 = new EntryTextBlock();
        _tbl2.Foreground = fgColor;
        _tbl2.Text = pAlarmEntry.Text2;

        _cbxDelete = new CheckBox() {
          IsChecked = false,
          Margin = new Thickness(0, 0, 20, 0),
          VerticalAlignment = VerticalAlignment.Center
        };
        _cbxDelete.ToolTip = TG.get("Reminding_ttt_DontRemAnyLonger");
        // The handlers write DontAlarmAnymore at once, and btnClose_Click later sets it again from
        // IsSelected.
        _cbxDelete.Checked += new RoutedEventHandler(_cbxDelete_Checked);
        _cbxDelete.Unchecked += new RoutedEventHandler(_cbxDelete_Unchecked);

        // The cast truncates toward zero: tomorrow 08:00 gives 1.33, so 1 and the box shows; today
        // 23:00 gives 0.96, so 0 and it is hidden. Hidden keeps its space, so the texts stay
        // aligned.
        if ((int)(pAlarmEntry.Date - pToday).TotalDays <= 0) {
          _cbxDelete.Visibility = Visibility.Hidden;
        }

        Children.Add(_cbxDelete);
        Children.Add(_tbl1);
        Children.Add(_tbl2);

        MouseLeftButtonDown += new MouseButtonEventHandler(EntryView_MouseLeftButtonDown);
      }



      private void _cbxDelete_Unchecked(object sender, RoutedEventArgs e)
      {
        _alarmEntry.DontAlarmAnymore = false;
      }

      private void _cbxDelete_Checked(object sender, RoutedEventArgs e)
      {
        _alarmEntry.DontAlarmAnymore = true;
      }

      void EntryView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
      {
        if (e.ClickCount == 1) {
        }

        if (e.ClickCount == 1) {
        }
      }

      /// <summary>
      /// Gives the first text the width shared by all rows, so the second texts line up in one
      /// column.
      /// </summary>
      public ListBoxItem ToListBoxItem(double pTextWidth)
      {
        _tbl1.Width = pTextWidth;
        return new ListBoxItem() { Content = this,
          ToolTip = "Doppelklick oder rechte Maustaste für Kurzzeit-Erinnerung."
        };
      }
      /// <summary>
      /// Measures the first text plus one extra X with the text block's own font settings, leaving
      /// a little room after the longest text.
      /// </summary>
      public double MeasureText1Width()
      {
        FormattedText ft = 
        new FormattedText(_tbl1.Text + "X",
          System.Globalization.CultureInfo.CurrentCulture,
          FlowDirection.LeftToRight,
          new Typeface(_tbl1.FontFamily, _tbl1.FontStyle, _tbl1.FontWeight, _tbl1.FontStretch),
          _tbl1.FontSize,
          _tbl1.Foreground);

        return ft.Width;
      }
    }

    class EntryTextBlock : TextBlock
    {
      public EntryTextBlock()
      {
        FontSize = 20;
        FontStyle = FontStyles.Italic;
      }
    }
  }
}
