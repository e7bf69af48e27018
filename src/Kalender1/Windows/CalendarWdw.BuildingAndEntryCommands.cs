/*
 * Builds and drives the calendar window's content. CreateCalendarWdw applies a user setup to the
 * groups (colours, selection, late loading of entries) and then creates the view buttons, one
 * MonthCalendarUC per month with splitters between them, and one GroupSelectorUC per group. The
 * month and group controls report back through delegates, which update the shared fields
 * _selGroups, _selectedCalRows, _selEntries and _lastSelectedCalRow and call DoUpdateCalendar to
 * refill the days. Command handlers change entries through _calEntryData and then refresh. Full
 * rebuilds capture CreateCurrentUserSetup before reloading, so layout and selection carry over by
 * group name. Window_Closing writes the entries and all setups.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Dialogs;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.UserControls;
using Kalender1.Utilities;
using Kalender1.Windows.ViewModel;

namespace Kalender1.Windows
{
    /// <summary>
    /// Aufbau des Kalenders (Monatsspalten, Gruppenschalter, Ansichten), Auswahl der Tage und die übrigen Kommandos
    /// </summary>
    public partial class CalendarWdw : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Indexed by a standard button's position among the children of stpViews in
        /// rbnView_Checked, so the button at position 2 gives 4 months.
        /// </summary>
        private static readonly int[] STD_VIEW_CNT_MONTHS = { 0, 3, 4, 6, 12 };   // Standard-Ansichten, 0 = Startansicht

        public MonthCalDataVM[] MonthCalDats { get { return _monthCalDats; } }
        public List<Group> AllGroups { get { return _allGroups; } }

        /// <summary>
        /// Each of the five properties stands for one textmarker colour, and its item is hidden
        /// while that colour is the current one.
        /// </summary>
        public Visibility TextmarkerColor1Visib { get { return TextmarkerColorVisib(Consts.TM.Yellow); } }
        public Visibility TextmarkerColor2Visib { get { return TextmarkerColorVisib(Consts.TM.Green); } }
        public Visibility TextmarkerColor3Visib { get { return TextmarkerColorVisib(Consts.TM.Orange); } }
        public Visibility TextmarkerColor4Visib { get { return TextmarkerColorVisib(Consts.TM.Blue); } }
        public Visibility TextmarkerColor5Visib { get { return TextmarkerColorVisib(Consts.TM.Gray); } }

        /// <summary>
        /// Collapsed only when a colour setup exists and its current textmarker index equals
        /// pTextmarkerValue; with no setup, every colour stays visible.
        /// </summary>
        private Visibility TextmarkerColorVisib(Consts.TM pTextmarkerValue)
        {
            return Global.ColorSetup != null && Global.ColorSetup.CurTextmarkerColorIdx == pTextmarkerValue ? Visibility.Collapsed : Visibility.Visible;
        }

        #region Aufbau des Kalenders

        /// <summary>
        /// Baut den Kalender aus Gruppen und Benutzereinstellung; (null, null) = aus dem aktuellen Zustand neu aufbauen.
        /// _allGroups ist dieselbe Liste wie _calEntryData.Groups, damit die Indizes (Tag der Gruppenschalter) übereinstimmen.
        /// </summary>
        public void CreateCalendarWdw(List<Group> pGroups, CalUserSetup pCalUserSetup)
        {
            // A null argument keeps the groups already held by _calEntryData.
            _allGroups = pGroups != null ? pGroups : _calEntryData.Groups;
            if (!_allGroups.Contains(_lastSelectedGroup))
                _lastSelectedGroup = null;   // nach Neueinlesen bzw. Löschen gibt es die Gruppe nicht mehr
            // A setup is applied in full when one is passed or when no time parameters exist yet
            // (StartYear below zero). Otherwise the current state is captured, so that (null,
            // null) keeps the shown months, selection and widths.
            if (pCalUserSetup != null || _calTimParams.StartYear < 0)
            {
                _calUserSetup = pCalUserSetup != null ? pCalUserSetup : Global.CalUserStartSetup;
                _calTimParams = _calUserSetup.CreateCalTimeParams();
                // A first column width of -1 means equal widths. Any other value switches to
                // stored per-column widths, which CreateMonthCalUCs then uses.
                _differentColWidthMode = !(_calUserSetup.ColumnWidths[0] == -1);
            }
            else
                _calUserSetup = CreateCurrentUserSetup();
            // _HomeCal is set only while it has no valid start year, so it keeps the first time
            // parameters built.
            if (_HomeCal.StartYear <= 0)
                _HomeCal = _calTimParams;

            // Settings are matched by group name. A group missing from AllGroupNames keeps its
            // current colours and style, and the arrays FgColorIdxs, BgColorIdxs, IsBold,
            // ShowCollision and TextmarkerColorIdxs must share the index of AllGroupNames.
            foreach (Group group in _allGroups)
            {
                int idx = Array.IndexOf(_calUserSetup.AllGroupNames, group.Name);
                if (idx >= 0)
                {
                    group.GroupFgColorIdx = _calUserSetup.FgColorIdxs[idx];
                    group.GroupBgColorIdx = _calUserSetup.BgColorIdxs[idx];
                    group.IsBold = _calUserSetup.IsBold[idx];
                    group.ShowCollision = _calUserSetup.ShowCollision[idx];
                    group.TextmarkerValue = (Consts.TM)_calUserSetup.TextmarkerColorIdxs[idx];
                }
                group.IsSelected = Array.IndexOf(_calUserSetup.SelGroupNames, group.Name) >= 0;
                // A selected group whose entries are not yet loaded is loaded now; if loading
                // fails, the group is shown as unselected rather than empty.
                if (group.IsSelected && !group.EntriesLoaded && !_calEntryData.LateEntriesLoad(group))
                    group.IsSelected = false;
            }
            // Rebuilt from the IsSelected flags, so it keeps the order of _allGroups.
            _selGroups = _allGroups.Where(g => g.IsSelected).ToList();
            // Set before the columns are built, because GetEqualMonthWidth and each column's
            // MinWidth read it.
            _monthUCMinWidth = DotsPerInch;

            // PropChanged comes last, so bindings to CalTimParams see the finished calendar.
            CreateViewRbns();
            CreateMonthCalUCs(_calTimParams.CntMonth);
            CreateGroupSelectorsUCs();
            PropChanged("CalTimParams");
        }

        /// <summary>
        /// Kalender für den Druck: ggf. mit dem nächsten Zeitraum und ohne Gruppenschalter.
        /// Danach stellt PrintCalendarDlg mit DoRefreshCalendar bzw. CreateCalendarWdw(null, null) die Ansicht wieder her.
        /// </summary>
        public void CreateCalendarPrintWdw(PrintUserSettings pPrintUserSettings)
        {
            // IsBigFont is set on the CalRowVM type and read while the month rows are created, so
            // it is switched on only around this build and reset immediately afterwards.
            CalRowVM.IsBigFont = pPrintUserSettings.IsBigFont;
            // With NextPeriodToo the month count doubles but stays within MAX_CNT_MONTH; for
            // example, a 4-month view prints 8 months unless the cap is lower.
            CreateMonthCalUCs(pPrintUserSettings.NextPeriodToo ? Math.Min(2 * _calTimParams.CntMonth, CalUserSetup.MAX_CNT_MONTH) : _calTimParams.CntMonth);
            CalRowVM.IsBigFont = false;
            // This has to come after CreateMonthCalUCs, which always makes the selectors visible.
            wrpGroupSelectors.Visibility = pPrintUserSettings.ShowGroupSelectors ? Visibility.Visible : Visibility.Collapsed;
        }

        private void CreateMonthCalUCs(int pCntMonth)
        {
            // The selection refers to rows of the old month controls, so it is cleared before they
            // are replaced.
            ResetPreSelection();
            wrpGroupSelectors.Visibility = Visibility.Visible;
            grdMonthCals.Children.Clear();
            grdMonthCals.ColumnDefinitions.Clear();
            _monthCalDats = new MonthCalDataVM[pCntMonth];
            _monthCalUCs = new MonthCalendarUC[pCntMonth];
            // GetEqualMonthWidth divides by _monthCalUCs.Length, so it must run after the array
            // has been replaced with the new count. Before the window has a size, ActualWidth is 0
            // and _standardWidth is used instead.
            _equalMonthUCWidth = GetEqualMonthWidth(ActualWidth > 0 ? ActualWidth : _standardWidth);
            CalendarTimeParams timParams = _calTimParams;
            for (int i = 0; i < pCntMonth; i++)
            {
                _monthCalDats[i] = new MonthCalDataVM(timParams.StartMonth, timParams.StartYear, _selGroups);
                // New month data is filled with the Heavy mode, while DoUpdateCalendar refills
                // existing months with the Light mode.
                _monthCalDats[i].FillInEntries(_selGroups, CalRowVM.EntryClearMode.Heavy);
                _monthCalUCs[i] = new MonthCalendarUC(_monthCalDats[i], i)
                {
                    CalRowsSelected = MonthCalRowsSelected,
                    CalRowDoubleClicked = MonthCalRowDoubleClicked,
                    CalRowDropped = MonthCalRowDropped,
                    CursorHorVertMove = MonthCalCursorMove,
                    DragNDropStart = MonthCalDragNDropStart
                };
                // A stored width is used only in different-width mode, for an index inside
                // ColumnWidths, and only if it is positive. For example, with widths {200, -1}
                // column 0 is 200 wide and column 1 gets the equal width.
                double width = _differentColWidthMode && i < _calUserSetup.ColumnWidths.Length && _calUserSetup.ColumnWidths[i] > 0 ? _calUserSetup.ColumnWidths[i] : _equalMonthUCWidth;
                grdMonthCals.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width), MinWidth = _monthUCMinWidth });
                Grid.SetColumn(_monthCalUCs[i], i);
                grdMonthCals.Children.Add(_monthCalUCs[i]);
                // Every column except the last gets a right-aligned splitter, so n months have n -
                // 1 splitters. The splitter shares its column with the month control and is added
                // after it, so it lies on top.
                if (i < pCntMonth - 1)
                {
                    GridSplitter splitter = new GridSplitter { Width = WIDTH_GRIDSPLITTER, HorizontalAlignment = HorizontalAlignment.Right, Background = Brushes.Gray };
                    splitter.DragStarted += GridSplitter_DragStarted;
                    splitter.DragCompleted += GridSplitter_DragCompleted;
                    Grid.SetColumn(splitter, i);
                    grdMonthCals.Children.Add(splitter);
                }
                // Moves the time parameters on by one month for the next column.
                timParams.IncrCal(1);
            }
        }

        // Standard-Ansichten ein-/ausblenden, dahinter je gespeicherte Ansicht ein RadioButton (Tag = Name)
        private void CreateViewRbns()
        {
            // The first CntOfStandardViews children of stpViews are the fixed standard buttons;
            // only their visibility changes here.
            for (int i = 0; i < ViewSetups.CntOfStandardViews; i++)
                stpViews.Children[i].Visibility = Global.ViewSetups.StandardViewRbnsIsVisible[i] ? Visibility.Visible : Visibility.Collapsed;
            if (stpViews.Children.OfType<RadioButton>().Skip(ViewSetups.CntOfStandardViews).Select(r => r.Tag as string).SequenceEqual(Global.ViewSetups.Names))
                return;  // unverändert: die gewählte Ansicht bleibt markiert
            // Removing at the same index again and again deletes every button added after the
            // standard ones.
            while (stpViews.Children.Count > ViewSetups.CntOfStandardViews)
                stpViews.Children.RemoveAt(ViewSetups.CntOfStandardViews);
            foreach (string name in Global.ViewSetups.Names)
            {
                // rbnView_Checked uses the Tag to look up the saved view; the context menu is
                // taken from the ctmView resource.
                RadioButton rbn = new RadioButton { Content = name, Tag = name, ContextMenu = (ContextMenu)FindResource("ctmView") };
                foreach (MenuItem mi in rbn.ContextMenu.Items.OfType<MenuItem>())
                    mi.CommandTarget = rbn;   // auch bei geschlossenem Menü (CanExecute) ist e.Source der RadioButton
                stpViews.Children.Add(rbn);
            }
        }

        public void CreateGroupSelectorsUCs()
        {
            // Recreated from _allGroups on every build, one selector per group, each given its
            // list index i.
            wrpGroupSelectors.Children.Clear();
            _groupSelectorUCs = new GroupSelectorUC[_allGroups.Count];
            for (int i = 0; i < _allGroups.Count; i++)
            {
                // The colour and style callbacks receive the group index, write the value to that
                // group in _calEntryData and redraw through DoUpdateCalendar. The two flag
                // callbacks take 1 as true and any other value as false.
                _groupSelectorUCs[i] = new GroupSelectorUC(_allGroups[i], i)
                {
                    GroupAcDeactivatedInform = GroupAcDeactivated,
                    GroupFgColorSelectInform = (g, c) => { _calEntryData[g].GroupFgColorIdx = c; DoUpdateCalendar(); },
                    GroupBgColorSelectInform = (g, c) => { _calEntryData[g].GroupBgColorIdx = c; DoUpdateCalendar(); },
                    GroupIsBoldChangedInform = (g, b) => { _calEntryData[g].IsBold = b == 1; DoUpdateCalendar(); },
                    GroupShowCollisionChangedInform = (g, b) => { _calEntryData[g].ShowCollision = b == 1; DoUpdateCalendar(); }
                };
                wrpGroupSelectors.Children.Add(_groupSelectorUCs[i]);
            }
        }

        /// <summary>
        /// Einträge neu einlesen (ungespeicherte Änderungen werden vorher gespeichert) und Kalender neu aufbauen
        /// </summary>
        public void DoRefreshCalendar()
        {
            // The setup is captured before LoadEntries replaces the groups, so selection, colours
            // and widths are carried over by group name.
            CalUserSetup calUserSetup = CreateCurrentUserSetup();
            _calEntryData.LoadEntries();
            CreateCalendarWdw(_calEntryData.Groups, calUserSetup);
        }

        // Nach dem Blättern: Monatsspalten für die neuen Zeitparameter
        private void DoRefreshCalendarLight()
        {
            // Groups and setup stay as they are; only the month columns are rebuilt, which also
            // clears the day selection.
            CreateMonthCalUCs(_calTimParams.CntMonth);
            PropChanged("CalTimParams");
        }

        // Einträge der gewählten Gruppen neu in die Tage eintragen; noch nicht geladene öffentliche Gruppen vorher nachladen
        private void DoUpdateCalendar()
        {
            // ToList takes a copy, because a failed load removes the group from _selGroups inside
            // the loop. A failed group is also deselected and the selectors are refreshed so that
            // its switch matches.
            foreach (Group group in _selGroups.Where(g => !g.EntriesLoaded).ToList())
                if (!_calEntryData.LateEntriesLoad(group))
                {
                    MsgBoxes.Error(_calEntryData.ErrorText);
                    group.IsSelected = false;
                    _selGroups.Remove(group);
                    DoUpdateGroupSelectors();
                }
            // Every month column is refilled from the current group selection.
            foreach (MonthCalDataVM monthCalDat in _monthCalDats)
                monthCalDat.FillInEntries(_selGroups, CalRowVM.EntryClearMode.Light);
            // The selected rows stay selected, and _selEntries is rebuilt from them so the entry
            // commands see the refilled entries.
            _selEntries.Clear();
            foreach (CalRowVM calRow in _selectedCalRows)
                _selEntries.AddRange(calRow.Entries);
        }

        private void DoUpdateGroupSelectors()
        {
            // An empty property name tells bindings that all properties of the selector have
            // changed.
            foreach (GroupSelectorUC gsUc in _groupSelectorUCs)
                gsUc.PropChanged(string.Empty);
        }

        private CalUserSetup CreateCurrentUserSetup()
        {
            // All MAX_CNT_MONTH slots default to -1, and actual widths are taken only in
            // different-width mode. An equal-width layout therefore saves -1 in the first slot,
            // which CreateCalendarWdw reads as equal widths.
            double[] colWidths = Enumerable.Repeat(-1.0, CalUserSetup.MAX_CNT_MONTH).ToArray();
            for (int i = 0; _differentColWidthMode && i < grdMonthCals.ColumnDefinitions.Count && i < colWidths.Length; i++)
                colWidths[i] = grdMonthCals.ColumnDefinitions[i].ActualWidth;
            // The group arrays follow the order of _allGroups, so they line up index by index with
            // AllGroupNames; window position, size and state are saved alongside.
            CalUserSetup setup = new CalUserSetup(_calTimParams.StartYear, _calTimParams.StartMonth, _calTimParams.CntMonth, _calUserSetup.CntMonthsInPast,
                _selGroups.Select(g => g.Name).ToArray(), _allGroups.Select(g => g.Name).ToArray(),
                _allGroups.Select(g => g.GroupFgColorIdx).ToArray(), _allGroups.Select(g => g.GroupBgColorIdx).ToArray(),
                _allGroups.Select(g => (int)g.TextmarkerValue).ToArray(), _allGroups.Select(g => g.IsBold).ToArray(),
                _allGroups.Select(g => g.ShowCollision).ToArray(), colWidths, Top, Left, ActualWidth, ActualHeight, WindowState);
            setup.SetCntMonthsInPast(_calTimParams);
            return setup;
        }

        // Auswahl der Tage aufheben
        private void ResetPreSelection()
        {
            // With _lastSelectedCalRow null, a new entry starts on today's date.
            _selectedCalRows.Clear();
            _selEntries.Clear();
            _lastSelectedCalRow = null;
            // This is null before the first month columns are built.
            if (_monthCalUCs != null)
                foreach (MonthCalendarUC monthCalUC in _monthCalUCs)
                    monthCalUC.ClearSelection();
        }

        private double GetEqualMonthWidth(double pWindowWidth)
        {
            // Each width is (window width - 2 frame widths - scroll bar width) / month count, but
            // never below the minimum width. Math.Max(1, ...) avoids a division by zero. For
            // example, a window 1200 wide with a frame width of 8 and a scroll bar of 17, split
            // into 4 months, gives (1200 - 16 - 17) / 4 = 291.75.
            return Math.Max(_monthUCMinWidth, (pWindowWidth - 2 * WINDOW_FRAME_WIDTH - SystemParameters.VerticalScrollBarWidth) / Math.Max(1, _monthCalUCs.Length));
        }

        // Uhrzeit alle pCycleSec Sekunden, alle AUTOUPDATE_CYCLES neu einlesen, wenn die Eintragsdatei von außen geändert wurde
        private void InitNStartTimer(int pCycleSec)
        {
            // The counter starts at zero, so the first check of the file comes after
            // AUTOUPDATE_CYCLES ticks.
            _autoUpdateCycles = 0;
            _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(pCycleSec) };
            _timer.Tick += (s, e) =>
            {
                // The clock binding is updated on every tick, but the file is checked only on
                // every AUTOUPDATE_CYCLES-th tick; for example, 30-second ticks and 10 cycles
                // check every 5 minutes.
                PropChanged("CurDateTimeText");
                if (++_autoUpdateCycles < AUTOUPDATE_CYCLES) return;
                _autoUpdateCycles = 0;
                // A reload happens only when no unsaved changes would be lost and the file has
                // changed on disk. Because the checks short-circuit in this order, the file is not
                // even read while the window is inactive.
                if (_isWindowActivated && !_calEntryData.DataChanged && _calEntryData.EntryFileContentChanged())   // nicht unter offenem Dialog
                    DoRefreshCalendar();
            };
            _timer.Start();
        }

        private void PropChanged(string pPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(pPropertyName));
        }

        #endregion

        #region Auswahl, Cursor, Drag and Drop (Rückmeldungen der MonthCalendarUCs und GroupSelectorUCs)

        private void MonthCalRowsSelected(int pIdx, List<CalRowVM> pAddedRows, List<CalRowVM> pRemovedRows, bool pArrowKeyPressed, bool pCtrlPressed, bool pShiftPressed, bool pDoneByUser)
        {
            // A plain click or arrow move made by the user clears the selection in all other
            // months. With Ctrl or Shift, or when the change comes from code, the other months
            // keep their selection.
            if (pDoneByUser && !pCtrlPressed && !pShiftPressed)
                for (int i = 0; i < _monthCalUCs.Length; i++)
                    if (i != pIdx) _monthCalUCs[i].ClearSelection();
            foreach (CalRowVM calRow in pRemovedRows)
                _selectedCalRows.Remove(calRow);
            // Rows that are already present are skipped, so each row appears once. Sort uses
            // CalRowVM's own ordering, and HandlePasteCmdExecuted takes the first row as the paste
            // target.
            _selectedCalRows.AddRange(pAddedRows.Where(r => !_selectedCalRows.Contains(r)));
            _selectedCalRows.Sort();
            // The last selected row is the last added row if there is one; otherwise the previous
            // one if it is still selected; otherwise the last remaining row, or null when nothing
            // is selected.
            _lastSelectedCalRow = pAddedRows.Count > 0 ? pAddedRows.Last() : _selectedCalRows.Contains(_lastSelectedCalRow) ? _lastSelectedCalRow : _selectedCalRows.LastOrDefault();
            _selEntries.Clear();
            // _selEntries holds every entry of every selected day in row order, and the
            // single-entry commands require exactly one of them.
            foreach (CalRowVM calRow in _selectedCalRows)
                _selEntries.AddRange(calRow.Entries);
        }

        private void MonthCalRowDoubleClicked(CalRowVM pCalRow)
        {
            // Making the clicked row the last selected one decides which day the day view opens
            // for.
            _lastSelectedCalRow = pCalRow;
            HandleDayViewExecuted(null, null);
        }

        // Cursor über den Monatsrand: gleicher Tag im Nachbarmonat bzw. letzter/erster Tag
        private void MonthCalCursorMove(int pMonthIdx, CalRowVM pCalRow, Direction pDirection)
        {
            // Left and Up go to the previous month, Right and Down to the next; at the first or
            // last column the call does nothing.
            int idx = pDirection == Direction.Left || pDirection == Direction.Up ? pMonthIdx - 1 : pMonthIdx + 1;
            if (idx < 0 || idx >= _monthCalUCs.Length) return;
            List<CalRowVM> days = _monthCalDats[idx].Days;
            // Up lands on the last day and Down on the first. Left and Right keep the day number
            // but clamp it to the month length, so moving right from 31 March picks index 29,
            // which is 30 April.
            CalRowVM calRow = pDirection == Direction.Up ? days.Last() : pDirection == Direction.Down ? days.First() : days[Math.Min(pCalRow.Date.Day, days.Count) - 1];
            foreach (MonthCalendarUC monthCalUC in _monthCalUCs)
                monthCalUC.ClearSelection();
            _monthCalUCs[idx].SelectRow(calRow);
        }

        private void MonthCalDragNDropStart(CalRowVM pCalRow, DragDropEffects pEffects)
        {
            // Remembers the source row for MonthCalRowDropped. If it is null when the drop
            // arrives, the drop carries a single entry instead.
            _dragStartCalRowVM = pCalRow;
            _dragDropEffects = pEffects;
        }

        // Einträge des Starttags (oder der gezogene Eintrag) auf den Zieltag verschieben bzw. kopieren
        private void MonthCalRowDropped(CalRowVM pCalRow, Entry pDropEntry, DragDropEffects pEffects)
        {
            List<Entry> entries = _dragStartCalRowVM != null ? _dragStartCalRowVM.Entries.ToList() : new List<Entry> { pDropEntry };
            DateTime startDate = _dragStartCalRowVM != null ? _dragStartCalRowVM.Date : pDropEntry.Date.Date;
            _dragStartCalRowVM = null;
            // The source row is cleared before the early return, so a cancelled or same-day drop
            // cannot affect the next drop.
            if (pEffects == DragDropEffects.None || pCalRow.Date == startDate) return;
            // Copies are added first, shifted by the day difference; for example, a drop from the
            // 3rd onto the 10th shifts each entry by 7 days. With Move, only the originals in
            // writable groups are removed afterwards, so entries of read-only groups are copied
            // even on Move.
            _calEntryData.AddShiftedEntries(entries, pCalRow.Date - startDate);
            if (pEffects == DragDropEffects.Move)
                foreach (Entry entry in entries.Where(en => en.Group != null && en.Group.IsWritable))
                    _calEntryData.RemoveEntry(entry);
            ResetPreSelection();
            DoUpdateCalendar();
        }

        // Gruppenschalter an/aus: öffentliche Gruppen werden beim ersten Einschalten nachgeladen (DoUpdateCalendar)
        private void GroupAcDeactivated(int pGroupIdx)
        {
            // Rebuilt from the IsSelected flags, keeping the order of _allGroups.
            _selGroups.Clear();
            _selGroups.AddRange(_allGroups.Where(g => g.IsSelected));
            // The switched group becomes the default for new entries and for the group window.
            _lastSelectedGroup = _calEntryData[pGroupIdx];
            DoUpdateCalendar();
        }

        #endregion

        #region Fenster-Ereignisse

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A saved position and size are applied only when a window width was stored.
            if (_calUserSetup.WindowWidth > 0)
                _calUserSetup.ApplyWindowPosAndSize(this);
            // The starting point for the offsets that Window_LocationChanged passes to the
            // sticker.
            _wdwLeft = Left;
            _wdwTop = Top;
            if (Global.StickerSetup.WdwIsVisible)
                HandleShowStickerCmdExecuted(null, null);
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The timer is stopped first so that its automatic reload cannot run while the data is
            // being saved.
            _timer.Stop();
            if (_calEntryData.DataChanged)
                _calEntryData.WriteToEntryFile();
            // The layout at closing becomes the start setup for the next run.
            Global.CalUserStartSetup = CreateCurrentUserSetup();
            Global.CalUserStartSetup.SaveToXML();
            if (Global.ViewSetups.Changed)
                Global.ViewSetups.SaveToXML();
            Global.StickerSetup.SaveToXML(_wdwSticker, this);
            if (Global.WindowDataTable.HasChanged)
                Global.WindowDataTable.SaveTableToXML();
        }

        private void Window_Activated(object sender, EventArgs e)
        {
            _isWindowActivated = true;
        }

        private void Window_Deactivated(object sender, EventArgs e)
        {
            _isWindowActivated = false;
        }

        // Der Notizzettel wandert mit dem Fenster
        private void Window_LocationChanged(object sender, EventArgs e)
        {
            // The sticker moves by the window's offset since the last position; for example, a
            // window moved 30 right and 10 down moves the sticker by the same amount.
            if (_wdwSticker != null)
                _wdwSticker.UpdatePosition(Left - _wdwLeft, Top - _wdwTop);
            _wdwLeft = Left;
            _wdwTop = Top;
        }

        private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // In equal-width mode the columns are spread again on each resize; after a splitter
            // drag, the widths stay as they are.
            if (_monthCalUCs != null && !_differentColWidthMode)
                HandleNormalizeColWidthsCmd(null, null);
        }

        // Tippen auf einem gewählten Tag beginnt einen neuen Eintrag mit dem getippten Zeichen
        private void Window_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Nothing happens unless days are selected, the text is printable, neither Ctrl nor
            // Alt is held and NewEntry can run; in that case the key goes on to other handlers.
            if (_selectedCalRows.Count == 0 || string.IsNullOrWhiteSpace(e.Text) || char.IsControl(e.Text[0])
                || (Keyboard.Modifiers & (ModifierKeys.Control | ModifierKeys.Alt)) != 0 || !NewEntry.CanExecute(null, this))
                return;
            e.Handled = true;
            // The typed character is passed to the new Entry by HandleNewEntryExecuted, which then
            // clears it.
            _firstEntryChar = e.Text;
            HandleNewEntryExecuted(null, null);
        }

        // Menü des Fensters (nicht Kontextmenü eines Gruppenschalters)
        private void mniControlPanel_Click(object sender, RoutedEventArgs e)
        {
            _menuControlPanelClick = true;
        }

        private void rbnView_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton rbn = (RadioButton)sender;
            // A button checked while the window is still loading is ignored.
            if (!IsLoaded) return;
            string viewName = rbn.Tag as string;
            CalUserSetup setup;
            // Three cases: a saved view, found by its Tag, also sets the print settings and the
            // last used name; the start button uses the stored start setup; a standard button
            // keeps the current layout, changes the month count and resets the widths.
            if (viewName != null)
            {
                ViewSetup viewSetup = Global.ViewSetups.Get(viewName);
                if (viewSetup == null) return;
                Global.ViewSetups.LastUsedName = viewName;
                PrintCalendarDlg.PrintUserSettings = viewSetup.PrintUserSettings;
                setup = viewSetup.CalUserSetup;
            }
            else if (rbn == rbnStartSetup)
                setup = Global.CalUserStartSetup;
            else
            {
                setup = CreateCurrentUserSetup();
                // IndexOf counts all children of stpViews, so the standard buttons must stay
                // first, in the order of STD_VIEW_CNT_MONTHS.
                setup.CntMonths = STD_VIEW_CNT_MONTHS[stpViews.Children.IndexOf(rbn)];
                setup.ResetColumnWidths();
            }
            // Because a setup is passed, CreateCalendarWdw applies it in full.
            CreateCalendarWdw(_calEntryData.Groups, setup);
        }

        private void GridSplitter_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Each splitter lies in the column it resizes, so its column index identifies the
            // width to restore.
            _colWidthAtLastDragStart = grdMonthCals.ColumnDefinitions[Grid.GetColumn((GridSplitter)sender)].ActualWidth;
        }

        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A cancelled drag restores the old width. A finished drag switches to per-column
            // widths and stores the actual widths in the current setup.
            if (e.Canceled)
                grdMonthCals.ColumnDefinitions[Grid.GetColumn((GridSplitter)sender)].Width = new GridLength(_colWidthAtLastDragStart);
            else
            {
                _differentColWidthMode = true;
                _calUserSetup.ColumnWidths = CreateCurrentUserSetup().ColumnWidths;
            }
        }

        #endregion

        #region Kommandos: Einträge, Zwischenablage, Dateien, Gruppenfenster, Notizzettel, Erinnerungen

        /// <summary>
        /// Eintrag bearbeiten oder löschen (auch für SearchResultDlg); liefert den geänderten Eintrag, sonst null
        /// </summary>
        public Entry HandleEditEntry(Entry pEntry)
        {
            NewOrEditEntryDlg dlg = new NewOrEditEntryDlg(pEntry, _calEntryData, DaySelectionKind.Single, !pEntry.Group.IsWritable);
            dlg.ShowDialog();
            if (dlg.Entry != null)
            {
                // A non-null Entry means the entry was edited, so the old entry is replaced.
                _calEntryData.ReplaceEntry(pEntry, dlg.Entry);
                if (dlg.Entry.PartnerEntry != null)
                {   // der ganze Zeitraum ändert sich: geschrieben wird er aus dem Anfang mit dem Datum des Endes
                    dlg.Entry.PartnerEntry.Name = dlg.Entry.Name;
                    dlg.Entry.PartnerEntry.Comment = dlg.Entry.Comment;
                }
                // Reminders are moved from the old entry ID to the new one.
                Global.AlarmJobs.ModifyEntryReminders(pEntry.ID, dlg.Entry.ID);
            }
            else if (dlg.EntryDeleted)
            {
                // Only appointments in the future ask again before they are deleted; answering No
                // returns null without a refresh.
                if (pEntry.Group.Kind == Group.Kinds.Termin && pEntry.Date > DateTime.Now
                    && MsgBoxes.Question(TG.get("Msg_QstReallyDeleteEntry", pEntry.Name), TG.get("Gen_BetterAsked")) == MessageBoxResult.No)
                    return null;
                _calEntryData.RemoveEntry(pEntry);
            }
            // The refresh runs after an edit, a delete and a cancel alike; the result is null
            // after a delete or a cancel.
            DoUpdateCalendar();
            return dlg.Entry;
        }

        private void HandleNewEntryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The group is the last chosen one if it is writable, otherwise the first writable
            // group among the selected and then all groups. HandleNewEntryCanExecute enables the
            // command only when a writable group exists.
            Group group = _lastSelectedGroup != null && _lastSelectedGroup.IsWritable ? _lastSelectedGroup : _selGroups.Concat(_allGroups).First(g => g.IsWritable);
            // The entry starts on the last selected day, or on today if there is none.
            DateTime date = _lastSelectedCalRow != null ? _lastSelectedCalRow.Date : DateTime.Now.Date;
            NewOrEditEntryDlg dlg = new NewOrEditEntryDlg(new Entry(group, date, DateTime.MinValue, _firstEntryChar, string.Empty), _calEntryData, true);
            _firstEntryChar = null;
            dlg.ShowDialog();
            if (dlg.Entry == null) return;
            _calEntryData.AddEntry(dlg.Entry);
            _lastSelectedGroup = dlg.Entry.Group;
            // A new entry in a hidden group switches that group on, so the entry becomes visible.
            if (!_selGroups.Contains(dlg.Entry.Group))
            {
                dlg.Entry.Group.IsSelected = true;
                _selGroups.Add(dlg.Entry.Group);
                DoUpdateGroupSelectors();
            }
            DoUpdateCalendar();
        }

        private void HandleNewEntryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _allGroups != null && _allGroups.Any(g => g.IsWritable);
        }

        private void HandleEditEntryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The CanExecute handler allows this only with exactly one selected entry in a
            // writable group.
            HandleEditEntry(_selEntries[0]);
        }

        private void HandleEditEntryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _selEntries != null && _selEntries.Count == 1 && _selEntries[0].Group != null && _selEntries[0].Group.IsWritable;
        }

        private void HandleDeleteEntryExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Entry entry = _selEntries[0];
            if (MsgBoxes.Question(TG.get("Msg_QstReallyDeleteEntry", entry.Name.Trim()), TG.get("Gen_BetterAsked")) != MessageBoxResult.Yes)
                return;
            _calEntryData.RemoveEntry(entry);
            DoUpdateCalendar();
        }

        private void HandleDeleteEntryCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            HandleEditEntryCanExecute(sender, e);
        }

        private void HandleDeleteEntriesExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Only entries of writable groups are deleted, and the question shows their count.
            List<Entry> entries = _selEntries.Where(en => en.Group != null && en.Group.IsWritable).ToList();
            if (MsgBoxes.Question(entries.Count.ToString() + " " + TG.get("Msg_QstReallyDelete", TG.get("Gen_Entries")), TG.get("Gen_BetterAsked")) != MessageBoxResult.Yes)
                return;
            foreach (Entry entry in entries)
                _calEntryData.RemoveEntry(entry);
            DoUpdateCalendar();
        }

        private void HandleDeleteEntriesCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Requires more than one deletable entry; a single entry goes through DeleteEntry.
            e.CanExecute = _selEntries != null && _selEntries.Count(en => en.Group != null && en.Group.IsWritable) > 1;
        }

        private void HandleCutCmdCanExec(object sender, CanExecuteRoutedEventArgs e)
        {
            // Cut is enabled under the same rule as Copy.
            HandleCopyCmdCanExec(sender, e);
        }

        // Einträge aus K1ClipBoard auf den gewählten Tag, um den Abstand zum Anfang des kopierten Bereichs verschoben
        private void HandlePasteCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The shift is the first selected day minus the start of the copied area; for example,
            // an area copied from the 5th and pasted on the 12th moves every entry by 7 days.
            _calEntryData.AddShiftedEntries(K1ClipBoard.EntryBuffer, _selectedCalRows.First().Date - K1ClipBoard.SourceAreaStartDate.Date);
            DoUpdateCalendar();
        }

        private void HandlePasteCmdCanExec(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !K1ClipBoard.IsEmpty && _selectedCalRows != null && _selectedCalRows.Count > 0;
        }

        // Rückgängig: Datei neu einlesen, ungespeicherte Änderungen verwerfen
        private void HandleReDoCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Clearing the flag marks the unsaved changes as discarded before the file is read
            // again.
            _calEntryData.DataChanged = false;
            DoRefreshCalendar();
        }

        private void HandleReDoCmdCanExec(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _calEntryData != null && _calEntryData.DataChanged;
        }

        private void HandleSelectAllCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            foreach (MonthCalendarUC monthCalUC in _monthCalUCs)
                monthCalUC.SelectAllRows();
        }

        private void HandleSelectAllCmdCanExec(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _monthCalUCs != null;
        }

        // Eintragsdatei im Editor öffnen, danach neu einlesen, wenn sie geändert wurde
        private void HandleOpenCalFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Unsaved changes are written first so the editor shows them. After the editor call,
            // the file is read again only if its content has changed.
            if (_calEntryData.DataChanged)
                _calEntryData.WriteToEntryFile();
            CalUserSetup calUserSetup = CreateCurrentUserSetup();
            _calEntryData.OpenEditor(true);
            if (!_calEntryData.EntryFileContentChanged()) return;
            _calEntryData.LoadEntries();
            CreateCalendarWdw(_calEntryData.Groups, calUserSetup);
        }

        private void HandleOpenCalFileCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        // Andere Kalenderdatei wählen und einlesen
        private void HandleChangeCalFileExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // Stops without any change when no other file path was chosen.
            if (!Global.GetSpecialPrivateEntryFilePath()) return;
            if (_calEntryData.DataChanged)
                _calEntryData.WriteToEntryFile();
            CalUserSetup calUserSetup = CreateCurrentUserSetup();
            // If switching or loading fails, the error is shown, but the calendar is still rebuilt
            // from the groups _calEntryData holds.
            if (!_calEntryData.GetPrivateEntryFile(Global.BasicSetup.SpecialEntryFilePath) || !_calEntryData.LoadEntries())
                MsgBoxes.Error(_calEntryData.ErrorText);
            CreateCalendarWdw(_calEntryData.Groups, calUserSetup);
        }

        private void HandleChangeCalFileCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void HandleOpenGroupWdwExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            GroupSelectorUC gsUc = e != null ? e.Source as GroupSelectorUC : null;
            // The group is taken from the selector the command came from, else the last chosen
            // group, the first selected group, or the first group of all.
            Group group = gsUc != null ? gsUc.Group : _lastSelectedGroup != null ? _lastSelectedGroup : _selGroups.Count > 0 ? _selGroups[0] : _allGroups[0];
            CalUserSetup calUserSetup = CreateCurrentUserSetup();
            new GroupTabsWdw(_calEntryData, group) { Owner = this }.ShowDialog();
            // After the dialog, the calendar is rebuilt with the layout captured before it opened.
            CreateCalendarWdw(_calEntryData.Groups, calUserSetup);
        }

        private void HandleOpenGroupWdwCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = _allGroups != null && _allGroups.Count > 0;
        }

        private void HandleShowStickerCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The sticker window is created on first use and reused afterwards.
            if (_wdwSticker == null)
                _wdwSticker = new StickerWdw(Global.StickerSetup, this, true);
            _wdwSticker.Show();
            _wdwSticker.Activate();
        }

        private void HandleShowStickerCmdCanExec(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsLoaded;
        }

        /// <summary>
        /// Symbol des Notizzettels: blass ohne Notizen
        /// </summary>
        public void SetStickerIcon(string pNotes)
        {
            imgSticker.Opacity = string.IsNullOrEmpty(pNotes) ? 0.4 : 1.0;
        }

        private void HandleShowInternalPropsCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            MsgBoxes.Info("Datenverzeichnis: " + Global.ApplDir + "\nEintragsdatei: " + _calEntryData.EntryFilePath
                          + "\n" + _calTimParams + "\nGruppen: " + _allGroups.Count + " (gewählt: " + _selGroups.Count + ")"
                          + "\nGeändert: " + _calEntryData.DataChanged + "\nStatus: " + ExpirationChecker.ExpireStatus, "Interne Eigenschaften");
        }

        private void HandleCreateKeyFileCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExpirationChecker.CreateKeyFile();
        }

        private void HandleDeleteKeyFileCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            ExpirationChecker.DeleteKeyFile();
        }

        private void HandleCheckAlarmsCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            // The days are refilled afterwards, so they show the state after the alarm check.
            Reminding.CheckAlarms(true, false);
            DoUpdateCalendar();
        }

        private void HandleNewShortTermReminderCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            NewAlarmJobDlg dlg = new NewAlarmJobDlg();
            dlg.ShowDialog();
            // Only a job that was actually created is registered; if that fails,
            // AlarmJobHandling's error text is shown.
            if (dlg.AlarmJob != null && !AlarmJobHandling.CheckInReminder(dlg.AlarmJob))
                MsgBoxes.Error(AlarmJobHandling.ErrorText);
        }

        private void HandleReminderStuffCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Global.AlarmJobs != null;
        }

        private void HandleNewShortTermEntryReminderCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Entry entry = _selEntries[0];
            NewAlarmJobDlg dlg = new NewAlarmJobDlg(entry);
            dlg.ShowDialog();
            // Without a new job, the dialog can still ask for all reminders of this entry to be
            // deleted.
            if (dlg.AlarmJob != null)
            {
                if (!AlarmJobHandling.CheckInReminder(dlg.AlarmJob))
                    MsgBoxes.Error(AlarmJobHandling.ErrorText);
            }
            else if (dlg.DoDeleteReminder)
                Global.AlarmJobs.DeleteEntryReminders(entry.ID);
        }

        private void HandleNewShortTermEntryReminderCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            DateTime now = DateTime.Now;
            Entry entry = _selEntries != null && _selEntries.Count == 1 ? _selEntries[0] : null;
            // Enabled for a single entry that still lies ahead: with a time, not before now;
            // without a time, not before today, so an entry dated today stays eligible all day.
            e.CanExecute = Global.AlarmJobs != null && entry != null && ((entry.HasTime && entry.Date >= now) || (!entry.HasTime && entry.Date >= now.Date));
        }

        private void HandleManageRemindersCmdExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            new ManageAlarmJobsDlg { Owner = this }.ShowDialog();
        }

        private void ManageRemindersCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The manage dialog is offered only when at least one reminder exists.
            e.CanExecute = Global.AlarmJobs != null && Global.AlarmJobs.Count > 0;
        }

        private void HandleCloseExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }

        #endregion
    }
}
