/*
 * Shows an informational message window with a large italic message and a fixed-size OK button. It
 * plays the Asterisk system sound when created.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrivoVan.MsgBoxDialogs
  { //=================
  public partial class InfoMsgBox : Window
    { //=================
    #region Properties

    public string Message { get; set; }

    #endregion  Properties

    //=================
    public InfoMsgBox(string pMessage, string pTitle)
      { //-------------
      InitializeComponent();

      Title = pTitle;
      Message = pMessage;

      tblMessage.FontSize = 20;
      tblMessage.FontStyle = FontStyles.Italic;
      tblMessage.FontWeight = FontWeights.Normal;

      btnOk.FontSize = 16;
      btnOk.FontStyle = FontStyles.Normal;

      // The window binds to itself so its properties such as Message resolve.
      this.DataContext = this;
      // The sound plays on construction, before the window appears.
      System.Media.SystemSounds.Asterisk.Play();
      }  //--------------

    #region Events

    private void btnOk_Click(object sender, RoutedEventArgs e)
      { //----------------
      Close();
      }  //-----------------

    #endregion  Events
    } //======================
  } //=====================
