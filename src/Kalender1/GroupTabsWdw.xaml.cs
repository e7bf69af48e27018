/*
 * Shows every entry group of a calendar data set as one tab per group, each holding a multi-select
 * list box of that group's entries for the year being shown. UpdateWindow rebuilds all tabs from
 * _calEntryData whenever the year, sort order or data changes, and tbcPanel_SelectionChanged then
 * points _curLbx at the list box of the chosen tab. Every edit, delete, search and highlight
 * handler works on _curLbx and finds the entry behind a row through the DisplayEntry stored in the
 * row's Tag. Groups that are not loaded yet get their entries on first selection, and search
 * results stay in _matchingEntries so F3 and Shift+F3 can step through them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using PrivoVan;

using Kalender1.Windows;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;
using Kalender1.Dialogs;
using Kalender1.Constants;
using Kalender1.Handler;

namespace Kalender1
{
	/// <summary>
	/// Durch diese Liste werden alle EintragGruppen dargestellt.
	/// Es kann eine Sortierung eingestellt werden.
	/// </summary>
	public partial class GroupTabsWdw : Window
	{
        // Variables
        CalEntryData    _calEntryData;
        int             _displayYear;

        /// <summary>
        /// Current sort criterion and direction, passed to Group.CreateDisplayEntries on every
        /// rebuild; the sort radio buttons change them and reset the direction to Up when the
        /// criterion changes.
        /// </summary>
        SortBy          _sortBy;
        SortDir         _sortDir;
        /// <summary>
        /// Group of the selected tab, set in tbcPanel_SelectionChanged; the new group dialog takes
        /// it and its kind as defaults.
        /// </summary>
        Group           _selectedGroup;

        /// <summary>
        /// List box inside the selected tab; every row handler, the search and the highlighting act
        /// on it, so it must be reassigned whenever the tabs are rebuilt or switched.
        /// </summary>
        ListBox _curLbx;
        /// <summary>
        /// Reused buffer holding the current tab's entries in search order; it is cleared and
        /// refilled on each search, not reallocated.
        /// </summary>
        List<Entry>     _curEntryList;

        /// <summary>
        /// Background brush for every list box, read once from the window resource ListBoxLGB in
        /// the constructor.
        /// </summary>
        static LinearGradientBrush _listBoxLGB;

        // === Commands ===
        static RoutedUICommand _editEntry;
        /// <summary>
        /// The command objects are static, so the public properties below hand out the instances
        /// made by the most recently constructed window; each one is created together with its
        /// binding and key gesture in the constructor.
        /// </summary>
        static RoutedUICommand _newEntry;
        static RoutedUICommand _deleteEntry;
        static RoutedUICommand _deleteEntries;
        static RoutedUICommand _deActivateEntry;

        static RoutedUICommand _newGroup;
        static RoutedUICommand _deleteGroup;

        static RoutedUICommand _openTextFile;

        static RoutedUICommand _searchCmd;
        static RoutedUICommand _searchOnForwCmd;
        static RoutedUICommand _searchOnBackwCmd;
        static RoutedUICommand _deHighlightMatchesCmd;
        public static RoutedUICommand EditEntry {
            get { return _editEntry; }
        }

        public static RoutedUICommand NewEntry {
            get { return _newEntry; }
        }

        public static RoutedUICommand DeleteEntry {
            get { return _deleteEntry; }
        }

        public static RoutedUICommand DeleteEntries {
            get { return _deleteEntries; }
        }

        public static RoutedUICommand DeActivateEntry {
            get { return _deActivateEntry; }
        }

        public static RoutedUICommand NewGroup {
            get { return _newGroup; }
        }

        public static RoutedUICommand DeleteGroup {
            get { return _deleteGroup; }
        }

        public static RoutedUICommand OpenTextFile {
            get { return _openTextFile; }
        }

        public static RoutedUICommand SearchCmd {
            get { return _searchCmd; }
        }

        public static RoutedUICommand SearchOnForwCmd {
            get { return _searchOnForwCmd; }
        }

        public static RoutedUICommand SearchOnBackwCmd {
            get { return _searchOnBackwCmd; }
        }

        public static RoutedUICommand DeHighlightMatchesCmd {
            get { return _deHighlightMatchesCmd; }
        }

        #region Constructor + Interface --------------------------------------------------
        public GroupTabsWdw(CalEntryData pCalEntryData, Group pStartGroup)
            : this(pCalEntryData, pStartGroup, DateTime.Now.Year) {
        }

        /// <summary>
        /// Builds the commands, sizes the window to the primary screen, takes the data and year,
        /// and builds the tabs with pStartGroup selected when it is part of the data.
        /// </summary>
        public GroupTabsWdw(CalEntryData pCalEntryData, Group pStartGroup, int pDisplayYear)
		{
            // Commands einschalten
            _editEntry = new RoutedUICommand(TG.get("Cmd_EditEntry"), "EditEntry", typeof(GroupTabsWdw));
            // Return opens the selected entry for editing; the same handler also runs on double
            // click through tbcPanel_MouseDoubleClick.
            this.CommandBindings.Add(new CommandBinding(_editEntry, HandleEditEntryExecuted, HandleEditEntryCanExecute));
            _editEntry.InputGestures.Add(new KeyGesture(Key.Return, ModifierKeys.None));

            _newEntry = new RoutedUICommand(TG.get("Cmd_NewEntry"), "NewEntry", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_newEntry, HandleNewEntryExecuted, HandleNewEntryCanExecute));
            _newEntry.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));

            _deleteEntry = new RoutedUICommand(TG.get("Cmd_DeleteEntry"), "DeleteEntry", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_deleteEntry, HandleEntryDeleteExecuted, HandleEntryDeleteCanExecute));
            _deleteEntry.InputGestures.Add(new KeyGesture(Key.Delete));
            _deleteEntries = new RoutedUICommand(TG.get("Cmd_DeleteEntries"), "DeleteEntries", typeof(GroupTabsWdw));
            // Delete Entries reuses the single delete CanExecute handler, so it is enabled exactly
            // when one writable entry is selected.
            this.CommandBindings.Add(new CommandBinding(_deleteEntries, HandleEntriesDeleteExecuted, HandleEntryDeleteCanExecute));

            _deActivateEntry = new RoutedUICommand(TG.get("Cmd_DeActivateEntry"), "DeActivateEntry", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_deActivateEntry, HandleEntryDeactivatedExecuted, HandleEntryDeactivatedCanExecute));

            _newGroup = new RoutedUICommand(TG.get("Cmd_NewGroup"), "NewGroup", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_newGroup, HandleNewGroupExecuted, HandleNewGroupCanExecute));
            _newGroup.InputGestures.Add(new KeyGesture(Key.G, ModifierKeys.Control));

            _deleteGroup = new RoutedUICommand(TG.get("Cmd_DeleteGroup"), "DeleteGroup", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_deleteGroup, HandleDeleteGroupExecuted, HandleDeleteGroupCanExecute));

            _openTextFile = new RoutedUICommand(TG.get("Cmd_OpenCalFile"), "OpenTextFile", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_openTextFile, HandleOpenTextFileExecuted, HandleOpenTextFileCanExecute));
            _openTextFile.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control));

            _searchCmd = new RoutedUICommand(TG.get("Cmd_Find"), "FindCmd", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_searchCmd, HandleSearchCmdExecuted, HandleSearchCmdCanExecute));
            _searchCmd.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));

            _searchOnForwCmd = new RoutedUICommand(TG.get("Cmd_FindNext"), "FindOnCmd", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_searchOnForwCmd, HandleSearchOnForwCmdExecuted, HandleSearchOnCmdCanExecute));
            _searchOnForwCmd.InputGestures.Add(new KeyGesture(Key.F3, ModifierKeys.None));

            _searchOnBackwCmd = new RoutedUICommand(TG.get("Cmd_FindPrevious"), "FindOnPrevCmd", typeof(GroupTabsWdw));
            this.CommandBindings.Add(new CommandBinding(_searchOnBackwCmd, HandleSearchOnBackwCmdExecuted, HandleSearchOnCmdCanExecute));
            _searchOnBackwCmd.InputGestures.Add(new KeyGesture(Key.F3, ModifierKeys.Shift));

            _deHighlightMatchesCmd = new RoutedUICommand(TG.get("Cmd_DeHighlightMatches"), "DeHighlightMatches", typeof(GroupTabsWdw));
            // Escape is added to both this command and Close; this command's handler first removes
            // search highlights and only closes the window when there are none.
            this.CommandBindings.Add(new CommandBinding(_deHighlightMatchesCmd, HandleDeHighlightMatchesCmdExecuted));
            _deHighlightMatchesCmd.InputGestures.Add(new KeyGesture(Key.Escape, ModifierKeys.None));

            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, HandleCloseExecuted));
            ApplicationCommands.Close.InputGestures.Add(new KeyGesture(Key.Escape));

            // Commands are bound before InitializeComponent so menu items and buttons declared in
            // XAML can resolve them while the component loads.
            InitializeComponent();

            // Anpassung der Fenstergrösse an Schirmgröße
            this.MaxHeight = SystemParameters.PrimaryScreenHeight * 0.85;
            this.MaxWidth = SystemParameters.PrimaryScreenWidth * 0.75;

            // The minimum size is taken from the maximum size; on a 1920 by 1080 screen the window
            // may grow to 1440 by 918 and shrink to 950.4 by 780.3.
            this.MinHeight = this.MaxHeight * 0.85;
            this.MinWidth = this.MaxWidth * 0.66;

            _displayYear = pDisplayYear;

            // Date ascending is the starting sort, and rbnSortDate is checked to match so the
            // radio buttons and _sortBy agree.
            _sortBy = SortBy.Datum;
            _sortDir = SortDir.Up;
            rbnSortDate.IsChecked = true;
            // The handler is attached after InitializeComponent because tbcPanel only exists once
            // the XAML is loaded.
            tbcPanel.SelectionChanged += new SelectionChangedEventHandler(tbcPanel_SelectionChanged);

            // Sollten wir Daten erhalten, dann legen wir sie ab ...
            if (pCalEntryData != null) {
                _calEntryData = pCalEntryData;
            }
            else {
                // When no data is passed, an error message is shown and _calEntryData stays null.
                MsgBoxes.Error(TG.get("GroupView_msg_NoEntryData"), TG.get("GroupView_msgProbGrande") + " ... ");
            }

            // IndexOf returns -1 when the start group is not in the data, which UpdateWindow
            // treats the same as no start group.
            int _curGroupIdx = -1;      // Voreinstellung: kein CurrentGroup

            if (pStartGroup != null) {
                _curGroupIdx = _calEntryData.Groups.IndexOf(pStartGroup);
            }

            _listBoxLGB = (LinearGradientBrush)this.FindResource("ListBoxLGB");

            // -1 marks that no search has produced matches yet.
            _matchCount = _matchIndex = -1;

            // At this point the tab control is empty, so with -1 UpdateWindow falls back to the
            // first tab.
            UpdateWindow(_curGroupIdx);
        }
        #endregion -------------------------------------------------------------------------------

        #region Properties ------------------------------------------------------------------------
        public CalEntryData CalEntryData {
            get { return _calEntryData; }
        }

        public bool DataChanged {
            get { return _calEntryData != null ? _calEntryData.DataChanged : false; }
        }

        #endregion -------------------------------------------------------------------------------

        #region Inits -----------------------------------------------------------------------------
        static Brush HighlightBrush = Brushes.LightYellow;
        SearchStartDlg _dlgSearchStart;
        List<Entry> _matchingEntries;
        int _matchCount;
        int _matchIndex;

        /// <param name="pSelIdxStart">-1 ==> Selektion des im TabControl selektierten
        /// Tabitems, sonst Index des selektierten DislayItems</param>
        void UpdateWindow(int pSelIdxStart) {
            // Rebuilds the year label and all tabs; pSelIdxStart wins over the currently selected
            // tab, and an index out of range selects tab 0.
            lblYear.Content = _displayYear.ToString();

            // The year is coloured by comparing it with the current year: the current year,
            // earlier years and later years each get their own colour.
            if (_displayYear == DateTime.Now.Year)
                lblYear.Foreground = Consts.CurrentYearColor;
            else if (_displayYear < DateTime.Now.Year)
                lblYear.Foreground = Consts.PastYearColor;
            else
                lblYear.Foreground = Consts.FutureYearColor;


            // Gruppieren wir in Tabs
            int _startTB = tbcPanel.SelectedIndex;        // Index der Tabbedgroup
            // The row index is read before the tabs are cleared, because Items.Clear discards the
            // list box that _curLbx points to and its selection with it.
            int _startLB;                                // Index der Listbox innerhalb der Tabbedgroup
            if (_curLbx != null)
                _startLB = _curLbx.SelectedIndex;
            else
                _startLB = -1;

            tbcPanel.Items.Clear();
            tbcPanel.IsManipulationEnabled = true;

            // BeginInit and EndInit wrap the rebuild so the tab control is updated as one batch
            // rather than after each added tab.
            tbcPanel.BeginInit();

            // Each group gets a fresh TabItem and ListBox; the list boxes are not reused between
            // rebuilds, so row background highlighting is lost on every rebuild.
            foreach (Group cgroup in _calEntryData.Groups) {
                TabItem tab = new TabItem();
                tab.Header = cgroup.NameWithPrefix;

                ListBox lbx = new ListBox();
                lbx.Background = _listBoxLGB;
                // Extended selection allows Shift and Ctrl multi-selection, which Delete Entries
                // and the multi-selection context menu rely on.
                lbx.SelectionMode = SelectionMode.Extended;

                lbx.ItemsSource = GroupToListBoxItems(cgroup);

                tab.Content = lbx;
                tbcPanel.Items.Add(tab);
            }

            // Wurde ein Selektionsindex für das Tabcontrol angegeben ...
            if (pSelIdxStart >= 0) _startTB = pSelIdxStart;

            // Example: with 4 groups, a saved index of 2 selects tab 2, while -1 or 5 selects tab
            // 0.
            if (_startTB >= 0 && _startTB < tbcPanel.Items.Count) {
                tbcPanel.SelectedIndex = _startTB;
            }
            else {
                tbcPanel.SelectedIndex = 0;
            }

            // Die aktuelle Listbox setzen (danach wird der SelectIndex selektiert)
            if (_startLB >= 0 && _startLB < _curLbx.Items.Count) {
                // The saved row index is applied to whatever list box _curLbx names after the tab
                // selection, and only when it lies within that list box's rows; otherwise no row
                // is selected.
                _curLbx.SelectedIndex = _startLB;
            }

            tbcPanel.EndInit();

            // Focus goes back to the tab control so the keyboard gestures of the window commands
            // keep working after a rebuild.
            tbcPanel.Focus();
        }


        /// <summary>
        /// Turns a group into list box rows for the shown year, in the order CreateDisplayEntries
        /// returns for the current sort criterion and direction.
        /// </summary>
        List<ListBoxItem> GroupToListBoxItems(Group group) {
            List<ListBoxItem> _entryItems = new List<ListBoxItem>();

            DisplayEntry[] _displayEntries = group.CreateDisplayEntries(_displayYear, _sortBy, _sortDir);

            foreach (DisplayEntry _de in _displayEntries) {
                _entryItems.Add(DisplayEntryToListboxItem(_de));
            }
            return _entryItems;
        }


        /// <summary>
        /// The row shows DisplayText in the EntryStyleDefault style; the Tag keeps the DisplayEntry
        /// so handlers can get back to the Entry behind a row.
        /// </summary>
        ListBoxItem DisplayEntryToListboxItem(DisplayEntry pDe) {
            ListBoxItem _item = new ListBoxItem();
            _item.Content = pDe.DisplayText;
            _item.Style = (Style)this.Resources["EntryStyleDefault"];
            // The colour flags are checked in order, so an entry that is both current and next is
            // red, and one that is both next and round is blue; black is used when none is set.
            if (pDe.isCurrent) {
                _item.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (pDe.isNext) {
                _item.Foreground = new SolidColorBrush(Colors.Blue);
            }
            else if (pDe.isRound) {
                _item.Foreground = new SolidColorBrush(Colors.Green);
            }
            else {
                _item.Foreground = new SolidColorBrush(Colors.Black);
            }
            _item.Tag = pDe;
            return _item;
        }
        # endregion ---------------------------------------------------------------------


        #region Command Processing ----------------------------------------------------------------
        // === Allgemein ---------------------------------------------------------------
        private void HandleCloseExecuted(object sender, ExecutedRoutedEventArgs e) {
            Close();
        }
        #endregion -------------------------------------------------------------------------------


        #region Window -------------------------------------------------------------
        private void mw_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
		}
        #endregion -------------------------------------------------------------------------------


        #region Year-Änderung -----------------------------------------------
        /// <summary>
        /// Stepping the year keeps the tab and row selected before the rebuild, since -1 tells
        /// UpdateWindow to reuse them.
        /// </summary>
        private void btnYearBackw_Click(object sender, RoutedEventArgs e) {
            _displayYear--;
            UpdateWindow(-1);
        }

		private void btnYearForw_Click(object sender, RoutedEventArgs e) {
            _displayYear++;
            UpdateWindow(-1);
		}
        #endregion -------------------------------------------------------------------------------


        #region Sortierung -------------------------------------------------------------
        /// <summary>
        /// Clicking the active criterion flips the direction, another criterion starts ascending:
        /// Date Up, click Date, Date Down, click Date, Date Up, click Name, Name Up.
        /// </summary>
        private void rbnSortDate_Click(object sender, RoutedEventArgs e) {
            if (_sortBy == SortBy.Datum) {
                _sortDir = _sortDir == SortDir.Up ? SortDir.Down : SortDir.Up;
            }
            else {
                _sortBy = SortBy.Datum;
                _sortDir = SortDir.Up;
            }
            UpdateWindow(-1);
        }

        private void rbnSortAge_Click(object sender, RoutedEventArgs e) {
            if (_sortBy == SortBy.Alter) {
                _sortDir = _sortDir == SortDir.Up ? SortDir.Down : SortDir.Up;
            }
            else {
                _sortBy = SortBy.Alter;
                _sortDir = SortDir.Up;
            }
            UpdateWindow(-1);
        }

        private void rbnSortText_Click(object sender, RoutedEventArgs e) {
            if (_sortBy == SortBy.Name) {
                _sortDir = _sortDir == SortDir.Up ? SortDir.Down : SortDir.Up;
            }
            else {
                _sortBy = SortBy.Name;
                _sortDir = SortDir.Up;
            }
            UpdateWindow(-1);
        }
        #endregion -------------------------------------------------------------------------------


        #region Tabbed-Control ---------------------------------------------------
        /// <summary>
        /// Sets up the newly selected tab: loads its entries if needed, adjusts the sort controls,
        /// clears old highlights and reassigns _curLbx and its context menu.
        /// </summary>
        private void tbcPanel_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // SelectionChanged is a routed event that also bubbles up from the list boxes inside
            // the tabs; only events raised by the tab control itself are handled.
            if (!(e.Source is TabControl)) return;
            if (tbcPanel.SelectedIndex < 0) return;
            _selectedGroup = _calEntryData[tbcPanel.SelectedIndex];
            if (_selectedGroup == null) return;

            // Groups whose entries are not loaded yet are loaded on their first selection and get
            // a new list box built from the loaded entries.
            if (_selectedGroup != null && !_selectedGroup.EntriesLoaded) {
                bool loaded = _calEntryData.LateEntriesLoad(_selectedGroup);
                if (loaded) {
                    TabItem tab = (TabItem)tbcPanel.SelectedItem;
                    ListBox lbx = new ListBox();
                    lbx.Background = _listBoxLGB;
                    lbx.SelectionMode = SelectionMode.Extended;
                    lbx.ItemsSource = GroupToListBoxItems(_selectedGroup);
                    tab.Content = lbx;
                }
                else {
                    MsgBoxes.Warning(_calEntryData.ErrorText, TG.get("Msg_ErrorDownloadingFile"));
                    // When loading fails, the group's public file status is set to deactivated and
                    // the public group file list is written back to its XML file.
                    _selectedGroup.PublGrFiInfo.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
                    Global.PublicGroupFileInfos.SaveToXMLFile();
                }
            }

            // Sorting by age is only offered for birthday groups.
            if (_selectedGroup.Kind == Group.Kinds.Birthday) {
                rbnSortAge.IsEnabled = true;
            }
            else {
                // If age sorting is still checked when a non-birthday tab is shown, sorting is
                // reset to date ascending and the tabs are rebuilt.
                if( rbnSortAge.IsChecked.Value) {
                    rbnSortDate.IsChecked = true;
                    _sortBy = SortBy.Datum;
                    _sortDir = SortDir.Up;
                    UpdateWindow(-1);
                }
                rbnSortAge.IsEnabled = false;
            }

            // With fewer than two entries there is nothing to sort, so the whole sort group box is
            // disabled.
            if (_selectedGroup.Entries.Length < 2) {
                gpxSortBy.IsEnabled = false;
            }
            else {
                gpxSortBy.IsEnabled = true;
            }

            // _curLbx still names the previously shown list box here, so the highlights are
            // removed from the tab being left before _curLbx moves to the new one.
            if (_matchingEntries != null)
                HighlightEntries(_matchingEntries, System.Windows.Media.Brushes.Transparent);
            _matchingEntries = null;

            if (e.AddedItems.Count < 1) return;

            TabItem item = tbcPanel.SelectedItem as TabItem;   // nach einem Neuaufbau (UpdateWindow) nicht mehr e.AddedItems[0]
            if (item != null) {

                _curLbx = item.Content as ListBox;
                // The context menu is chosen by the selection count at the moment of switching:
                // one or no selected rows gets ctmList, several get ctmListMultiSel.
                if (_curLbx != null && _curLbx.SelectedItems.Count <= 1) {
                    _curLbx.ContextMenu = (ContextMenu)this.FindResource("ctmList");
                }
                else {
                    _curLbx.ContextMenu = (ContextMenu)this.FindResource("ctmListMultiSel");
                }
            }
        }

        /// <summary>
        /// Creates an entry in the selected tab's group through the entry dialog, adds it to the
        /// data, rebuilds and selects the new entry.
        /// </summary>
        private void HandleNewEntryExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (tbcPanel.SelectedIndex < 0) return;

            // Wir setzen den Beginn des EintragFensters
            Entry entry = null;

            // The new entry starts with today's date, DateTime.MinValue as its second date and
            // empty text fields.
            entry = new Entry(_calEntryData.Groups[tbcPanel.SelectedIndex], DateTime.Now.Date, DateTime.MinValue, string.Empty, string.Empty);

            NewOrEditEntryDlg win = new NewOrEditEntryDlg(entry, _calEntryData, true);
            win.ShowDialog();
            // A non-null win.Entry after the dialog closes means the new entry was confirmed;
            // otherwise nothing is added.
            if (win.Entry != null) {
                _calEntryData.AddEntry(win.Entry);
                UpdateWindow(-1);
                SelectEntry(win.Entry);
            }
        }
        /// <summary>
        /// Only writable groups accept new entries; with no valid tab selected the command stays
        /// disabled.
        /// </summary>
        private void HandleNewEntryCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = false;
            Group _group = GetSelectedGroup();
            if (_group != null)
                e.CanExecute = _group.IsWritable;
        }


        /// <summary>
        /// Opens the selected row in the entry dialog and either replaces the entry with the
        /// dialog's result or removes it when the dialog reports a deletion.
        /// </summary>
        private void HandleEditEntryExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (_curLbx == null ) return;
            ListBoxItem item = _curLbx.SelectedItem as ListBoxItem;
            if ( item == null) return;
            DisplayEntry _de = item.Tag as DisplayEntry;
            if ( _de == null || _de.Entry == null || _de.Entry.Group == null) return;

            Entry _e = _de.Entry;

            NewOrEditEntryDlg win = new NewOrEditEntryDlg(_e, _calEntryData, false);
            win.ShowDialog();
            if (win.Entry != null)
            {
                // The edited entry replaces the old one inside its own group, and DataChanged is
                // set so the change is reported as unsaved.
                _de.Entry.Group.ReplaceEntry(_de.Entry, win.Entry);
                _calEntryData.DataChanged = true;
                UpdateWindow(-1);
            }
            else if (win.EntryDeleted) {
                // Deleting from the dialog asks again only for future entries of appointment
                // (Termin) groups; answering No leaves the entry in place.
                if (_e.Group.Kind == Group.Kinds.Termin && _e.Date > DateTime.Now) {
                    if (MsgBoxes.Question(TG.get("Msg_QstReallyDeleteEntry", _e.Name), TG.get("Gen_BetterAsked")) == MessageBoxResult.No)
                        return;
                }
                _calEntryData.RemoveEntry(_e);
                _calEntryData.DataChanged = true;
                UpdateWindow(-1);
            }
        }

        /// <summary>
        /// Editing is enabled only when a row is selected and its entry's group is writable.
        /// </summary>
        private void HandleEditEntryCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = false;

            Entry _entry = GetSelectedEntry();
            if (_entry != null)
                e.CanExecute = _entry.Group.IsWritable;
        }

        /// <summary>
        /// Deletes the selected rows: a single row is confirmed by entry name, several rows go to
        /// the multi-entry delete.
        /// </summary>
        private void HandleEntryDeleteExecuted(object sender, ExecutedRoutedEventArgs e) {
            DisplayEntry _de = (((ListBoxItem)_curLbx.SelectedItem).Tag as DisplayEntry);
            if (_de != null) {
                int selCount = _curLbx.SelectedItems.Count;
                if (selCount == 1) {
                    if (MsgBoxes.Question(TG.get("Msg_QstReallyDeleteEntry", _de.Entry.Name.Trim()), TG.get("Gen_BetterAsked")) == MessageBoxResult.Yes) {
                        _calEntryData.RemoveEntry(_de.Entry);
                        _curLbx.SelectedIndex = -1;
                        UpdateWindow(-1);
                    }
                }
                else {
                    // The multi-delete handler reads only the selected rows and ignores its
                    // arguments, so it can be called with nulls.
                    HandleEntriesDeleteExecuted(null, null);
                }
            }
        }

        private void HandleEntryDeleteCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = false;

            Entry _entry = GetSelectedEntry();
            if (_entry != null)
                e.CanExecute = _entry.Group.IsWritable;
        }

        /// <summary>
        /// Collects all selected entries, asks once with their count and removes each of them; with
        /// no selection only a warning is shown.
        /// </summary>
        private void HandleEntriesDeleteExecuted(object sender, ExecutedRoutedEventArgs e) {
            List<Entry> entryList = GetSelectedEntries();

            if (entryList.Count > 0) {
                // The question starts with the count, for example 3 selected rows give a text
                // beginning with "3 ".
                MessageBoxResult answer = MsgBoxes.Question(entryList.Count.ToString() + " "
                                            + TG.get("Msg_QstReallyDelete", TG.get("Gen_Entries")), TG.get("Gen_BetterAsked"));

                if (answer == MessageBoxResult.Yes) {
                    foreach (Entry _e in entryList) {
                        _calEntryData.RemoveEntry(_e);
                    }
                    // The selection is cleared before the rebuild so UpdateWindow does not carry a
                    // row index over from rows that no longer exist.
                    _curLbx.SelectedIndex = -1;
                    UpdateWindow(-1);
                }
            }
            else {
                MsgBoxes.Warning(TG.get("Msg_NoEntriesSelected"));
            }
        }
        
        /// <summary>
        /// Deactivates the selected row's entry, passing the tab index as the group position in the
        /// data, then rebuilds with no row selected.
        /// </summary>
        private void HandleEntryDeactivatedExecuted(object sender, ExecutedRoutedEventArgs e) {
            int _selIdxTab = tbcPanel.SelectedIndex;

            DisplayEntry _de = (((ListBoxItem)_curLbx.SelectedItem).Tag as DisplayEntry);

            if (_selIdxTab >= 0 && _de != null) {
                _calEntryData.DeActivateEntry(_selIdxTab, _de.Entry);
                _curLbx.SelectedIndex = -1;
                UpdateWindow(-1);
            }
        }
        /// <summary>
        /// Enabled when a tab is selected and its list box has a selected row.
        /// </summary>
        private void HandleEntryDeactivatedCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            if (tbcPanel.SelectedIndex > -1)
                e.CanExecute = (_curLbx.SelectedIndex >= 0);
            else
                e.CanExecute = false;
        }

        /// <summary>
        /// Opens the new group dialog with the selected group and its kind as defaults, using
        /// Termin when no group is selected; a non-null result rebuilds the tabs.
        /// </summary>
        private void HandleNewGroupExecuted(object sender, ExecutedRoutedEventArgs e) {
            int _selIdxTab = tbcPanel.SelectedIndex;


            NewGroupDlg win = new NewGroupDlg(_calEntryData, _selectedGroup,
                        _selectedGroup != null ? _selectedGroup.Kind : Group.Kinds.Termin);
            win.ShowDialog();
            if (win.Group != null) {
                UpdateWindow(-1);
                this.Focus();
            }
        }
        /// <summary>
        /// Creating a group is always allowed, even with no tab selected.
        /// </summary>
        private void HandleNewGroupCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Deletes the selected tab's group after a confirmation that mentions its entries when it
        /// has any.
        /// </summary>
        private void HandleDeleteGroupExecuted(object sender, ExecutedRoutedEventArgs e) {

            Group _group = _calEntryData[tbcPanel.SelectedIndex];
            // The extra detail text is added only for groups that still hold entries; empty groups
            // get an empty detail.
            string _answerDetail = _group != null && _group.Entries.Length > 0 ? TG.get("Msg_inclusiveAllEntries") : "";

            if (MsgBoxes.Question(TG.get("Msg_QstReallyDeleteGroup", _group.Name,_answerDetail), TG.get("Gen_BetterAsked"))
                                    != MessageBoxResult.Yes) return;

            _calEntryData.DeleteGroup(tbcPanel.SelectedIndex);
            // Setting the tab index to -1 before the rebuild makes UpdateWindow select the first
            // tab instead of the index of the deleted group.
            tbcPanel.SelectedIndex = -1;
            UpdateWindow(-1);
        }

        /// <summary>
        /// Only writable groups can be deleted.
        /// </summary>
        private void HandleDeleteGroupCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = false;

            Group _group = GetSelectedGroup();
            if (_group != null)
                e.CanExecute = _group.IsWritable;
        }


        /// <summary>
        /// A double click anywhere in the tab control behaves like the Edit Entry command on the
        /// selected row.
        /// </summary>
        private void tbcPanel_MouseDoubleClick(object sender, MouseButtonEventArgs e) {
            HandleEditEntryExecuted(null, null);
        }

        /// <summary>
        /// Opens the calendar text in an editor and reloads all entries and rebuilds the tabs only
        /// when the file content has changed.
        /// </summary>
        private void HandleOpenTextFileExecuted(object sender, ExecutedRoutedEventArgs e) {
            _calEntryData.OpenEditor(true);
            if (_calEntryData.EntryFileContentChanged()) {
                _calEntryData.LoadEntries();
                UpdateWindow(-1);
            }
        }
        private void HandleOpenTextFileCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        /// <summary>
        /// Searches the current tab, starting at the selected row, highlights all matches and
        /// selects the first one.
        /// </summary>
        private void HandleSearchCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            // A null sender means the call came from the F3 handlers with no matches yet; then the
            // dialog is not shown and its last settings are searched again.
            if (sender != null) {
                if (_matchingEntries != null) {
                    HighlightEntries(_matchingEntries, Brushes.Transparent);
                }
                // The search dialog is created once and kept, so its text and options survive
                // between searches and F3 can repeat them.
                if (this._dlgSearchStart == null)
                    _dlgSearchStart = new SearchStartDlg(Kalender1.Handler.Searcher.SearchRange.Group);
                _dlgSearchStart.ShowDialog();
            }
            if (_dlgSearchStart.DoSearch) {
                if (_curEntryList == null)
                    _curEntryList = new List<Entry>();
                else
                    _curEntryList.Clear();

                // The entry list is rotated so the search starts at the selected row and wraps:
                // with 5 rows and row 3 selected the order is 3, 4, 0, 1, 2.
                int startIdx = _curLbx.SelectedIndex >= 0 ? _curLbx.SelectedIndex : 0;
                int idx = startIdx;
                bool atEnd = false;
                while (!atEnd) {
                    _curEntryList.Add(((DisplayEntry)((ListBoxItem)_curLbx.Items[idx]).Tag).Entry);
                    idx++;
                    if (idx == _curLbx.Items.Count)
                        idx = 0;
                    atEnd = idx == startIdx;
                }

                // The search gets the dialog's text, case sensitivity and comment option plus the
                // rotated entries.
                Searcher searcher = new Searcher(_dlgSearchStart.SearchText, _dlgSearchStart.OptionCaseSensitive, _dlgSearchStart.OptionCommentsToo, _curEntryList);

                _matchingEntries = searcher.Search();
                // Highlighting marks every matching row in _curLbx with the light yellow brush.
                HighlightEntries(_matchingEntries, GroupTabsWdw.HighlightBrush);
                if (_matchingEntries != null && _matchingEntries.Count > 0) {
                    _matchCount = _matchingEntries.Count;
                    _matchIndex = 0;
                    SelectEntry(_matchingEntries[_matchIndex]);
                    // With exactly one match the entry dialog opens at once, since there is
                    // nothing to step through.
                    if (_matchingEntries.Count == 1) {
                        HandleEditEntryExecuted(null, null);   // spring gleich in den Editiermodus
                    }
                }
                else {
                    MsgBoxes.Info(TG.get("Msg_NoEntriesFound"));
                    _curLbx.SelectedIndex = -1;
                }
            }
        }
        /// <summary>
        /// Searching needs a list box with at least one row.
        /// </summary>
        private void HandleSearchCmdCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = _curLbx != null && _curLbx.Items.Count > 0;
        }

        // Methode um nach Entries in Calendertext zu suchen
        private void HandleSearchOnForwCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            // F3 steps to the next match and wraps to the first; with no matches yet it reruns the
            // last search without its dialog.
            if (_matchingEntries == null || _matchingEntries.Count == 0) {
                HandleSearchCmdExecuted(null, null);
            }
            else {
                // Example with 3 matches: index 2 becomes 3, which wraps to 0, and the starting
                // point message is shown.
                _matchIndex++;
                if (_matchIndex == _matchingEntries.Count) _matchIndex = 0;
                SelectEntry(_matchingEntries[_matchIndex]);
                // Reaching index 0 either reports that a single match has no further hits or, for
                // several matches, sounds and reports that the starting point was reached.
                if (_matchIndex == 0) {
                    if (_matchingEntries.Count == 1) {
                        MsgBoxes.Info(TG.get("Search_msg_NoMoreHits"));
                    }
                    else {
                        System.Media.SystemSounds.Asterisk.Play();
                        MsgBoxes.Info(TG.get("Search_msg_StartingPointREached"));
                    }
                }
            }
        }
        /// <summary>
        /// Shift+F3 steps to the previous match and wraps from the first to the last.
        /// </summary>
        private void HandleSearchOnBackwCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (_matchingEntries == null || _matchingEntries.Count == 0) {
                HandleSearchCmdExecuted(null, null);
            }
            else {
                // Example with 3 matches: index 0 becomes -1 and wraps to 2; index 1 becomes 0 and
                // shows the starting point message.
                _matchIndex--;
                if (_matchIndex < 0) {
                    _matchIndex = _matchingEntries.Count - 1;
                }
                SelectEntry(_matchingEntries[_matchIndex]);
                if (_matchIndex == 0) {
                    if (_matchingEntries.Count == 1) {
                        MsgBoxes.Info(TG.get("Search_msg_NoMoreHits"));
                    }
                    else {
                        System.Media.SystemSounds.Asterisk.Play();
                        MsgBoxes.Info(TG.get("Search_msg_StartingPointREached"));
                    }
                }
            }
        }

        /// <summary>
        /// First Escape removes the highlighting and forgets the matches; an Escape with no matches
        /// closes the window.
        /// </summary>
        private void HandleDeHighlightMatchesCmdExecuted(object sender, ExecutedRoutedEventArgs e) {
            if (_matchingEntries != null) {
                HighlightEntries(_matchingEntries, Brushes.Transparent);
                _matchingEntries = null;
            }
            else {
                HandleCloseExecuted(null, null); ;
            }
        }
        /// <summary>
        /// Stepping through matches also requires that a search dialog has been created, because
        /// the repeat search reads its settings.
        /// </summary>
        private void HandleSearchOnCmdCanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = _curLbx != null && _curLbx.Items.Count > 0 && _dlgSearchStart != null;
        }

        // Methoden um Suchergebnis im Kalendertext und im Anzeigefenster darzustellen
        // und auf einen bestimmten Eintrag zu springen

        private void SelectEntry(Entry pEntry) {
            // Scans the rows from the top until a row's entry equals pEntry by ==, then selects
            // and scrolls to it; when no row matches, the selection is left unchanged.
            bool bFound = false;
            bool atEnd = _curLbx.Items.Count == 0;
            int i = 0;
            Entry curMatchedEntry = null;
            while (!bFound && !atEnd) {
                DisplayEntry de = ((ListBoxItem)_curLbx.Items[i]).Tag as DisplayEntry;
                if (de != null) curMatchedEntry = de.Entry;
                bFound = curMatchedEntry == pEntry;
                if (bFound) {
                    _curLbx.SelectedIndex = i;
                    _curLbx.ScrollIntoView(_curLbx.Items[i]);
                }
                else {
                    i++;
                    atEnd = i == _curLbx.Items.Count;
                }
            }
        }
        /// <summary>
        /// Sets the background of each row whose entry is in pEntryList to pHighlightBrush; other
        /// rows are not touched, and Transparent is used to remove highlighting.
        /// </summary>
        private void HighlightEntries(List<Entry> pEntryList, Brush pHighlightBrush) {
            bool isInList = false;
            bool atEnd = false;
            int i = 0;
            Entry curEntry = null;
            while (!atEnd) {
                DisplayEntry de = ((ListBoxItem)_curLbx.Items[i]).Tag as DisplayEntry;
                if (de != null) curEntry = de.Entry;
                // Contains checks list membership for every row, so the cost grows with rows times
                // matches.
                isInList = pEntryList.Contains(curEntry);
                if (isInList) {
                    ((ListBoxItem)_curLbx.Items[i]).Background = pHighlightBrush;
                }
                i++;
                atEnd = i == _curLbx.Items.Count;
            }
        }


        #endregion -------------------------------------------------------------------------------


        #region Private Methoden -------------------------------------------------------------------
        /// <summary>
        /// Returns the group of the selected tab, or null when no tab is selected or the index is
        /// outside the group list.
        /// </summary>
        private Group GetSelectedGroup() {
            Group _group = null;

            if (tbcPanel.SelectedIndex >= 0 && tbcPanel.SelectedIndex < _calEntryData.Groups.Count)
                    _group = _calEntryData.Groups[tbcPanel.SelectedIndex];

            return _group;
        }

        /// <summary>
        /// Returns the entry of the selected row in the current list box, or null when no tab, row
        /// or DisplayEntry tag is present.
        /// </summary>
        private Entry GetSelectedEntry() {
            Entry _entry = null;

            if (tbcPanel.SelectedIndex < 0) return _entry;

            ListBoxItem item = _curLbx.SelectedItem as ListBoxItem;
            if (item == null) return _entry;

            DisplayEntry _de = item.Tag as DisplayEntry;
            if (_de == null) return _entry;

            return _de.Entry;
        }

        /// <summary>
        /// Returns the entries of all selected rows in the current list box, or an empty list when
        /// nothing is selected.
        /// </summary>
        private List< Entry> GetSelectedEntries() {
            List<Entry> entries = new List<Entry>();

            if (tbcPanel.SelectedIndex < 0) return entries;

            if ( _curLbx == null || _curLbx.SelectedItems.Count == 0) return entries;

            // The entries follow the order of SelectedItems, and each selected row must carry a
            // DisplayEntry in its Tag.
            foreach( var item in _curLbx.SelectedItems) {
                entries.Add( ((DisplayEntry)((ListBoxItem)item).Tag).Entry);
            }
            return entries;
        }
        #endregion          // ---------------------------------------------------------------------

        #region Test -------------------------------------------------------------------
        private void mniExtraTest(object sender, RoutedEventArgs e) {

        }
        #endregion       -------------------------------------------------------------------------
    }
}
