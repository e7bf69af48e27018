/*
 * Shows the installed version next to the newest one and lets the user open the download address,
 * a details file or a linked website. The window binds to itself for the two version strings, and
 * DownloadStarted tells the caller after closing whether a download was chosen.
 */
using Kalender1.Constants;
using Kalender1.Handler;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using PrivoVan;

namespace Kalender1.Windows
{
    public partial class CheckNewVersionDlg : Window
    {
        public String RunningVersionText { get; set; }
        public String CurrentVersionText { get; set; }
        public Boolean CurVersionFound { get; set; }
        public Boolean VersionIsCurrent { get; set; }
        public Boolean DownloadStarted { get; set; }
        public String Error { get; set; }

        public CheckNewVersionDlg(Version pRunningVersion, Version pCurrentVersion)
        {
            InitializeComponent();
            RunningVersionText = pRunningVersion.ToString();
            CurrentVersionText = pCurrentVersion.ToString();
            hlWebsite.NavigateUri = new Uri(Consts.ApplUrl);
            btnLoad.ToolTip = HelpTexts.DownloadBtnTTT;
            DownloadStarted = false;
            this.DataContext = this;
        }

        /// <summary>
        /// The window closes before Process.Start runs, so it is gone even if starting fails; a
        /// failure only brings up a warning, and DownloadStarted remains true.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            DownloadStarted = true;
            Close();
            try
            {
                Process.Start(Consts.ApplUrl);
            }
            catch (Exception ex)
            {
                MsgBoxes.Warning("Ups <" + ex.Message + ">");
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnDetails_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(NewVersionChecker.K1VersionShowFn);
        }

        private void Hyperlink_Website_Click(object sender, RoutedEventArgs e)
        {
            // If the sender is not a Hyperlink, nothing is opened, but the dialog still closes.
            Hyperlink hl = sender as Hyperlink;
            DownloadStarted = true;
            Close();
            try
            {
                if (hl != null)
                    Process.Start(hl.NavigateUri.ToString());
            }
            catch (Exception ex)
            {
                MsgBoxes.Warning("Ups <" + ex.Message + ">");
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
        }
    }
}
