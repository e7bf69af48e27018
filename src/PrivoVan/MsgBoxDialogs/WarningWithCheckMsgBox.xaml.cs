/*
 * Warning window that shows a message with an option check box, beeps when constructed, and
 * reports the check box state through IsChecked once OK is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace PrivoVan.MsgBoxDialogs
{
    public partial class WarningWithCheckMsgBox : Window
    {
        #region Properties
        //----------------------
        public String Message { get; set; }
        public String CheckBoxText { get; set; }
        /// <summary>
        /// Stays false unless OK is clicked; closing the window any other way leaves it at its
        /// default.
        /// </summary>
        public bool IsChecked { get; set; }
        //----------------------
        #endregion

        #region Construction
        //----------------------
        public WarningWithCheckMsgBox(String pMessage, String pTitle, String pCheckText, bool pOptionIsChecked)
        {

            // Must run first, since the following lines use cbxOption, tblMessage and btnOk, which
            // it creates.
            InitializeComponent();

            this.Title = pTitle;
            this.Message = pMessage;
            // Two spaces are prepended to the supplied text.
            CheckBoxText = "  " + pCheckText;
            cbxOption.IsChecked = pOptionIsChecked;

            tblMessage.FontSize = 14;
            tblMessage.FontStyle = FontStyles.Italic;
            tblMessage.FontWeight = FontWeights.Normal;
            //
            btnOk.FontSize = 16;
            btnOk.FontStyle = FontStyles.Normal;
            //
            this.DataContext = this;
            System.Media.SystemSounds.Beep.Play();
        }

        #region Button_Choosen
        //----------------------
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The check box state is copied only here, on OK.
            IsChecked = cbxOption.IsChecked.Value;
            Close();
        }
        //----------------------
        #endregion

        //----------------------
        #endregion
    }
}
