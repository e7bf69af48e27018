/*
 * Dialog for choosing the file a named group is published to. It pre-fills the default public
 * directory plus "<group>.txt" and lets the user pick another file through a save dialog. Publish
 * stores the path and sets Confirmed before closing; Cancel closes with Confirmed false and an
 * empty SelectedPath. The caller reads these values and the two checkboxes after the dialog
 * closes.
 */
using System;
using System.Windows;
using Microsoft.Win32;
using System.Windows.Controls;
using Kalender1.Data;
using System.IO;
using PrivoVan;


using Kalender1.Utilities;

namespace Kalender1.Windows
{
    public partial class PublishGroupDlg : Window
    {
        private string _groupName;
        public bool Confirmed;

        public string SelectedPath { get; private set; }

        public bool DeletePrivateGroup
        {
            get { return cbxDeletePrivateGroup.IsChecked.Value; }
        }

        public bool WriteAccessForAll
        {
            get { return cbxWriteAccessForAll.IsChecked.Value; }
        }


        public PublishGroupDlg(string pGroupName)
        {
            InitializeComponent();

            _groupName = pGroupName;
            tblLabel.Text = TG.get("PuGr_Path", _groupName);
            cbxWriteAccessForAll.IsChecked = false;
            cbxDeletePrivateGroup.IsChecked = false;
            Confirmed = false;
            // The proposal is built from the configured default directory and the group name with
            // ".txt" added.
            tbxPublishPath.Text = Path.Combine(Global.PublicGroupFileInfos.DefaultPublicFileDirectory,
                                                _groupName + ".txt");
            SelectedPath = String.Empty;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void btnFileDlg_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.InitialDirectory = Global.PublicGroupFileInfos.DefaultPublicFileDirectory;
            dlg.DefaultExt = ".txt";
            // The extension is not included here because DefaultExt supplies ".txt".
            dlg.FileName = _groupName;

            if (dlg.ShowDialog() == true)
            {
                tbxPublishPath.Text = dlg.FileName;
            }
        }

        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            // The text box content is taken as typed, whether it was edited by hand or chosen
            // through the file dialog.
            SelectedPath = tbxPublishPath.Text;
            Confirmed = true;
            Close();
        }
    }
}
