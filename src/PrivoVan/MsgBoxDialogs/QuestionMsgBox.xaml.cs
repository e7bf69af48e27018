/*
 * Shows a yes/no question window in which every constructor chains into the five-argument one,
 * which sets the title, text and captions with TG.get fallbacks, resets Result to None and binds
 * the window to itself. A button click stores Yes or No in Result and closes the window, and
 * closing stores the window data under the construction key only when that key is non-null.
 */
using static Kalender1.Data.Global;
using Kalender1.Utilities;

namespace PrivoVan.MsgBoxDialogs
{
  /// <summary>
  /// Interaction logic for QuestionMsgBox.xaml
  /// </summary>
  public partial class QuestionBox
  {
    private readonly string _savePositionAs;
    
    public QuestionBox(string pQuestionText,string pTitel, string pBtnPosText, string pBtnNegText, string pSavePositionAs)
    {
      InitializeComponent();

      _savePositionAs = pSavePositionAs;
      // A null key skips both this restore and the store on closing.
      if(_savePositionAs != null)
      {
        WindowDataTable.SetWindowPosAndSize(_savePositionAs,this);
      }
      
      if (!string.IsNullOrEmpty(pTitel))
      {
        Title = pTitel;
      }
      else 
      {
        Title = TG.get("Gen_Question") + ". . . ";
      }
      
      QuestionText = pQuestionText;
      tblQuestion.FontSize = 20;
      tblQuestion.FontStyle = System.Windows.FontStyles.Italic;
      tblQuestion.FontWeight = System.Windows.FontWeights.Normal;

      // Only null falls back here, so an empty string leaves the button blank; the title also
      // falls back on empty.
      btnYes.Content = (pBtnPosText != null) ? pBtnPosText : TG.get("Gen_Yes");
      btnNo.Content  = (pBtnNegText != null) ? pBtnNegText : TG.get("Gen_No");
      btnYes.FontSize = btnNo.FontSize = 16;
      btnYes.FontStyle = btnNo.FontStyle = System.Windows.FontStyles.Normal;
      btnYes.FontWeight = btnNo.FontWeight = System.Windows.FontWeights.Normal;
      
      // Stays None if the window closes without a button click, for example through the title bar.
      Result = System.Windows.MessageBoxResult.None;
      
      // QuestionText has no change notification, so it must be set before this binding reads it.
      DataContext = this;
      System.Media.SystemSounds.Beep.Play();
    }

    public QuestionBox(string pQuestionText, string pTitel, string pBtnPosText, string pBtnNegText)
      : this(pQuestionText, pTitel, pBtnPosText, pBtnNegText, null)
    {
    }
    public QuestionBox(string pQuestionText, string pTitel) 
      : this(pQuestionText, pTitel, TG.get("Gen_Yes"), TG.get("Gen_No"))
    {
    }
    public QuestionBox(string pQuestionText)
      : this(pQuestionText, null)
    {
    }
    /// <summary>
    /// Null captions here are not replaced by defaults.
    /// </summary>
    public QuestionBox(string pQuestionText, string pBtnText1, string pBtnText2)
      : this(pQuestionText)
    {
      btnYes.Content = pBtnText1;
      btnNo.Content = pBtnText2; 
    }

    public string QuestionText { get; set; }
    public System.Windows.MessageBoxResult Result;
    
    private void btnYes_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      Result = System.Windows.MessageBoxResult.Yes;
      Close();
    }

    private void btnNo_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      Result = System.Windows.MessageBoxResult.No;
      Close();
    }
    
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (_savePositionAs != null)
      {
        WindowDataTable.StoreWindowData(_savePositionAs, this);
      }
    }
  }
}
