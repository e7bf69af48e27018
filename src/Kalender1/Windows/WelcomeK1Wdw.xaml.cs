/*
 * Opens the welcome window, placing the new-user TextBlock resource second in scpMain and showing
 * tblCopiedFromFree when pCopiedFromFree is true.
 */
using System.Windows;
using System.Windows.Controls;
using Kalender1.Handler;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaktionslogik für WelcomeK1Wdw.xaml
    /// </summary>
    public partial class WelcomeK1Wdw : Window
    {
        public WelcomeK1Wdw(bool pCopiedFromFree)
        {
            InitializeComponent();
            var lTbl = this.FindResource("WelcomeDlg_TblNewUser") as TextBlock;
            // Insert at position 1 needs scpMain to hold at least one child already.
            scpMain.Children.Insert(1, lTbl);
            // Daten aus Kalender1 Free übernommen: dem Benutzer sagen
            if (pCopiedFromFree) tblCopiedFromFree.Visibility = Visibility.Visible;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
