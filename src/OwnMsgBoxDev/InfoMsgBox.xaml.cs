/*
 * Information dialog: the constructor stores the text in Message, sets the message and button
 * fonts in code, makes the window its own DataContext and plays the asterisk system sound; the OK
 * button closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;

namespace OwnMsgBoxDev
{
    /// <summary>
    /// Interaction logic for InfoMsgBox.xaml
    /// </summary>
    public partial class InfoMsgBox : Window
    {
        const double FONT_SIZE_MSG = 20;

        #region Public Properties
        public string Message { get; set; }
        #endregion
        #region Konstruktor
        public InfoMsgBox(string pMessage ) {
            InitializeComponent();
            Title = "Information";
            Message = pMessage;
            // Set font of message and button
            tblMessage.FontSize = FONT_SIZE_MSG;
            tblMessage.FontStyle = FontStyles.Italic;
            tblMessage.FontWeight = FontWeights.Bold;
            btnOk.FontSize = 16;
            btnOk.FontStyle = FontStyles.Normal;
            // Done last, after Message is set, because the auto-property raises no change
            // notification.
            DataContext = this;
            SystemSounds.Asterisk.Play();
        }
        #endregion

        private void btnOk_Click(object sender, RoutedEventArgs e) {
            Close();
        }

    }
}
