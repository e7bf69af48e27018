/*
 * Shows a warning message window with a smaller italic message font and a height capped below the
 * screen height. It plays the Beep system sound when created; OK closes it.
 */
using System.Windows;
using System.Windows.Controls;


namespace PrivoVan.MsgBoxDialogs
  { //===================
  public partial class WarningMsgBox : Window
    { //=================
    #region Properties

    public string Message { get; set; }

    #endregion  Properties

    //==================
    public WarningMsgBox(string pMessage, string pTitle)
      { //----------------
      InitializeComponent();

      Title = pTitle;
      Message = pMessage;

      tblMessage.FontSize = 14;
      tblMessage.FontStyle = FontStyles.Italic;
      tblMessage.FontWeight = FontWeights.Normal;

      btnOk.FontSize = 16;
      btnOk.FontStyle = FontStyles.Normal;

      // Caps the height at 90 % of the primary screen, e.g. 972 on a 1080-pixel screen.
      this.MaxHeight = SystemParameters.PrimaryScreenHeight * 0.9;
      this.DataContext = this;

      // The beep plays on construction, before the window appears.
      System.Media.SystemSounds.Beep.Play();
      }  //---------------

    #region Events

    private void btnOk_Click(object sender, RoutedEventArgs e)
      { //-----------------
      Close();
      }  //-------------------

    #endregion  Events
    } //====================
  } //==================
