/*
 * Modal dialog asking for a URL, prefilled with the caller's default, and optional filter text;
 * callers read Url and Filter once ShowDialog returns true.
 */
using System.Windows;
using System.Windows.Controls;

namespace Kalender1.Windows
{
    public partial class LoadFromNetDlg : Window
    {
        public string Url { get; private set; }
        public string Filter { get; private set; }


		public LoadFromNetDlg(string pDefaultUrl)
        {
            InitializeComponent();

            Url = pDefaultUrl;

            tbxUrl.Text = Url;
            Filter = string.Empty;

            expFilter.IsExpanded = false;

            // Selecting the prefilled URL lets typing replace it at once.
            tbxUrl.SelectAll();
            tbxUrl.Focus();
        }

        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            Url = tbxUrl.Text;
            Filter = tbxFilter.Text;

            DialogResult = true;
            Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // DialogResult stays unset, so ShowDialog returns false and Url and Filter keep their
            // defaults.
            Close();
        }

        private void expFilter_Expanded(object sender, RoutedEventArgs e)
        {

        }
    }
}
