/*
 * Shows a modal prompt with a caption and a label and returns the line the user typed in
 * InputText; the window is its own data context, so Titel, Label and InputText feed the XAML
 * title, prompt and text box.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Kalender1.Utilities
{
    public partial class StringInputDlgDaBi : Window
    {
        public String Titel { get; private set; }
        public String Label { get; private set; }

        public String InputText { get; set; }

        public StringInputDlgDaBi(String pTitel, String pLabel, string pDefaultText)
        {
            InitializeComponent();
            this.Titel = pTitel;
            this.Label = pLabel;
            this.InputText = pDefaultText;
            this.DataContext = this;
            tbxInputText.Focus();
            tbxInputText.SelectAll();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult also closes it, and
            // the caller receives false.
            DialogResult = false;
        }
    }
}
