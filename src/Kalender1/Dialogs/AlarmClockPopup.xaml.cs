/*
 * Shows the alarm popup when an alarm goes off. The constructor sets the title and message, widens
 * the window to fit the title, styles the text, binds the window to itself and starts the ring
 * tone. OK just closes the popup. The new-alarm button opens NewAlarmJobDlg seeded with the
 * triggering job and hands any returned job to AlarmJobHandling.CheckInReminder. The popup closes
 * on success and shows AlarmJobHandling.ErrorText on failure.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

using Kalender1.Entities;
using Kalender1.Handler;

namespace Kalender1.Dialogs
  { //===================
  /// <summary>
  /// Interaktionslogik für AlarmClockPopup.xaml
  /// </summary>
  public partial class AlarmClockPopup : Window
    { //================
    /// <summary>
    /// The alarm job that raised this popup, kept so the new-alarm dialog can start from its
    /// values.
    /// </summary>
    private AlarmJob _alarmJob;

    #region Properties

    /// <summary>
    /// Read through the window's own DataContext, so it must be set before the window is displayed.
    /// </summary>
    public string Message { get; set; }

    #endregion  Properties

    //===================
    public AlarmClockPopup(string pMessage, string pTitle, AlarmJob.RingToneEn pRingTone, AlarmJob pAlarmJob)
      { //-----------------
      InitializeComponent();

      Title = pTitle;
      Message = pMessage;
      _alarmJob = pAlarmJob;

      // Measures the title plus "X " and adds 30 %, only ever raising MinWidth; e.g. 200 becomes
      // 260, which replaces a MinWidth of 150 but not one of 300.
      double lWidth = PrivoVan.Util.GetTextWidth(pTitle + "X ", this);
      lWidth *= 1.3;
      if (lWidth > MinWidth)
        MinWidth = lWidth;

      tblMessage.FontSize = 20;
      tblMessage.FontStyle = FontStyles.Italic;
      tblMessage.FontWeight = FontWeights.Normal;

      btnOk.FontSize = 16;
      btnOk.FontStyle = FontStyles.Normal;
      
      // Makes the window its own binding source so its properties such as Message resolve.
      this.DataContext = this;

      // The tone starts while the window is still being constructed, before it is shown.
      AlarmJobHandling.PlayRingTone(pRingTone);
      } //------------------


    #region Events

    //=====================
    private void btnOk_Click(object sender, RoutedEventArgs e)
      { //--------------------
      Close();
      } //-------------------

    //=====================
    private void btnNewAlarmJob_Click(object sender, RoutedEventArgs e)
      { //------------------
      NewAlarmJobDlg lNewAlarmJobDlg = new NewAlarmJobDlg(_alarmJob);
      lNewAlarmJobDlg.ShowDialog();

      // A null AlarmJob means the dialog produced no job, so nothing is checked in and the popup
      // stays open.
      if (lNewAlarmJobDlg.AlarmJob != null)
        {
        bool lOK = AlarmJobHandling.CheckInReminder(lNewAlarmJobDlg.AlarmJob);
        if (lOK == true)
          Close();
        else
          PrivoVan.MsgBoxes.Error(AlarmJobHandling.ErrorText);
        }
      } //--------------

  //=============
    private void RingRing()
      { //----------------
      try
        {
        System.Windows.Resources.StreamResourceInfo sri = Application.GetResourceStream(new Uri("../Images/alter_wecker.wav", UriKind.Relative));
        System.Media.SoundPlayer lSoundPlayr = new System.Media.SoundPlayer(sri.Stream);
        lSoundPlayr.Play();
        }
      catch (Exception ex)
        {
        PrivoVan.MsgBoxes.Info(ex.Message, "SoundProblem");
        }
      } //--------------

    //=======================
    private void Window_Loaded(object sender, RoutedEventArgs e)
      { //------------------
       } //------------------

    #endregion Events
    } //====================
  } //==================
