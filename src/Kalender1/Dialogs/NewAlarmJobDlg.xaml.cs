/*
 * Lets the user set up a one-off reminder and hands it back through the AlarmJob property. A
 * reminder has free text, a ring tone and a fire time, given as an absolute date/time ("At"), a
 * span from now ("In") or a span before a calendar entry ("Before"). Each constructor pre-fills
 * the mask from a plain text, an Entry or an existing AlarmJob, then SetRbns picks the tone and
 * mode radios from Global.BasicSetup. On OK, GetMaskData checks the chosen mode and builds the
 * AlarmJob, and btnOk_Click stores the choices back into BasicSetup as defaults and saves them.
 * Date/times travel as text: DateTimeString writes "Today/Tomorrow/date HH:MM", and DTFromTbx and
 * AppendTime read that form back.
 */
using System;
using System.IO;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Kalender1.Entities;
using Kalender1.Data;
using Kalender1.Utilities;
using PrivoVan;

namespace Kalender1.Dialogs
{
  public partial class NewAlarmJobDlg: Window
  {
    /// <summary>
    /// Stays null until OK succeeds, so a null AlarmJob after closing means no reminder was built.
    /// </summary>
    private AlarmJob            _alarmJob;
    private bool                _doDeleteReminder;
    private Entry               _entry;
    private AlarmJob.RingToneEn _ringToneAtStart;
    /// <summary>
    /// Mode that was checked at OK; it is saved into BasicSetup so the next dialog opens in the
    /// same mode.
    /// </summary>
    private AlarmJob.TimeChooseModeEn _timeChooseMode;
    private TimePicker          _timePicker;
    /// <summary>
    /// Message from GetMaskData that btnOk_Click shows; it stays empty when DTFromTbx has already
    /// shown its own warning.
    /// </summary>
    private string              _errorStr;
    /// <summary>
    /// Both are captured once at construction; DateTimeString and DTFromTbx map "Today"/"Tomorrow"
    /// against _today, so a dialog left open past midnight keeps the opening day.
    /// </summary>
    private DateTime            _now   = DateTime.Now;
    private DateTime            _today = DateTime.Now.Date;

//---------------------------------------------------
// CTOR platz
//---------------------------------------------------

    public NewAlarmJobDlg(string pAlarmText)
    {
      InitializeComponent();
      SetTbxwidths();
      // A plain text reminder has no entry to count back from, so the Before row is collapsed and
      // its radio hidden.
      grdRemind.RowDefinitions[0].Height = new GridLength(0);  // Zeile mit RadioBtn "Within" unsichtbar machen
      rbnRemindBefore.Visibility = Visibility.Hidden;
      _errorStr = string.Empty;
      _entry = null;
      _doDeleteReminder = false;
      _alarmJob = null;

      // Loaded here because the defaults below read it.
      if (Global.BasicSetup == null) Global.BasicSetup = BasicSetup.LoadFromXML();
      tbxText.Text = pAlarmText;
      // The stored time of day is applied to today; if it is already past, the time becomes now.
      // For example, RemindAt 08:00 opened at 10:30 shows "Today 10:30".
      DateTime dt = _today + Global.BasicSetup.RemindAt;   // Default "im" aus globalausschlag
      while (dt < _now) dt = _now;
      tbxRemindAt.Text = DateTimeString(dt);                                  // "Um"
      tbxRemindIn.Text = Global.BasicSetup.RemindIn.ToString("T");            // "In"
      tbxText.Focus();
      tbxText.SelectAll();
      // Runs after the boxes are filled; it checks the tone and mode radios.
      SetRbns();
    }

//---------------------------------------------------

    public NewAlarmJobDlg(): this(TG.get("AlarmJobNew_DefaultMessage"))
    {
    }

//---------------------------------------------------

    public NewAlarmJobDlg(Entry pEn)
    {
      InitializeComponent();
      SetTbxwidths();
      System.DateTime dtNow = System.DateTime.Now;
      _errorStr = string.Empty;
      _entry = pEn;
      _doDeleteReminder = false;
      // For a timed entry, the text shows the entry's time and the Before row is offered only
      // while the entry is still ahead.
      if (_entry.HasTime)
      {
        tbxText.Text = _entry.Name + " (" + _entry.TimeStr + ")";
        // The default lead is 15 minutes, cut to the time left when the entry is closer. Seconds
        // are dropped: an entry due in 7 min 40 s gives 0:07:00.
        TimeSpan tsp = new TimeSpan(0, 15,0);
        TimeSpan tspLeft = _entry.Date - dtNow;
        if (tspLeft.TotalSeconds > 0)     // der Termin liegt in der Zukunft
        {
          tspLeft = new TimeSpan(tspLeft.Days, tspLeft.Hours, tspLeft.Minutes, 0);
          if (tspLeft < tsp) tsp = tspLeft;
          tbxRemindBefore.Text = tsp.ToString("g");
          rbnRemindBefore.IsChecked = true;
        }
        else                               // zb fuer termine in der Vergangenheit
        {
          // An entry that is already past cannot be reminded "before", so that row is collapsed.
          grdRemind.RowDefinitions[0].Height = new GridLength(0);  // Zeile mit RadioBtn "Within" unsichtbar n. unnütz
          rbnRemindBefore.Visibility = Visibility.Hidden;
          rbnRemindAt.IsChecked = true;
        }

        // The At box gets the entry's own time, or now plus 15 minutes when that time has passed.
        DateTime dtRemAt = _entry.Date;     // im kommenden Fall (termin liegt in der Vergangenheit) soll der termin nicht genommen werden
        if (dtRemAt < dtNow) dtRemAt = dtNow + TimeSpan.FromMinutes(15);
        tbxRemindAt.Text = DateTimeString(dtRemAt);  // Nun wird die Termin Minute genommen, oder jetzt plus 15 Minuten
        // The In row is collapsed for timed entries.
        grdRemind.RowDefinitions[2].Height = new GridLength(0);  // Zeile mit RadioBtn "In" unsichtbar macht bei Terminen wenig Sinn
      }
      else
      {
        tbxText.Text = _entry.Name;
        grdRemind.RowDefinitions[0].Height = new GridLength(0);  // Zeile mit RadioBtn "Before" unsichtbar macht bei Terminen wenig Sinn
        rbnRemindBefore.Visibility = Visibility.Hidden;
        // An all-day entry defaults to noon of its day. If noon has passed, the time becomes the
        // next full hour: at 14:20, now plus 1 h is 15:20, and zeroing the minutes gives 15:00.
        DateTime dt = pEn.Date + new TimeSpan(12, 0,0);     // vorbelegung der Zeit bei einem Tagestermin
        if (dt < dtNow)
        {
          dt = dtNow + new TimeSpan(1, 0, 0);
          dt = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour,0,0);    // minuten null
        }
        tbxRemindAt.Text = DateTimeString(dt);
      }
      if (Global.BasicSetup == null) Global.BasicSetup = BasicSetup.LoadFromXML();
      // Unlike the other constructors, the In span is shown through HourMinuteStr instead of the
      // "T" format.
      tbxRemindIn.Text = PrivoVan.Util.HourMinuteStr(Global.BasicSetup.RemindIn);
      SetRbns();
      // Set last, so a dialog for an entry always opens with At checked, overriding both the
      // Before choice above and the mode restored by SetRbns.
      rbnRemindAt.IsChecked = true;
      tbxText.Focus();
      tbxText.SelectAll();
    }

//--------------------------
// CTOR AlarmJob

    public NewAlarmJobDlg(AlarmJob pAlarmJob)
    {
      InitializeComponent();
      SetTbxwidths();
      tblHeadLine.Text = TG.get("AlarmJobNew_EditTODRem");
      // Assigned here so that SetRbns takes the ring tone from this job.
      _alarmJob = pAlarmJob;
      grdRemind.RowDefinitions[0].Height = new GridLength(0);  // Zeile mit RadioBtn "Within" unsichtbar machen
      rbnRemindBefore.Visibility = Visibility.Hidden;
      _errorStr = string.Empty;
      _entry = null;
      _doDeleteReminder = false;

      tbxText.Text = pAlarmJob.Text;
      if (Global.BasicSetup == null) Global.BasicSetup = BasicSetup.LoadFromXML();
      DateTime dt = pAlarmJob.RemindDT;                    // "Um" des Auftrags
      while (dt <= _now) dt = dt.AddHours(1);
      tbxRemindAt.Text = DateTimeString(dt);                                  // "Um"
      tbxRemindIn.Text = Global.BasicSetup.RemindIn.ToString("T");            // "In"
      SetRbns();
      // Cleared after SetRbns so that AlarmJob stays null until OK builds a new job.
      _alarmJob = null;                                                       // erst "Speichern" liefert einen Auftrag
      tbxText.Focus();
      tbxText.SelectAll();
    }

//---------------------------
// Properties

    public AlarmJob AlarmJob
    {
      get { return _alarmJob;}
    }


    public bool DoDeleteReminder
    {
      get{ return _doDeleteReminder; }
    }


    public string ErrorText { get; set; }


//--------------------------

    public void SetText(string pText)
    {
      tbxText.Text = pText;
    }


//--------------------------

    private void btnTimePicker_Click(object sender, RoutedEventArgs e)
    {
      // The popup is created on the first click and reused; its Closed handler is attached only
      // once.
      if (_timePicker == null)
      {
        _timePicker = new TimePicker();
        _timePicker.PlacementTarget = btnTimePicker;
        _timePicker.Placement = PlacementMode.Right;
        // Raises the popup by half its MaxHeight so it sits roughly level with the button.
        _timePicker.VerticalOffset = _timePicker.MaxHeight / 2* -1;
        _timePicker.HorizontalOffset = 10;
        _timePicker.IsOpen = false;
        _timePicker.Closed += new EventHandler(_timePopup_Closed);
      }
      if (!_timePicker.IsOpen)
      {
        _timePicker.IsOpen = true;
        // Each opening scrolls the list to the current time of day.
        _timePicker.ScrollToTime(DateTime.Now.TimeOfDay);
      }
      else
      {
        // A second click closes the popup, which also raises Closed.
        _timePicker.IsOpen = false;
      }
    }


//--------------------
// Der Schliesser im Submenue, der umtraegt

    private void _timePopup_Closed(object sender, EventArgs e)
    {
      // When SelectedTS is MinValue the At box is left alone; otherwise At is checked and only the
      // time part of the box is replaced, keeping the date word.
      if (_timePicker.SelectedTS != TimeSpan.MinValue)
      {
        rbnRemindAt.IsChecked = true;
        tbxRemindAt.Text = AppendTime(tbxRemindAt.Text, _timePicker.SelectedTS);
      }
    }


//--------------------

    private void btnOk_Click(object sender, RoutedEventArgs e)
    {
      // GetMaskData both validates the mask and builds _alarmJob. On failure it may already have
      // shown a message itself, so only a non-empty _errorStr is shown here.
      bool bOk = GetMaskData();
      if (!bOk)
      {
        // Eingabewerte noch nicht ok
        if (!string.IsNullOrEmpty(_errorStr)) {PrivoVan.MsgBoxes.Warning(_errorStr, TG.get("Gen_Hint"));}
      }
      else
      {
        // die eigentliche Speicherung
        Global.BasicSetup.ShorttermReminderText = tbxText.Text;
        // The chosen tone, time of day and mode become the defaults for the next dialog.
        Global.BasicSetup.RingTone = _alarmJob.RingTone;
        Global.BasicSetup.RemindAt = _alarmJob.RemindDT.TimeOfDay;
        // RemindIn is stored only when its box parses, whatever mode was used.
        if (ParseTimeSpan(tbxRemindIn.Text) != TimeSpan.MinValue) Global.BasicSetup.RemindIn = ParseTimeSpan(tbxRemindIn.Text);
        Global.BasicSetup.TimeChooseMode = _timeChooseMode;
        bool bSaveOk = Global.BasicSetup.SaveToXML();
        if (!bSaveOk)
        {
          // A failed save is reported, but the dialog still closes with the built AlarmJob.
          PrivoVan.MsgBoxes.Error(BasicSetup.ErrorText);
        }
        Close();
      }
    }


//--------------------

    /*
    * Das gesetzte RbnZeit bekommt den Focus in die Eingabezeile
    */

    private void rbnClickEH(object sender, RoutedEventArgs e)
    {
      // Clicking a mode radio focuses and selects its text box; the GotFocus handlers below do the
      // reverse, so entering a box checks its radio.
      RadioButton rbn = sender as RadioButton;         if (rbn == null)   return;
      if      (rbn == rbnRemindBefore) {tbxRemindBefore.Focus(); tbxRemindBefore.SelectAll();}
      else if (rbn == rbnRemindAt    ) {tbxRemindAt.    Focus(); tbxRemindAt.    SelectAll();}
      else if (rbn == rbnRemindIn    ) {tbxRemindIn.    Focus(); tbxRemindIn.    SelectAll();}
    }

    private void tbxRemindBefore_GotFocus(object sender, RoutedEventArgs e)
    {
      rbnRemindBefore.IsChecked = true;
    }

    private void tbxRemindAt_GotFocus(object sender, RoutedEventArgs e)
    {
      rbnRemindAt.IsChecked = true;
    }

    private void tbxRemindIn_GotFocus(object sender, RoutedEventArgs e)
    {
      rbnRemindIn.IsChecked = true;
    }


//--------------------

    private void btnPlayTone_Click(object sender, RoutedEventArgs e)
    {
      // Plays the tone currently checked in the dialog, not the saved default.
      PlayRingTone(GetRingToneFromRbns());
    }

//--------------------

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Window_Closed(object sender, EventArgs e)
    {
    }



//--------------------------

    private bool GetMaskData()
    {
      string sTxt = null;
      // Reference time for every "already past" check below.
      DateTime dtNow = PrivoVan.Util.NowSec();
      _errorStr = string.Empty;

      // Empty text is rejected before any time is looked at.
      if (!string.IsNullOrEmpty(tbxText.Text)) {sTxt = tbxText.Text;}
      else
      {
        _errorStr = TG.get("AlarmJobNew_MsgEnterText");
        tbxText.Focus();
        return false;
      }


      DateTime dtRemind = DateTime.MinValue;
      if (rbnRemindAt.IsChecked.Value)                      // to an absolute position in the future
      {
        // DTFromTbx shows its own warning and returns MinValue on bad input, so this path returns
        // false with _errorStr left empty.
        dtRemind = DTFromTbx(tbxRemindAt);
        if (dtRemind == DateTime.MinValue)                  // Zusammennsetzung und Format der Zeitangabe nicht ok
        {
          return false;                                     // Termin invalid: Meldung kommt aus DTFromTbx()

        }
        else if (_entry == null)                            // kein Termin vorgegeben, es handelt sich also um einen ToDo oder etwas anderes
        {
          // Without an entry, a past time is taken as meant for the next day. At 22:00, "Today
          // 21:00" is 1 h past, which is under 12 h, so the user is asked first; "Today 07:00" is
          // 15 h past and moves silently to tomorrow 07:00.
          if (dtRemind < dtNow)                             // Datum war nicht ok, und nicht auf den naechsten Tag gesetzt
          {
            if ((dtNow - dtRemind).TotalHours < 12)
            {
              MessageBoxResult rc = PrivoVan.MsgBoxes.Question(TG.get("AlarmJobNew_QstRemTomorrow"));
              if (rc != MessageBoxResult.Yes) {tbxRemindAt.SelectAll(); tbxRemindAt.Focus(); return false;}
            }
            dtRemind += TimeSpan.FromDays(1);               // engabe ok bezüglich HHMM Modus, setz auf naechsten Tag
          }
        }
        else                                                // Termin wurde vorgegeben. Pürf ob am oder vor dem termin
        {
          // For a timed entry, any time after the entry is accepted without the past check; every
          // other time must not lie in the past.
          if (_entry.HasTime && dtRemind > _entry.Date)     // Es handelt sich um einen Zeittermin, er soll nach dem Termin aufploppen: richtig gewählt
          {
          }
          else if (dtRemind < dtNow)                        // der wunsch nach remind lag in der vergangenheit
          {
            _errorStr = TG.get("AlarmJobNew_MsgTimeOver");
            tbxRemindAt.SelectAll();
            tbxRemindAt.Focus();
            return false;
          }
        }
      }
      else if (rbnRemindIn.IsChecked.Value)                 // 'in' some time
      {
        TimeSpan tsp = ParseTimeSpan(tbxRemindIn.Text);
        if (tsp == TimeSpan.MinValue)                       // Zusammennsetzung und Format der Zeitangabe nicht ok
        {
          _errorStr = TG.get("AlarmJobNew_MsgTimeInvalid");
          tbxRemindIn.SelectAll();
          tbxRemindIn.Focus();
          return false;
        }
        // The span counts from now: at 10:15:20, "0:30:00" gives 10:45:20. On XP the result is
        // also passed through DTMinute.
        dtRemind = dtNow + tsp;
        if (Global.OSisXP) dtRemind = dtRemind.DTMinute();
      }
      else if (rbnRemindBefore.IsChecked.Value)             // 'before' entry date
      {
        TimeSpan tsp = ParseTimeSpan(tbxRemindBefore.Text);
        if (tsp == TimeSpan.MinValue)                       // Zusammennsetzung und Format der Zeitangabe nicht ok
        {
          _errorStr = TG.get("AlarmJobNew_MsgTimeInvalid");
          tbxRemindBefore.SelectAll();
          tbxRemindBefore.Focus();
          return false;
        }
        // The span is taken from the entry's time after DTMinute: entry 14:00 with "0:15" gives
        // 13:45, which is rejected if already past.
        dtRemind = _entry.Date.DTMinute() - tsp;
        if (dtRemind < dtNow)
        {
          _errorStr = TG.get("AlarmJobNew_MsgTimeOver");
          tbxRemindBefore.SelectAll();
          tbxRemindBefore.Focus();
          return false;
        }
      }

      // Only a timed entry passes its date into the job; every other case passes MinValue.
      DateTime dtEntry = _entry != null && _entry.HasTime? _entry.Date: DateTime.MinValue;
      _alarmJob = new AlarmJob(sTxt, dtEntry , dtRemind);
      _alarmJob.EntryId = new Entry.IDStruct(_entry);
      _alarmJob.RingTone = GetRingToneFromRbns();
      if      (rbnRemindBefore.IsChecked.Value) _timeChooseMode = AlarmJob.TimeChooseModeEn.Before;
      else if (rbnRemindAt    .IsChecked.Value) _timeChooseMode = AlarmJob.TimeChooseModeEn.At;
      else if (rbnRemindIn    .IsChecked.Value) _timeChooseMode = AlarmJob.TimeChooseModeEn.In;
      else                                      _timeChooseMode = AlarmJob.TimeChooseModeEn.Undef;
      return true;
  }


//--------------------------

    private AlarmJob.RingToneEn GetRingToneFromRbns()
    {
      // Tests WindowsShort, then WindowsLong, and falls back to AlarmClock, so None is never
      // returned.
      return rbnToneWindowsShort.IsChecked.Value? AlarmJob.RingToneEn.WindowsShort :
             rbnToneWindowsLong.IsChecked.Value? AlarmJob.RingToneEn.WindowsLong  :
                                                    AlarmJob.RingToneEn.AlarmClock;
    }

//--------------------------

    private DateTime GetTime(string pStr)
    {
      DateTime dtFire = DateTime.MinValue;
      return dtFire;
    }


//--------------------------

    private void SetMaskData()
    {
    }

//--------------------------

    private TimeSpan ParseTimeSpan(string pStr)
    {
      // MinValue tells callers that parsing failed.
      TimeSpan tsp = TimeSpan.MinValue;
      int iH = 0, iM = 0, iS = 0;
      string sTxt = pStr;
      // Splitting on ':', '.' or space gives hours, minutes and seconds; parts beyond three are
      // ignored. Empty input yields a zero span, not MinValue. The TimeSpan constructor carries
      // overflow, so "1.90" becomes 2:30:00.
      string[] sArr = sTxt.Split(new char[] { ':', '.', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
      bool bOk;
      if (sArr.Length > 0) { bOk = Int32.TryParse(sArr[0], out iH); if (!bOk) return tsp; }
      if (sArr.Length > 1) { bOk = Int32.TryParse(sArr[1], out iM); if (!bOk) return tsp; }
      if (sArr.Length > 2) { bOk = Int32.TryParse(sArr[2], out iS); if (!bOk) return tsp; }
      tsp = new TimeSpan(iH, iM, iS);
      if ((sTxt.ToLower().Contains("pm") || sTxt.ToLower().Contains("p.m.")) && tsp.Hours < 12) tsp = tsp.Add(TimeSpan.FromHours(12));
      return tsp;
    }


//-----------------------

    private void SetRbns()
    {
      // A new reminder takes its tone from BasicSetup, while an edited one takes it from its job;
      // the start tone is kept in _ringToneAtStart.
      if (_alarmJob == null)
      {
        rbnToneWindowsShort.IsChecked = Global.BasicSetup.RingTone == AlarmJob.RingToneEn.WindowsShort;
        rbnToneWindowsLong. IsChecked = Global.BasicSetup.RingTone == AlarmJob.RingToneEn.WindowsLong ;
        rbnToneAlarmClock.  IsChecked = Global.BasicSetup.RingTone == AlarmJob.RingToneEn.AlarmClock  ;
        _ringToneAtStart = Global.BasicSetup.RingTone;
      }
      else
      {
        rbnToneWindowsShort.IsChecked = _alarmJob.RingTone == AlarmJob.RingToneEn.WindowsShort;
        rbnToneWindowsLong. IsChecked = _alarmJob.RingTone == AlarmJob.RingToneEn.WindowsLong ;
        rbnToneAlarmClock.  IsChecked = _alarmJob.RingTone == AlarmJob.RingToneEn.AlarmClock  ;
        _ringToneAtStart = _alarmJob.RingTone;
      }


      // Restores the stored mode. Before is used only when an entry exists and otherwise falls
      // back to At; Undef is treated as At.
      switch (Global.BasicSetup.TimeChooseMode)
      {
        case AlarmJob.TimeChooseModeEn.Before:
          if (_entry != null) rbnRemindBefore.IsChecked = true;
          else                rbnRemindAt    .IsChecked = true;
          break;
        case AlarmJob.TimeChooseModeEn.Undef : 
        case AlarmJob.TimeChooseModeEn.At    : rbnRemindAt    .IsChecked = true; break;
        case AlarmJob.TimeChooseModeEn.In    : rbnRemindIn    .IsChecked = true; break;
      }
    }

//------------------------------

    private TimeSpan ParseTime(string pStr, out int pOffsetKind)
    {
      // A leading '+' or '-' is reported as +1 or -1 in pOffsetKind, and every such sign is
      // removed before parsing; pOffsetKind is 0 when neither sign leads.
      pOffsetKind = 0;
      string sTxt = pStr.Trim();
      if (sTxt.StartsWith("+")) {pOffsetKind = +1; sTxt = sTxt.Replace("+", "");}
      else if (sTxt.StartsWith("-")) {pOffsetKind = -1; sTxt = sTxt.Replace("-", "");}

      return ParseTimeSpan(sTxt);
    }


//-------------------------------------

    private string DateTimeString(DateTime pDT)
    {
      // The date is written relative to _today: the same day as "Today", the next day as
      // "Tomorrow", any other day as a short date, each followed by HH:MM. DTFromTbx accepts the
      // same forms.
      string sTxt = pDT.Date == _today?                             TG.get("Gen_Today"):
                    pDT.Date-_today == TimeSpan.FromDays(1) ?       TG.get("Gen_Tomorrow"): pDT.ToShortDateString();
      return sTxt + " " + PrivoVan.Util.HourMinuteStr(pDT.TimeOfDay);
    }


//-------------------------------------


    public   DateTime DTFromTbx (TextBox pTbx)
    {
      string sTxt;
      string sErr = string.Empty;
      DateTime dt= DateTime.MinValue;
      // Tokens are split on spaces and commas.
      string[] arrStr = pTbx.Text.Split(new char[]{' ', ','}, StringSplitOptions.RemoveEmptyEntries);

      // A single token is taken as a time for today: "7:30" becomes ["Today", "7:30"].
      if (arrStr.Length == 1 )                           // Eingabe unter HHMM Modus
      {
        sTxt = arrStr[0];
        arrStr = new string[2];
        arrStr[0] = TG.get("Gen_Today");
        arrStr[1] = sTxt;
      }

      // The first token is a localized date word (compared case-insensitively) or a literal date,
      // and the second is the time; further tokens are ignored. Empty text gives no tokens and
      // returns MinValue without a message.
      if (arrStr.Length >= 2)                            // Number of params HHMM mode or D+HHMM mode
      {
        string sDate;
        if      (arrStr[0].Trim().ToLower() == TG.get("Gen_Today").ToLower()   ) sDate = _today.ToShortDateString();                      // today
        else if (arrStr[0].Trim().ToLower() == TG.get("Gen_Tomorrow").ToLower()) sDate = (_today + TimeSpan.FromDays(1)).ToShortDateString(); // tomorrow
        else                                                                     sDate = arrStr[0];                                           // explicit date

        // Dots are accepted as time separators: "Tomorrow 7.30" is parsed as tomorrow's short date
        // plus " 7:30" under the current culture.
        sTxt = arrStr[1].Replace(".", ":");
        bool bOk = DateTime.TryParse(sDate + " " + sTxt, out dt);         // prüft, ob auch absurde Zeiten wie "7hh 74mm" passen; 'Uhr' muss weggelassen sein
        if (!bOk)
        {
          sErr = TG.get("AlarmJobNew_MsgDateTineInvalid");
        }
      }
      // On a parse failure this warns, selects and focuses the box, and returns MinValue.
      if (!string.IsNullOrEmpty(sErr))
      {
        PrivoVan.MsgBoxes.Warning(sErr);
        pTbx.SelectAll();
        pTbx.Focus();
        return dt;                                        // Eingabefehler, RC false
      }
  
      return dt;
    }
    


//--------------------------

    private string AppendTime(string pDateStr, TimeSpan pTsp)
    {
      string sNewDateTimeStr;
      // Keeps the first word (the date or "Today"/"Tomorrow") and replaces the rest with the
      // picked time; empty text gets "Today".
      string[] arrSplit = pDateStr.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
      if (arrSplit.Length == 0) {sNewDateTimeStr = TG.get("Gen_Today") + " " + PrivoVan.Util.HourMinuteStr(pTsp);}
      else {sNewDateTimeStr = arrSplit[0] + " " + PrivoVan.Util.HourMinuteStr(pTsp);}
      return sNewDateTimeStr;
    }


//--------------------------

    private void SetTbxwidths()
    {
      // The widths are fixed from sample strings measured with tbxRemindAt's font.
      tbxRemindAt.MinWidth = tbxRemindAt.MaxWidth = PrivoVan.Util.GetTextWidth("11.12.2013 22:22X", tbxRemindAt);
      // The sample text is used only for measuring; every constructor overwrites tbxRemindIn
      // afterwards.
      tbxRemindIn.Text = "00:30:00";
      tbxRemindIn.MinWidth = tbxRemindIn.MaxWidth =  PrivoVan.Util.GetTextWidth(tbxRemindIn.Text + "X",tbxRemindAt);
      tbxRemindBefore.MinWidth = tbxRemindBefore.MaxWidth = tbxRemindIn.MinWidth;
    }


//--------------------------

    private static void PlayRingTone(AlarmJob.RingToneEn pRingTone)
    {
      switch(pRingTone)
      {
        case AlarmJob.RingToneEn.WindowsShort:                                     // Windows Ding
          SystemSounds.Asterisk.Play();
          break;
        // Plays four dings 300 ms apart. Thread.Sleep runs on the calling thread, so the dialog
        // waits about 0.9 s.
        case AlarmJob.RingToneEn.WindowsLong:                                      // Windows Dings
          SystemSounds.Asterisk.Play();
          for(int i=0; i<3; i++) {System.Threading.Thread.Sleep(300); SystemSounds.Asterisk.Play();}
          break;
        case AlarmJob.RingToneEn.AlarmClock:                                      //Alter Wecker
          try
          {
            // The alarm wav is loaded from the application's resources; SoundPlayer.Play returns
            // without waiting for the sound to end.
            System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(new Uri("../Images/alter_wecker.wav", UriKind.Relative));
            System.Media.SoundPlayer player = new System.Media.SoundPlayer(sri.Stream);
            player.Play();
          }
          catch (Exception ex)
          {
            // A missing resource or a playback error is shown as info and not passed on.
            PrivoVan.MsgBoxes.Info(ex.Message, TG.get("AlarmJobNew_MsgSondProb"));
            return;
          }
          break;

        case AlarmJob.RingToneEn.None: break;
      }
    }
  }
}
