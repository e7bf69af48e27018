/*
 * Sets the window's version text from the executing assembly's version and shows the application
 * address; clicking the link passes that address to Process.Start, and any exception it throws is
 * shown as a warning.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using Kalender1.Constants;

namespace Kalender1.Windows
{
    /// <summary>
    /// Programmname, Version (der Assembly) und Adresse
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            InitializeComponent();
            tblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
            runApplUrl.Text = Consts.ApplUrl;
        }

        private void hplApplUrl_Click(object sender, RoutedEventArgs e)
        {
            try { Process.Start(Consts.ApplUrl); }
            catch (System.Exception ex) { PrivoVan.MsgBoxes.Warning(ex.Message); }
        }
    }
}
