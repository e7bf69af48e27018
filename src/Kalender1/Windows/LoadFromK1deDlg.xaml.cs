/*
 * Lets the user pick a remote group file to load. The constructor downloads an indented index text
 * and turns it into ListBoxItems whose Tag holds the resolved full path, or null for blank
 * separator rows. It can keep just one category and shows files already loaded in gray italics.
 * Loading builds Url from the root URL and the chosen path and closes with DialogResult true; the
 * caller then reads Url and Filter, or Error and ErrorText when the download failed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using PrivoVan;

using Kalender1.Data;
using Kalender1.Constants;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaction logic for LoadFromK1deDlg.xaml
    /// </summary>
    public partial class LoadFromK1deDlg : Window
    {
        /// <summary>
        /// Items built by LoadKal1ContentFile; stays null when the download fails.
        /// </summary>
        private List<ListBoxItem>   _lbis;
        /// <summary>
        /// Full path of the most recent index line, which GetFullPath extends for the next indented
        /// line; it is reset before each parse.
        /// </summary>
        private string              _fullPath;
        private string              _firstCategory;
        /// <summary>
        /// Only the preview mouse and key handlers set this, so selection changes made by code
        /// never enable the Load button.
        /// </summary>
        private bool                _userAction;


        public string  Url              { get; private set; }
        
        public string  Filter           { get; private set; }

        public string  CategoryString   { get; set; }
        
        public Visibility CategoryVisibility { get; set; }
        
        public Visibility FilterVisibility { get; set; }

        /// <summary>
        /// True when the index could not be downloaded; ErrorText then holds the reason.
        /// </summary>
        public bool Error { get; private set; }

        public string ErrorText { get; private set; }


        public LoadFromK1deDlg(string pFirstCategory)
        {
            InitializeComponent();

            MaxHeight = SystemParameters.PrimaryScreenHeight * 90.0 / 100.0;

            Url = string.Empty;
            Filter = string.Empty;
            expFilter.IsExpanded = false;

            _firstCategory = pFirstCategory;
            CategoryString = _firstCategory;
            CategoryVisibility = !string.IsNullOrEmpty(_firstCategory) ? Visibility.Visible : Visibility.Collapsed;
            // The filter section is hidden when the lowercased category contains the text that
            // TG.get returns for this key.
            FilterVisibility = _firstCategory.ToLower().Contains(TG.get("LFRK1_TT_FilterHolidays")) ? Visibility.Collapsed : Visibility.Visible;

            if (LoadKal1ContentFile())
            {
                lbxGroupPaths.ItemsSource = _lbis;
                var alreadyLoadedPaths = Global.PublicGroupFileInfos.Paths;
                bool first = false;
                foreach (ListBoxItem lbi in lbxGroupPaths.Items)
                {
                    string url = (string)lbi.Tag;
                    if (string.IsNullOrEmpty(url))
                        lbi.IsEnabled = false;
                    // A path counts as already loaded when the root URL plus the umlaut-replaced
                    // path is among the public group file paths, with ".txt" added if the path has
                    // no extension. This matches the Url that btnLoad_Click builds.
                    if (!alreadyLoadedPaths.Contains(Consts.ApplTerminRootUrl + Util.ReplaceUmlaute(url) + (Path.HasExtension(url) ? "" : ".txt")))
                    {
                        lbi.FontWeight = FontWeights.Bold;
                        lbi.Foreground = Brushes.Black;
                        lbi.FontStyle = FontStyles.Normal;
                        if (!first)
                        {
                            lbxGroupPaths.SelectedItem = lbi;
                            first = true;
                        }
                    }
                    else
                    {
                        lbi.FontWeight = FontWeights.Normal;
                        lbi.Foreground = Brushes.Gray;
                        lbi.FontStyle = FontStyles.Italic;
                    }
                }
                btnLoad.IsEnabled = lbxGroupPaths.SelectedIndex >= 0;
                Error = false;
            }
            else
            {
                Error = true;
            }

            // Whatever the loop selected, the selection is cleared and Load disabled here. Load
            // becomes available only after the user selects an item.
            lbxGroupPaths.SelectedIndex = -1;
            btnLoad.IsEnabled = false;
            _userAction = false;
            // Set last because these plain properties raise no change notifications, so they must
            // hold their values before binding reads them.
            DataContext = this;
        }


        /// <summary>
        /// Needs a selected item: the button is enabled only after a user selection, and
        /// double-click calls this only for items with a Tag. Appends ".txt" when the path has no
        /// extension, as the constructor assumed when marking loaded files.
        /// </summary>
        private void btnLoad_Click(object sender, RoutedEventArgs e)
        {
            Filter = tbxFilter.Text;

            var lbi = (ListBoxItem)lbxGroupPaths.SelectedItem;
            string s = Util.ReplaceUmlaute((string)lbi.Tag);
            if (Path.GetExtension(s) == string.Empty)
                s += ".txt";
            Url = Consts.ApplTerminRootUrl + s;

            DialogResult = true;
            Close();
        }
        
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closing without setting DialogResult makes ShowDialog return false.
            Close();
        }

        private void expFilter_Expanded(object sender, RoutedEventArgs e)
        {
        }

        private void lbxGroupPaths_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_userAction)
                btnLoad.IsEnabled = true;
        }

        private void lbxGroupPaths_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var lb = sender as ListBox;
            // Blank separator rows have a null Tag, so double-clicking them does nothing.
            if ((lb != null) && (lb.SelectedItem != null) && (((ListBoxItem)lb.SelectedItem).Tag != null))
                btnLoad_Click(null, null);
        }

        private void lbxGroupPaths_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void lbxGroupPaths_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
        }


        #region Private Methods

        private void lbxGroupPaths_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            _userAction = true;
        }

        private void lbxGroupPaths_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            _userAction = true;
        }

        /// <summary>
        /// Downloads the index and builds _lbis from it, returning false with ErrorText set when
        /// nothing came back. Proxy settings that changed during the download are stored. Lines are
        /// processed in order, because each full path depends on the previous one.
        /// </summary>
        private bool LoadKal1ContentFile()
        {
            bool ok = false;
            string content = string.Empty;
            content = Util.DownLoadStringPlus(Consts.ContentUrl);
            if (Util.ProxyChanged)
                Global.BasicSetup.StoreProxyData(Util.ProxyServer, Util.ProxyPortNr);
            ok = !string.IsNullOrEmpty(content);

            // With category "Sport", only lines whose full path starts with "/Sport/" are kept.
            string categoryTag = !string.IsNullOrEmpty(_firstCategory) ? "/" + _firstCategory + "/" : string.Empty;

            if (ok)
            {
                StringReader rdr = new StringReader(content);

                _lbis = new List<ListBoxItem>();
                _fullPath = string.Empty;
                string line;
                while ((line = rdr.ReadLine()) != null)
                {
                    if (IsCommentLine(line))
                        continue;
                    string fullPath = GetFullPath(line);
                    // Blank lines have no full path and are never dropped here, so they still
                    // reach the separator logic below.
                    if (((categoryTag.Length > 0) && (!string.IsNullOrEmpty(fullPath))) && !fullPath.StartsWith(categoryTag))
                    {
                        continue;
                    }
                    if (!string.IsNullOrEmpty(fullPath))
                    {
                        ListBoxItem lbi = new ListBoxItem();
                        string s;
                        if (categoryTag.Length > 0)
                        {
                            // Top-level lines lose the category prefix. Indented lines lose as
                            // many leading characters as the prefix is long: "/Sport/" has 7
                            // characters and cuts the seven spaces from "       Golf", leaving
                            // "Golf".
                            if (line.StartsWith("/"))
                            {
                                s = line.Replace(categoryTag, "");
                            }
                            else
                            {
                                s = line.Substring(categoryTag.Length);
                            }
                        }
                        else
                        {
                            s = line;
                        }
                        lbi.Content = s;
                        lbi.Tag = fullPath;
                        _lbis.Add(lbi);
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(line.Trim()))
                        {
                            // A separator is added only after a real item, so the list never
                            // starts with one and consecutive blank lines collapse into one.
                            if ((_lbis.Count > 0) && (_lbis.Last().Tag != null))
                            {
                                ListBoxItem lbi = new ListBoxItem();
                                lbi.Content = line;
                                lbi.Tag = null;
                                _lbis.Add(lbi);
                            }
                        }
                    }
                }
            }
            else
                ErrorText = Util.ErrorText + "\n\nVermutlich besteht keine Internetverbindung.";
            return ok;
        }

        private bool IsCommentLine(string pLine)
        {
            string trimLine = pLine.Trim();
            return trimLine.StartsWith("#") || trimLine.StartsWith("//");
        }

        /// <summary>
        /// Resolves an index line against the previous full path. A line without spaces is itself
        /// the full path; for an indented line, the count of characters up to and including its
        /// last space says how much of the previous path to keep. After "/Sport/Tennis", the line "
        /// Golf" keeps "/Sport/" (7 characters) and yields "/Sport/Golf".
        /// </summary>
        private string GetFullPath(string pPathEnd)
        {
            string fullpath = string.Empty;

            string trimmedPathEnd = pPathEnd.TrimEnd();
            if (trimmedPathEnd.Trim().Length == 0)
            {
                // Empty line;
                return fullpath;
            }

            if (string.IsNullOrEmpty(_fullPath))
            {
                _fullPath = trimmedPathEnd;
            }

            int startIdx = trimmedPathEnd.LastIndexOf(' ') + 1;
            try
            {
                if (startIdx > 0)
                {
                    _fullPath = _fullPath.Substring(0, startIdx) + trimmedPathEnd.Substring(startIdx);
                }
                else
                {
                    _fullPath = trimmedPathEnd;
                }
            }
            catch (Exception)
            {
                // Reached when the indentation is longer than the previous path. _fullPath stays
                // unchanged, and LoadKal1ContentFile ignores the line.
                return null;
            }
            return _fullPath;
        }
        #endregion
    }
}
