/*
 * Static shortcuts for modal message dialogs. Each call creates its dialog window, shows it with
 * ShowDialog, which blocks until the window closes, and then returns the dialog's outcome where it
 * has one. Overloads without a title supply a localized default through TG.get, and the check-box
 * variants default the box to unchecked.
 */
using System.Windows;
using PrivoVan.MsgBoxDialogs;
using Kalender1.Constants;

using Kalender1.Utilities;

namespace PrivoVan
    {
    public class MsgBoxes		
        {
        public static           void Info(string pMsg,string pTitle)                { InfoMsgBox infoMsgBox=new InfoMsgBox(pMsg,pTitle);                                infoMsgBox.ShowDialog();                                                                                  }
        public static           void Info(string pMsg)                              { Info(pMsg,TG.get("Gen_Info")); }
        public static           void Ok(string pMsg,string pTitle)                  { OkMsgBox okMsgBox=new OkMsgBox(pMsg,pTitle);                                      okMsgBox.ShowDialog();                                                                              }
        public static           void Ok(string pMsg)                                { Ok(pMsg,TG.get("Gen_Info")); }

        public static           void Warning(string pMsg,string pTitle)             { WarningMsgBox warningMsgBox=new WarningMsgBox(pMsg,pTitle);                       warningMsgBox.ShowDialog();                                                                       }
        public static           void Warning(string pMsg)                           { Warning(pMsg,TG.get("Gen_Warning")); }
        /// <summary>
        /// Returns the check box state read after the dialog has closed, so the caller gets the
        /// user's final choice.
        /// </summary>
        public static           bool WarningWithCheck(string pMsg,string pTitle,string pCheckBoxText,bool pIsChecked) { WarningWithCheckMsgBox warningWithCheckMsgBox=new WarningWithCheckMsgBox(pMsg,pTitle,pCheckBoxText,pIsChecked); warningWithCheckMsgBox.ShowDialog(); return warningWithCheckMsgBox.IsChecked;                                 }
        public static           bool WarningWithCheck(string pMsg,string pTitle,string pCheckBoxText) { return WarningWithCheck(pMsg,pTitle,pCheckBoxText,false); }
        public static           bool WarningWithCheck(string pMsg,string pCheckBoxText) { return WarningWithCheck(pMsg,TG.get("Gen_Warning"),pCheckBoxText,false); }


        public static           void Error(string pMsg,string pTitle)               { ErrorMsgBox errorMsgBox=new ErrorMsgBox(pMsg,pTitle);                             errorMsgBox.ShowDialog();                                                                                 }
        public static           void Error(string pMsg)                             { Error(pMsg,TG.get("Gen_Error")); }

        /// <summary>
        /// The returned MessageBoxResult is whatever the QuestionBox stored in Result when it
        /// closed.
        /// </summary>
        public static           MessageBoxResult Question(string pQuestionText)     { QuestionBox questionBox=new QuestionBox(pQuestionText);                           questionBox.ShowDialog();   return questionBox.Result;  }
        public static           MessageBoxResult Question(string pQuestionText,string pTitel)     { QuestionBox questionBox=new QuestionBox(pQuestionText,pTitel);                           questionBox.ShowDialog();   return questionBox.Result;  }
        /// <summary>
        /// The two strings are passed as button texts, not as a title.
        /// </summary>
        public static           MessageBoxResult Question(string pQuestionText,string pBtnText1,string pBtnText2)     { QuestionBox questionBox=new QuestionBox(pQuestionText,pBtnText1,pBtnText2);                           questionBox.ShowDialog();   return questionBox.Result;  }
        /// <summary>
        /// pSavePositionAs is passed straight to QuestionBox along with the title and the two
        /// button texts.
        /// </summary>
        public static           MessageBoxResult Question(string pQuestionText,string pTitle,string pBtnText1,string pBtnText2
                                                                ,string pSavePositionAs)     { QuestionBox questionBox=new QuestionBox(pQuestionText,pTitle,pBtnText1,pBtnText2,pSavePositionAs);                           questionBox.ShowDialog();   return questionBox.Result;  }



	    }
    }
