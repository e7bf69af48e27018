/*
 * Dialog for editing a proxy server name and port. OK is enabled only after the user edits a field
 * once the window has loaded. Pressing it checks that the host resolves and that the port parses,
 * then sets InputDone and closes. ServerName and PortNr are assigned before validation, so callers
 * should check InputDone after ShowDialog.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Kalender1.Utilities;

namespace PrivoVan
    {
    /// <summary>Interaction logic for ProxyDlg.xaml</summary>
    public partial class ProxyDlg : Window
        {
        private bool _wdwLoaded;
        public string ServerName { get; set; }
        public int PortNr { get; set; }
        public bool InputDone { get; set; }

        public ProxyDlg(string pServerName, int pPortNr)
            {
            InitializeComponent();
            tbxServerName.Text=pServerName;
            tbxPortNr.Text=pPortNr.ToString();
            // Setting Text above can raise TextChanged before the window loads; this flag keeps
            // those events from enabling OK.
            _wdwLoaded=false;
            InputDone=false;
            tbxServerName.Focus();
            }
        private void Window_Loaded(object sender, RoutedEventArgs e)
            {
            _wdwLoaded=true;
            }

        private void TbxServerName_TextChanged(object sender, TextChangedEventArgs e)
            {
            if(_wdwLoaded)
                btnOk.IsEnabled=true;
            }

        private void TbxPortNr_TextChanged(object sender, TextChangedEventArgs e)
            {
            if(_wdwLoaded)
                btnOk.IsEnabled=true;
            }
        private void btnOk_Click(object sender, RoutedEventArgs e)
            {
            ServerName=tbxServerName.Text.Trim();
            PortNr=Util.TextBoxToInt(tbxPortNr);
           
            // An unresolvable host leaves the dialog open with the name selected for correction.
            if(!Util.HostExists(ServerName))
                {
                MsgBoxes.Warning("Hostname <" + ServerName + "> nicht auflösbar.");
                tbxServerName.Focus();
                tbxServerName.SelectAll();
                return; // Keine Eingabe möglich
                }

            // Int32.MinValue is TextBoxToInt's failure value; the dialog stays open without a
            // message.
            if(PortNr==Int32.MinValue)                  // entspricht TryParse
                return; // Keine Eingabe möglich

             
            InputDone=true;
            Close();
            }
        /// <summary>
        /// Cancel leaves InputDone false.
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
            {
            Close();
            }
        }
    }
