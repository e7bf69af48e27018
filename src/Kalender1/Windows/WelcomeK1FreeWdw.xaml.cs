using System.Windows;
using System.Windows.Controls;
using Kalender1.Handler;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaktionslogik für WelcomeK1FreeWdw.xaml
    /// </summary>
    public partial class WelcomeK1FreeWdw : Window
    {
        public WelcomeK1FreeWdw()
        {
            InitializeComponent();
            var lTbl = this.FindResource("WelcomeDlg_TblNewUser") as TextBlock;
            scpMain.Children.Insert(1, lTbl);
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
