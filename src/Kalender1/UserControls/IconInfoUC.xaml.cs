/*
 * Edits the print icon settings held by an IconInfo. The constructor turns the numbers into
 * strings before InitializeComponent, so the boxes bound to SizeFactorStr, MarginVerStr and
 * MarginHorStr show them on load, while the check box and path box bind straight to the IconInfo.
 * The numbers reach the IconInfo only through CheckUserInput, which the owner has to call.
 */
using Kalender1.Entities;
using Kalender1.Utilities;
using Kalender1.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.IO;
using Microsoft.Win32;

namespace Kalender1.UserControls
{
    /// <summary>
    /// Interaktionslogik für IconInfoUC.xaml
    /// </summary>
    public partial class IconInfoUC : UserControl
    {
        public IconInfo TheIconInfo { get { return _theIconInfo; } }

        public String SizeFactorStr { get; set; }
        public String MarginHorStr { get; set; }
        public String MarginVerStr { get; set; }

        private IconInfo _theIconInfo;
        /// <summary>
        /// Folder of the last file picked in the browse dialog, used as its start folder; null
        /// until the first pick, which Directory.Exists treats as not existing.
        /// </summary>
        string _defaultImageFilePath;

        public IconInfoUC(IconInfo pIconInfo)
        {
            DataContext = this;
            _theIconInfo = pIconInfo;
            this.SizeFactorStr = _theIconInfo.SizeFactor.ToString("0.0");
            this.MarginHorStr = String.Format("{0}", _theIconInfo.MarginHor);
            this.MarginVerStr = _theIconInfo.MarginVer.ToString();
            InitializeComponent();
        }

        /// <summary>
        /// Returns true when the icon is off or every field is valid; otherwise it warns or resets
        /// the bad box, focuses it and returns false. Fields are checked in the order path, size
        /// factor, vertical margin, horizontal margin, so the ones before a failing field are
        /// already stored.
        /// </summary>
        public Boolean CheckUserInput()
        {
            if (!_theIconInfo.IsEnabled)
                return true;

            String iconFilePath = tbxPath.Text;
            String dialogMsg = null;
            // An empty path is accepted without any check.
            if (!String.IsNullOrEmpty(iconFilePath))
            {
                if (!File.Exists(iconFilePath))
                    dialogMsg = TG.get("Print_msg_ImageFileNotExists", iconFilePath);
                else
                    if (!ImageSourceOK(iconFilePath))
                        dialogMsg = TG.get("Print_msg_FileIsNoImage", iconFilePath);
                if (!String.IsNullOrEmpty(dialogMsg))
                {
                    PrivoVan.MsgBoxes.Warning(dialogMsg);
                    tbxPath.SelectAll();
                    tbxPath.Focus();
                    return false;
                }
            }
            double userDbl = PrivoVan.Util.TextBoxToDouble(tbxSizeFactor, 1, 3);
            // double.MinValue is taken as the rejection result for the bounds 1 and 3; on
            // rejection the box goes back to the stored factor.
            if (userDbl > double.MinValue)
                _theIconInfo.SizeFactor = userDbl;
            else
            {
                tbxSizeFactor.Text = _theIconInfo.SizeFactor.ToString("0.0");
                tbxSizeFactor.SelectAll();
                tbxSizeFactor.Focus();
                return false;
            }
            int userInt;
            // Margins use the bounds 0 and 30 with int.MinValue as the rejection result, following
            // the same pattern as the size factor.
            userInt = PrivoVan.Util.TextBoxToInt(tbxMarginVer, 0, 30);
            if (userInt > int.MinValue)
                _theIconInfo.MarginVer = userInt;
            else
            {
                tbxMarginVer.Text = _theIconInfo.MarginVer.ToString();
                tbxMarginVer.SelectAll();
                tbxMarginVer.Focus();
                return false;
            }
            userInt = PrivoVan.Util.TextBoxToInt(tbxMarginHor, 0, 30);
            if (userInt > int.MinValue)
                _theIconInfo.MarginHor = userInt;
            else
            {
                tbxMarginHor.Text = _theIconInfo.MarginHor.ToString();
                tbxMarginHor.SelectAll();
                tbxMarginHor.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fixes each number box at its current width so it neither grows nor shrinks with its
        /// text; since GotFocus bubbles, this runs whenever any child gets focus.
        /// </summary>
        private void UserControl_GotFocus(object sender, RoutedEventArgs e)
        {
            tbxSizeFactor.MaxWidth = tbxSizeFactor.MinWidth = tbxSizeFactor.ActualWidth;
            tbxMarginHor.MaxWidth = tbxMarginHor.MinWidth = tbxMarginHor.ActualWidth;
            tbxMarginVer.MaxWidth = tbxMarginVer.MinWidth = tbxMarginVer.ActualWidth;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            String inputPath = GetImageFilePathViaDlg();
            if (inputPath != null)
            {
                _theIconInfo.FilePath = inputPath;
                tbxPath.Text = inputPath;
                tbxPath.Focus();
            }
        }

        /// <summary>
        /// Returns the chosen file or null on cancel; it starts in the folder of an existing file
        /// in the path box, else in the last browsed folder.
        /// </summary>
        private String GetImageFilePathViaDlg()
        {
            String retFilePath = null;

            OpenFileDialog dlg = new OpenFileDialog();
            if (File.Exists(tbxPath.Text))
                dlg.InitialDirectory = Path.GetDirectoryName(tbxPath.Text);
            else if (Directory.Exists(_defaultImageFilePath))
                dlg.InitialDirectory = _defaultImageFilePath;
            dlg.Multiselect = false;
            dlg.Filter = TG.get("Print_lbl_FildDlgFilter");
            if (dlg.ShowDialog() == true)
                if (dlg.FileNames.Length > 0)
                {
                    retFilePath = dlg.FileNames[0];
                    _defaultImageFilePath = System.IO.Path.GetDirectoryName(retFilePath);
                }
            return retFilePath;
        }

        /// <summary>
        /// A file counts as an image when BitmapImage accepts it; any exception between BeginInit
        /// and EndInit means it is not one.
        /// </summary>
        private bool ImageSourceOK(String pImagePath)
        {
            bool imageSourceOK = false;
            BitmapImage bi = new BitmapImage();
            try
            {
                bi.BeginInit();
                bi.UriSource = new Uri(pImagePath, UriKind.Absolute);
                bi.EndInit();
                imageSourceOK = true;
            }
            catch (Exception)
            {
                imageSourceOK = false;
            }
            return imageSourceOK;
        }
    }
}
