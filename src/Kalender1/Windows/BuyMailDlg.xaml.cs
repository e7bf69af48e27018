/*
 * Checks the buyer's e-mail address, fills the placeholders of the purchase-mail template with a
 * receiver name, that address, a machine key from Coding.CreateKey and the Windows user name, and
 * passes the result as a mailto: link to Process.Start. On an invalid address or an exception from
 * Process.Start the dialog stays open and Bought stays false.
 */
using System;
using System.Diagnostics;
using System.Windows;
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
    /// <summary>
    /// Kauf-Mail: fragt die E-Mail-Adresse des Käufers und übergibt HelpTexts.PublicBuyMailContent
    /// als mailto:-Link dem Mailprogramm des Benutzers.
    /// </summary>
    public partial class BuyMailDlg : Window
    {
        private const string BuyMailReceiver = "kalender1@termine-app.example";
        private const string BuyMailReceiverName = "Kalender1-Autor";
        private const string BuyMailSubject = "Kalender1 kaufen";

        public bool Bought { get; private set; }

        public BuyMailDlg()
        {
            InitializeComponent();
            tblHint.Text = HelpTexts.PreBuyMailHint.Trim();
            tbxEMail.Focus();
            Bought = false;
        }

        private void btnSend_Click(object sender, RoutedEventArgs e)
        {
            string lEMail = tbxEMail.Text.Trim();
            if (!EMail.IsAddr(lEMail)) {
                MsgBoxes.Warning(TG.get("BuyMail_msg_NoValidAddr"));
                tbxEMail.Focus();
                return;
            }

            // Coding.CreateKey builds its number from the network adapter address, so the mail
            // carries a number tied to this machine.
            string lBody = HelpTexts.PublicBuyMailContent.Replace("[Receiver]", BuyMailReceiverName)
                                                          .Replace("[eMailBuyer]", lEMail)
                                                          .Replace("[KeyKey]", Coding.CreateKey())
                                                          .Replace("[Sender]", Environment.UserName);
            try {
                Process.Start("mailto:" + BuyMailReceiver + "?subject=" + BuyMailSubject + "&body=" + lBody);
            }
            catch (Exception ex) {
                MsgBoxes.Error(TG.get("BuyMail_msg_NoMailProgram") + "\n------\n" + ex.Message);
                return;
            }
            // Set only after Process.Start returns without an exception; closing the window any
            // other way leaves it false for the caller.
            Bought = true;
            this.Close();
        }
    }
}
