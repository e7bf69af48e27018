/*
 * A window with a body text taken from resources and buttons to buy, import a key file or leave.
 * Buying opens BuyMailDlg and closes this window only when that dialog reports a purchase.
 * Importing sets KeyFileImported from ExpirationChecker.ImportKeyFile and closes the window on
 * success, so the caller can read the property once the window is gone. Three commands bound to
 * Ctrl+Shift+Alt gestures pass straight through to ExpirationChecker. They create or delete the
 * key file or delete the test-period expiration files.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kalender1.Handler;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaktionslogik für ThankYouWdw.xaml
    /// </summary>
    public partial class ThankYouWdw : Window
    {
        //--------------------------------------
        // Properties
        //--------------------------------------
        public static RoutedUICommand SecretCmd1 { get; private set; }
        public static RoutedUICommand SecretCmd2 { get; private set; }
        public static RoutedUICommand SecretCmd3 { get; private set; }
        public bool KeyFileImported { get; private set; }

        //------------------------------------------
        // Contructor
        //------------------------------------------
        public ThankYouWdw()
        {
            InitializeComponent();
            var lTbl = this.FindResource("ThankYou_TBL_Body") as TextBlock;
            // Inserting at index 1 places the body after the first child that XAML puts in
            // scpMain. scpMain must already hold at least one child, or Insert throws.
            scpMain.Children.Insert(1, lTbl);

            // The static commands are recreated for every window and bound only to this instance,
            // so their gestures act only while this window has keyboard focus.
            SecretCmd1 = new RoutedUICommand("CreateKeyFile", "SecretCmd1", typeof(ThankYouWdw));
            SecretCmd1.InputGestures.Add(new KeyGesture(Key.Q, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(SecretCmd1, HandleCreateKeyFileCmdExecuted));

            SecretCmd2 = new RoutedUICommand("DeleteKeyFile", "SecretCmd2", typeof(ThankYouWdw));
            SecretCmd2.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(SecretCmd2, HandleDeleteKeyFileCmdExecuted));

            SecretCmd3 = new RoutedUICommand("DeleteTestperiodExpFiles", "SecretCmd3", typeof(ThankYouWdw));
            SecretCmd3.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control | ModifierKeys.Shift | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(SecretCmd3, HandleDeleteTestperiodExpFilesCmdExecuted));

            // Stays false unless an import succeeds; closing the window any other way leaves it
            // false.
            KeyFileImported = false;
        }

        //------------------------------------------
        // Event Handler
        //------------------------------------------
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            var lBuyMailDlg = new BuyMailDlg();
            lBuyMailDlg.ShowDialog();
            // When no purchase is reported, the window stays open so the user can choose another
            // option.
            if (lBuyMailDlg.Bought)
                this.Close();
        }

        private void btnByeBye_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void btnDecideLater_Click(object sender, RoutedEventArgs e)
        {
        }

        private void HandleCreateKeyFileCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExpirationChecker.CreateKeyFile();
        }

        private void HandleDeleteKeyFileCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExpirationChecker.DeleteKeyFile();
        }

        private void HandleDeleteTestperiodExpFilesCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExpirationChecker.DeleteTestperiodExpirationFiles();
        }

        private void btnImportKeyFile_Click(object sender, RoutedEventArgs e)
        {
            KeyFileImported = ExpirationChecker.ImportKeyFile();
            // On a failed import the window stays open, and KeyFileImported is reset to false by
            // the assignment above.
            if (KeyFileImported) this.Close();
        }
    }
}
