/*
 * Collects print settings, validates them and drives printing of the calendar shown in a
 * CalendarWdw. The settings object is static: the first dialog instance loads it from XML and
 * later ones reuse it. DoPrint parses the margin text, checks the four corner icon inputs, has the
 * CalendarWdw build its print layout, optionally shows a preview, prints, and then rebuilds the
 * normal calendar view. The preview and print buttons close the dialog only when printing
 * succeeded.
 */
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.UserControls;
using Kalender1.Utilities;
using PrivoVan;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Kalender1.Windows
{
  /// <summary>
  /// Interaktionslogik für PrintCalendarDlg.xaml
  /// </summary>
  public partial class PrintCalendarDlg : Window
  {
    // ===================
    //  Members
    // ===================

    private string _errorStr;
    private CalendarWdw _calWdw;
    // Data from last usage of this dialog
    private static PrintUserSettings _printUserSettings;

    private IconInfoUC _ucIconInfoTL, _ucIconInfoTR, _ucIconInfoBL, _ucIconInfoBR;

    // ===================
    //  Props
    // ===================

    public static PrintUserSettings PrintUserSettings
    {
      get { return _printUserSettings; }
      set { _printUserSettings = value; }
    }

    public static string MarginStr { get; set; }

    // ===================
    //  C'tors
    // ===================

    /// <summary>
    /// Receives current CalendarWdw
    /// </summary>
    /// <param name="pCalWdw"></param>
    public PrintCalendarDlg(
      CalendarWdw pCalWdw)
    {
      if (_printUserSettings == null)
      {
        // Loaded only when no settings exist yet in this process, so values edited in an earlier
        // dialog carry over.
        _printUserSettings = PrintUserSettings.LoadFromXML();
      }

      InitializeComponent();

      DataContext = this;
      _calWdw = pCalWdw;

      if (String.IsNullOrEmpty(MarginStr))
      {
        // Static default of "5" when nothing is set; GetMargin parses the settings' own MarginStr,
        // not this property.
        MarginStr = 5.ToString();
      }

      // IconInfos
      _ucIconInfoTL = new IconInfoUC(_printUserSettings.IconTL);
      _ucIconInfoTR = new IconInfoUC(_printUserSettings.IconTR);
      _ucIconInfoBL = new IconInfoUC(_printUserSettings.IconBL);
      _ucIconInfoBR = new IconInfoUC(_printUserSettings.IconBR);
      // Added top-left, top-right, bottom-left, bottom-right; each control works on the matching
      // corner entry of the settings.
      scpIconInfos.Children.Add(_ucIconInfoTL);
      scpIconInfos.Children.Add(_ucIconInfoTR);
      scpIconInfos.Children.Add(_ucIconInfoBL);
      scpIconInfos.Children.Add(_ucIconInfoBR);
    }

    #region Events

    private void btnSaveSettings_Click(object sender, RoutedEventArgs e)
    {
      // Saves the whole shared settings object; the margin is copied into it only by DoPrint.
      if (_printUserSettings.SaveToXML())
      {
        MsgBoxes.Info(TG.get("Print_msg_SettingsSavedOK"));
      }
      else
      {
        MsgBoxes.Warning(TG.get("Print_msg_SettingsSavedError"));
      }
    }

    private void btnPreview_Click(object sender, RoutedEventArgs e)
    {
      bool closeItAfterPrinting = DoPrint(true);
      if (closeItAfterPrinting)
        this.Close();
    }

    private void btnPrint_Click(object sender, RoutedEventArgs e)
    {
      bool closeItAfterPrinting = DoPrint(false);
      if (closeItAfterPrinting)
        this.Close();
    }

    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      Close();
    }

    private void Window_Activated(object sender, EventArgs e)
    {
    }

    #endregion

    #region Print

    /// <summary>
    /// Do the user's input checking followed by print and preview 
    /// </summary>
    private bool DoPrint(bool pWithPreview)
    {
      bool retOk = false;

      // Check input of margins at first
      Thickness margin = GetMargin();

      // GetMargin signals invalid input with a Thickness of -1 on all sides and leaves the message
      // in _errorStr.
      if (margin.Left < 0)
      {
        MsgBoxes.Warning(_errorStr);
        this.tbxMargin.SelectAll();
        this.tbxMargin.Focus();
        return false;
      }

      _printUserSettings.Margin = margin;

      // Check input of further texts
      if (CheckUserInput() != true)
      {
        this.expIconInfos.IsExpanded = true;
        return false;
      }

      // Cleared while the print layout is built so MonthCalDataVM gives the current month the
      // plain current-year header; set back below.
      Kalender1.Data.Global.ShowToday = false;

      _calWdw.CreateCalendarPrintWdw(_printUserSettings);

      bool doPrintCalFinally = true;

      // Show preview
      if (pWithPreview)
      {
        doPrintCalFinally = ShowPrintPreview(_calWdw, _printUserSettings);
      }

      if (doPrintCalFinally)
      {
        // Print the calendar
        retOk = Kalender1.Handler.Printing.PrintCalendarViaFixedDoc(_calWdw, _printUserSettings);
      }

      Kalender1.Data.Global.ShowToday = true;
      // Forces the month controls to be rebuilt; the view is then restored by a refresh when group
      // selectors are shown, otherwise by recreating the calendar.
      _calWdw.RebuiltMonthCalUCs = true;

      // Try to recover previous calendar view!
      if (_printUserSettings.ShowGroupSelectors == true)
        _calWdw.DoRefreshCalendar();
      else
        _calWdw.CreateCalendarWdw(null, null);

      return retOk;
    }

    /// <summary>
    /// Show preview ?
    /// </summary>
    private bool ShowPrintPreview(
      CalendarWdw pCalWdw, 
      PrintUserSettings pPrintCalInfo)
    {
      Size size = new Size(1122.6, 793.8);

      PrintViewUC printview = new PrintViewUC(pCalWdw, pPrintCalInfo, size);

      PrintPreviewDlg ppDlgX = new PrintPreviewDlg(printview, pPrintCalInfo.Margin);
      ppDlgX.ShowDialog();

      // Get result back
      return ppDlgX.DoPrint;
    }

    #endregion

    // =================
    //  Static Helpers
    // =================

    /// <summary>
    /// Checks the user input of margins
    /// </summary>
    private Thickness GetMargin()
    {
      Thickness retThic = new Thickness(-1);
      int[] mgs = { -1, -1, -1, -1 };
      int idx = 0;

      // Commas and spaces separate parts; more than four parts is an error, and empty text fails
      // because finished then starts false.
      string[] strs = _printUserSettings.MarginStr.Split(new char[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
      if (strs.Length > 4)
        _errorStr = TG.get("Print_msg_MaxFourMargins");
      else
      {
        bool finished = strs.Length > 0;
        foreach (string str in strs)
        {
          int val = -1;
          // Each part must be an integer from 0 to 40; the first failure stops the loop.
          finished = int.TryParse(str, out val);
          if (finished)
            finished = val >= 0 && val <= 40;

          if (!finished)
            break;

          mgs[idx] = val;
          idx++;
        }
        if (!finished)
          _errorStr = TG.get("Print_msg_MarginLimits",
            0.ToString(),
            40.ToString());
        else
        {
          // Missing values come from given ones: "5" gives 5 on all sides, "5,10" gives left 5,
          // top 10, right 5, bottom 10, and "5 10 15" gives bottom 10.
          if (mgs[1] < 0)
            mgs[1] = mgs[0];
          if (mgs[2] < 0)
            mgs[2] = mgs[0];
          if (mgs[3] < 0)
            mgs[3] = mgs[1];
          // Each value is scaled by 3.78, so 10 becomes 37.8.
          double mgl = mgs[0] * 3.78;
          double mgt = mgs[1] * 3.78;
          double mgr = mgs[2] * 3.78;
          double mgb = mgs[3] * 3.78;

          retThic = new Thickness(mgl, mgt, mgr, mgb);
        }
      }

      return retThic;
    }

    /// <summary>
    /// Checks the user's input of further texts
    /// </summary>
    /// <returns></returns>
    private bool CheckUserInput()
    {
      // Short-circuits, so controls after the first failing one are not checked.
      return _ucIconInfoTL.CheckUserInput() &&
      _ucIconInfoTR.CheckUserInput() &&
      _ucIconInfoBL.CheckUserInput() &&
      _ucIconInfoBR.CheckUserInput();
    }
  }
}
