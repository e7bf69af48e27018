/*
 * A search prompt that collects a search text and two options, then reports back through
 * properties rather than a dialog result. Search, group search, cancel and the close box only hide
 * the window. The caller can therefore read SearchText, the options, DoSearch and SearchForGroup
 * afterwards and show the same instance again. HeadLine and GroupBtnVisibility are computed from
 * the range given to the constructor.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Kalender1.Handler;
using Kalender1.Utilities;

namespace Kalender1.Dialogs
{
    public partial class SearchStartDlg : Window
    {
        /// <summary>
        /// Set once in the constructor; it decides both the title text and whether the group-search
        /// button is visible.
        /// </summary>
        private Searcher.SearchRange _searchRange;

        public string HeadLine
        {
            get
            {
                return _searchRange == Searcher.SearchRange.Group ?
                           TG.get("SeaStaDlg_TitelOneGroup") : TG.get("SeaStaDlg_TitelAllGroups");
            }
        }

        public string SearchText { get; set; }
        public bool OptionCaseSensitive { get; set; }
        public bool OptionCommentsToo { get; set; }
        public bool DoSearch { get; private set; }
        public bool SearchForGroup { get; private set; }

        public Visibility GroupBtnVisibility
        {
            // Only the all-groups range shows the group button; the Ctrl+Enter binding is
            // registered whatever the range.
            get { return (_searchRange == Searcher.SearchRange.All) ? Visibility.Visible : Visibility.Collapsed; }
        }

        private static RoutedUICommand _searchGroupsCmd;
        public static RoutedUICommand SearchGroupsCmd { get { return _searchGroupsCmd; } }

        public SearchStartDlg(Searcher.SearchRange pSearchRange)
        {
            // The static command is rebuilt for each dialog instance and bound to this window,
            // with Ctrl+Enter as its gesture.
            _searchGroupsCmd = new RoutedUICommand(TG.get("Gen_Group"), "SearchGroup", typeof(SearchStartDlg));
            _searchGroupsCmd.InputGestures.Add(new KeyGesture(Key.Enter, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(_searchGroupsCmd, HandleSearchGroupsCmd));

            _searchRange = pSearchRange;

            InitializeComponent();

            // A caller that reads the results before any button is pressed sees unchecked options
            // and no search requested.
            this.cbxOptCaseSens.IsChecked = false;
            this.cbxOptCommentsToo.IsChecked = false;
            this.DoSearch = false;

            this.DataContext = this; // −> Binding in XAML setzt Überschrift und Sichtbarkeit des Gruppen-Buttons
        }

        private void btnSearchEntry_Click(object sender, RoutedEventArgs e)
        {
            this.SearchText = this.tbxSearchText.Text;
            // Reading .Value requires each check box to hold true or false; a null value would
            // throw InvalidOperationException.
            this.OptionCaseSensitive = this.cbxOptCaseSens.IsChecked.Value;
            this.OptionCommentsToo = this.cbxOptCommentsToo.IsChecked.Value;
            this.SearchForGroup = false;

            this.DoSearch = true;
            // Hide instead of Close keeps the window and its properties alive for the caller to
            // read.
            Hide();
        }

        private void HandleSearchGroupsCmd(object pSender, ExecutedRoutedEventArgs pEvArgs)
        {
            this.SearchText = this.tbxSearchText.Text;
            this.OptionCaseSensitive = this.cbxOptCaseSens.IsChecked.Value;
            this.OptionCommentsToo = this.cbxOptCommentsToo.IsChecked.Value;
            // Identical capture to the search button except for this flag, which tells the caller
            // which kind of search was asked for.
            this.SearchForGroup = true;

            this.DoSearch = true;
            Hide();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DoSearch = false;
            Hide();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            // The dialog is reused, so each activation selects the previous text and typing
            // replaces it.
            this.tbxSearchText.SelectAll();
            this.tbxSearchText.Focus();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.DoSearch = false;
            Hide();
            // Cancelling the close turns the close box into a cancel, so the instance survives for
            // the next search.
            e.Cancel = true;
        }
    }
}
