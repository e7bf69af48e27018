/*
 * Error dialog built like the information box: the caller supplies the title and message, fonts
 * are set in code, the window becomes its own DataContext and plays the hand system sound; OK
 * closes it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Media;
using System.Xml.Serialization;

namespace PrivoVan.MsgBoxDialogs
{
    /// <summary>
    /// Dialog for error messages
/// </summary>
    public partial class ErrorMsgBox : Window
    {

        public string Message { get; set; }
    

        public ErrorMsgBox(string pMessage, string pTitle) {
            InitializeComponent();
            Title = pTitle;
            Message = pMessage;
            // Set font of message and button
            tblMessage.FontSize = 20;
            tblMessage.FontStyle = FontStyles.Italic;
            tblMessage.FontWeight = FontWeights.Normal;
            btnOk.FontSize = 16;
            btnOk.FontStyle = FontStyles.Normal;

            // Keeps the window within 90% of the primary screen's height, even for a long message.
            MaxHeight = SystemParameters.PrimaryScreenHeight * 0.9;

            DataContext = this;
            SystemSounds.Hand.Play();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e) {
            Close();
        }
    }
}
