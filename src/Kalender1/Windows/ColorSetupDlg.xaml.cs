/*
 * Lets the user choose month-header, Sunday and today colors from the fixed ColorSetup palettes,
 * toggle Saturday marking and a 3D or plain month header, or apply one of six preset designs. The
 * constructor clones the given setup twice: _csOrig stays as the baseline and _csWork takes every
 * edit. SetMaskFields copies _csWork into the controls while _eventsByProgram silences the change
 * handlers. User changes flow back through GetMaskFields, then SetDesignRbns marks a matching
 * design and Save is enabled only while the two setups differ. The three Done flags record how the
 * dialog was left.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Interop;
using Kalender1.Data;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
  public partial class ColorSetupDlg : Window
  {
    /// <summary>
    /// These are separate clones, so edits never reach the caller's object, and _csOrig is only
    /// read, for the Save comparison.
    /// </summary>
    private ColorSetup _csOrig, _csWork;
    public ColorSetup WorkSetup { get { return _csWork; } }
    public ColorSetup OrigSetup { get { return _csOrig; } }

    private List<ComboBoxItem> _monthHeaderTblList;
    /// <summary>
    /// This is true while code writes to the controls, and the combo and click handlers then return
    /// at once, so half-updated controls are not read back into _csWork.
    /// </summary>
    bool _eventsByProgram;

    #region Constructor

    //=== c'tor ===

    public ColorSetupDlg(ColorSetup pColorSetup)
    {
      InitializeComponent();
      btnCancel.ToolTip = Kalender1.Constants.HelpTexts.ColorSetupCancelTTT;

      _csOrig = pColorSetup.Clone();
      _csWork = pColorSetup.Clone();

      _monthHeaderTblList = new List<ComboBoxItem>();

      ComboBoxItem item; int i = 0;
      // Item positions match palette positions, so a combo's SelectedIndex is the color index
      // itself. Labels count from 1: ++i makes the first item's suffix 1.
      foreach (Color c in ColorSetup.MonthHeaderColors)
      {
        item = new ComboBoxItem();
        item.Content = new ColorTbl(c, Colors.Yellow, TG.get("CsuDlg_LetterMonthHeader") + (++i), false);
        _monthHeaderTblList.Add(item);
      }
      cboMonthHeader.ItemsSource = _monthHeaderTblList;

      List<ComboBoxItem> sundayTblList = new List<ComboBoxItem>();
      i = 0;
      // i indexes SundayFgColors in parallel and is raised after use, so labels still read 1, 2
      // and so on. SundayFgColors needs at least as many entries as SundayColors.
      foreach (Color c in ColorSetup.SundayColors)
      {
        item = new ComboBoxItem();
        item.Content = new ColorTbl(c, ColorSetup.SundayFgColors[i], TG.get("CsuDlg_LetterSunday") + (i + 1), false);
        sundayTblList.Add(item);
        i++;
      }
      cboSundayColors.ItemsSource = sundayTblList;

      List<ComboBoxItem> todayTblList = new List<ComboBoxItem>();
      i = 0;
      foreach (Color c in ColorSetup.TodayColors)
      {
        item = new ComboBoxItem();
        item.Content = new ColorTbl(c, Colors.Black, TG.get("CsuDlg_LetterToday") + (++i), true);
        todayTblList.Add(item);
      }
      cboTodayColors.ItemsSource = todayTblList;

      _eventsByProgram = true;
      // SetMaskFields ends with _eventsByProgram false. SetDesignRbns runs after it so that any
      // index corrections are already in _csWork when the designs are compared.
      SetMaskFields();
      SetDesignRbns();

      CancelDone = UseSetupDone = UseAndSaveSetupDone = false;
    }

    #endregion Constructor

    #region Public properties

    public bool UseSetupDone { get; private set; }
    public bool UseAndSaveSetupDone { get; private set; }
    public bool CancelDone { get; private set; }

    #endregion Public properties

    #region Public and private methods

    //=== private methods ===
    class ColorTbl : TextBlock
    {
      /// <summary>
      /// Swatch for one combo item. A today swatch runs horizontally from the color to white at the
      /// middle and back to the color, and any other swatch is a solid fill.
      /// </summary>
      public ColorTbl(Color pBackgroundColor, Color pForegroundColor, string pText, bool pIsToday)
      {
        FontSize = 14.0;
        FontWeight = System.Windows.FontWeights.Bold;
        Foreground = System.Windows.Media.Brushes.Yellow;
        MinWidth = 160.0;
        TextAlignment = System.Windows.TextAlignment.Center;
        Text = pText;

        if (!pIsToday)
        {
          Background = new SolidColorBrush(pBackgroundColor);
        }
        else
        {
          LinearGradientBrush lgrb = new LinearGradientBrush();
          lgrb.StartPoint = new Point(0, 0);
          lgrb.EndPoint = new Point(1.0, 0);
          lgrb.GradientStops.Add(new GradientStop(pBackgroundColor, 0.0));
          lgrb.GradientStops.Add(new GradientStop(System.Windows.Media.Colors.White, 0.5));
          lgrb.GradientStops.Add(new GradientStop(pBackgroundColor, 1.0));
          Background = lgrb;
        }

        // Month headers get yellow text, today black, and Sunday the matching entry of
        // SundayFgColors.
        Foreground = new SolidColorBrush(pForegroundColor);
      }
    }
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      CancelDone = true;
      Close();
    }

    /// <summary>
    /// Each button sets its flag before Close, so Window_Closing sees it and does not count the
    /// close as a cancel.
    /// </summary>
    private void btnUseSetup_Click(object sender, RoutedEventArgs e)
    {
      UseSetupDone = true;
      Close();
    }

    private void btnSave_Click(object sender, RoutedEventArgs e)
    {
      UseAndSaveSetupDone = true;
      Close();
    }

    /// <summary>
    /// This runs on every way of closing, the title bar included, and a close without either use
    /// flag counts as a cancel.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e) { if (!UseSetupDone && !UseAndSaveSetupDone) { CancelDone = true; } }

    private void cbo_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (_eventsByProgram) { return; }
      GetMaskFields();
      SetDesignRbns();
      // Save is enabled only while the edited setup differs from the original, as
      // ColorSetup.Equals judges it.
      btnSave.IsEnabled = !_csWork.Equals(_csOrig);
    }

    private void cbxOrRbn_Click(object sender, RoutedEventArgs e)
    {
      if (_eventsByProgram) { return; }
      GetMaskFields();
      SetDesignRbns();
      btnSave.IsEnabled = !_csWork.Equals(_csOrig);
    }

    /// <summary>
    /// Unlike the combo and click handlers, it does not test _eventsByProgram. Each Design array
    /// holds month-header, Sunday and today indices in that order, MarkSaturdays is forced on and
    /// MonthHeader3D is kept.
    /// </summary>
    private void rbnDesign1_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design1[0];
      _csWork.SundayColorIdx = ColorSetup.Design1[1];
      _csWork.TodayColorIdx = ColorSetup.Design1[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    /// <summary>
    /// Same steps as rbnDesign1_Checked, with Design2, and the four handlers below follow with
    /// Design3 to Design6.
    /// </summary>
    private void rbnDesign2_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design2[0];
      _csWork.SundayColorIdx = ColorSetup.Design2[1];
      _csWork.TodayColorIdx = ColorSetup.Design2[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    private void rbnDesign3_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design3[0];
      _csWork.SundayColorIdx = ColorSetup.Design3[1];
      _csWork.TodayColorIdx = ColorSetup.Design3[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    private void rbnDesign4_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design4[0];
      _csWork.SundayColorIdx = ColorSetup.Design4[1];
      _csWork.TodayColorIdx = ColorSetup.Design4[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    private void rbnDesign5_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design5[0];
      _csWork.SundayColorIdx = ColorSetup.Design5[1];
      _csWork.TodayColorIdx = ColorSetup.Design5[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    private void rbnDesign6_Checked(object sender, RoutedEventArgs e)
    {
      _csWork.MonthHeaderColorIdx = ColorSetup.Design6[0];
      _csWork.SundayColorIdx = ColorSetup.Design6[1];
      _csWork.TodayColorIdx = ColorSetup.Design6[2];
      _csWork.MarkSaturdays = true;
      SetMaskFields();
    }

    /// <summary>
    /// Unchecks all six, then checks only the first design that _csWork matches, so a custom
    /// combination leaves all of them unchecked.
    /// </summary>
    private void SetDesignRbns()
    {
      rbnDesign5.IsChecked = rbnDesign6.IsChecked = rbnDesign4.IsChecked = rbnDesign3.IsChecked = rbnDesign2.IsChecked = rbnDesign1.IsChecked = false;
      if (_csWork.IsDesign1()) { rbnDesign1.IsChecked = true; }
      else if (_csWork.IsDesign2()) { rbnDesign2.IsChecked = true; }
      else if (_csWork.IsDesign3()) { rbnDesign3.IsChecked = true; }
      else if (_csWork.IsDesign4()) { rbnDesign4.IsChecked = true; }
      else if (_csWork.IsDesign5()) { rbnDesign5.IsChecked = true; }
      else if (_csWork.IsDesign6()) { rbnDesign6.IsChecked = true; }
    }

    private void SetMaskFields()
    {
      _eventsByProgram = true;

      // An out-of-range index falls back to 0 and is stored back into _csWork: a SundayColorIdx of
      // 7 with five Sunday colors becomes 0.
      if (_csWork.MonthHeaderColorIdx < 0 || _csWork.MonthHeaderColorIdx >= ColorSetup.MonthHeaderColors.Length) { _csWork.MonthHeaderColorIdx = 0; }
      cboMonthHeader.SelectedIndex = _csWork.MonthHeaderColorIdx;

      if (_csWork.SundayColorIdx < 0 || _csWork.SundayColorIdx >= ColorSetup.SundayColors.Length) { _csWork.SundayColorIdx = 0; }
      cboSundayColors.SelectedIndex = _csWork.SundayColorIdx;

      if (_csWork.TodayColorIdx < 0 || _csWork.TodayColorIdx >= ColorSetup.TodayColors.Length) { _csWork.TodayColorIdx = 0; }
      cboTodayColors.SelectedIndex = _csWork.TodayColorIdx;

      cbxMarkSaturday.IsChecked = _csWork.MarkSaturdays;
      rbnMonthHeader3D.IsChecked = _csWork.MonthHeader3D;
      rbnMonthHeaderPlain.IsChecked = !_csWork.MonthHeader3D;

      _eventsByProgram = false;
    }

    /// <summary>
    /// Reverse of SetMaskFields. The bool casts need both controls to hold true or false, since a
    /// null IsChecked would throw.
    /// </summary>
    private void GetMaskFields()
    {
      _csWork.MonthHeaderColorIdx = cboMonthHeader.SelectedIndex;
      _csWork.SundayColorIdx = cboSundayColors.SelectedIndex;
      _csWork.TodayColorIdx = cboTodayColors.SelectedIndex;
      _csWork.MarkSaturdays = (bool)cbxMarkSaturday.IsChecked;
      _csWork.MonthHeader3D = (bool)rbnMonthHeader3D.IsChecked;
    }
    #endregion Public and private methods
  }
}
