/*
 * Displays one month as a list box of day rows. It turns keyboard, mouse, selection and drag
 * events into calls on delegate fields set by the owner, and each call carries MonthIdx or the row
 * involved. Selection made by code is marked with _selectingByCode so the owner can tell it from
 * user selection. Page, Home and Ctrl+A keys are passed on to the window. Arrow keys at the
 * month's edges are reported as moves to a neighbouring month. A drag carries an Entry from the
 * selected row, and the row under the cursor is marked as a drop target through IsPossibleDropAim.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Windows;
using Kalender1.Windows.ViewModel;

namespace Kalender1.UserControls
{
    /// <summary>
    /// Eine Monatsspalte des Kalenders: Kopf und je Tag eine Zeile (CalRowVM).
    /// Auswahl, Cursorbewegung über den Monat hinaus, Drag and Drop und Doppelklick werden über die Delegates gemeldet.
    /// </summary>
    public partial class MonthCalendarUC : UserControl
    {
        /// <summary>
        /// This is static and shared by every month control. It is set again on each mouse press
        /// and cleared when a drag starts, so one press starts at most one drag.
        /// </summary>
        public static bool DragNDropAllowed = true;

        public CalRowsSelectedEH CalRowsSelected;
        public CalRowSelectedEH CalRowDoubleClicked;
        public CalRowDroppedEH CalRowDropped;
        public CursorHorvertMoveEH CursorHorVertMove;
        public DragNDropStartEH DragNDropStart;

        /// <summary>
        /// True only while a method here changes the selection. SelectionChanged runs inside that
        /// change and reports the negated flag as "made by the user".
        /// </summary>
        private bool _selectingByCode;
        /// <summary>
        /// Set in PreviewKeyDown for Up and Down, then read and reset by the next SelectionChanged.
        /// </summary>
        private bool _arrowKeyPressed;
        private Point _mouseDownPos;
        /// <summary>
        /// The row currently marked as drop target, or null.
        /// </summary>
        private CalRowVM _dropAimRow;

        public int MonthIdx { get; private set; }
        public MonthCalDataVM MonthCalData { get; private set; }

        public MonthCalendarUC(MonthCalDataVM pMonthCalData, int pMonthIdx)
        {
            InitializeComponent();
            MonthCalData = pMonthCalData;
            MonthIdx = pMonthIdx;
            DataContext = pMonthCalData;
        }

        public void ClearSelection()
        {
            _selectingByCode = true;
            lbxDays.UnselectAll();
            _selectingByCode = false;
        }

        public void SelectRow(CalRowVM pRow)
        {
            _selectingByCode = true;
            // Focus is moved after the flag is cleared, so the flag covers only the selection
            // change.
            lbxDays.SelectedItem = pRow;
            _selectingByCode = false;
            var lbi = lbxDays.ItemContainerGenerator.ContainerFromItem(pRow) as ListBoxItem;
            // When the row has no generated container, the selection changes but focus stays where
            // it is.
            if (lbi != null) lbi.Focus();
        }

        public void SelectAllRows()
        {
            _selectingByCode = true;
            lbxDays.SelectAll();
            _selectingByCode = false;
        }

        private void lbxDays_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reports the month, the added and removed rows, whether Up/Down caused it, the Ctrl
            // and Shift state, and whether the user made the change.
            if (CalRowsSelected != null)
                CalRowsSelected(MonthIdx, e.AddedItems.Cast<CalRowVM>().ToList(), e.RemovedItems.Cast<CalRowVM>().ToList(), _arrowKeyPressed,
                                (Keyboard.Modifiers & ModifierKeys.Control) > 0, (Keyboard.Modifiers & ModifierKeys.Shift) > 0, !_selectingByCode);
            // Reset so that a later mouse selection is not reported as arrow-driven.
            _arrowKeyPressed = false;
        }

        // Pfeiltasten über den Monatsrand hinaus: zum Nachbarmonat
        private void lbxDays_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.PageUp || e.Key == Key.PageDown || e.Key == Key.Home || (e.Key == Key.A && Keyboard.Modifiers == ModifierKeys.Control))
            {   // Blättern, Startzeitraum und Alles auswählen sind Kommandos des Fensters: an ListBox und ScrollViewer vorbei am Fenster auslösen
                e.Handled = true;
                // The original event is marked handled so the list box does not act on it. A new
                // KeyDown with the same key is raised on the window so the window's key handlers
                // get it.
                Window.GetWindow(this).RaiseEvent(new KeyEventArgs(e.KeyboardDevice, e.InputSource, e.Timestamp, e.Key) { RoutedEvent = Keyboard.KeyDownEvent });
                return;
            }
            var row = lbxDays.SelectedItem as CalRowVM;
            // This is set before the early return below, so Up and Down are flagged even when no
            // move to another month follows.
            _arrowKeyPressed = e.Key == Key.Up || e.Key == Key.Down;
            if (row == null || CursorHorVertMove == null) return;
            Direction dir = Direction.None;
            if (e.Key == Key.Left) dir = Direction.Left;
            else if (e.Key == Key.Right) dir = Direction.Right;
            else if (e.Key == Key.Up && lbxDays.SelectedIndex == 0) dir = Direction.Up;
            else if (e.Key == Key.Down && lbxDays.SelectedIndex == lbxDays.Items.Count - 1) dir = Direction.Down;
            if (dir == Direction.None) return;
            // Marked handled so the list box does not also move the selection.
            e.Handled = true;
            CursorHorVertMove(MonthIdx, row, dir);
        }

        // Die Texte der Zeile (DayTbls) werden kopiert, nicht selbst eingehängt: so kann dieselbe Zeile auch in der Druckansicht stehen
        private void tblEntries_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TextBlock tbl = (TextBlock)sender;
            CalRowVM row = e.NewValue as CalRowVM;
            if (row == null) return;
            // Copies the text and formatting of each Run into this TextBlock; the Runs in DayTbls
            // are not moved here.
            NotifyCollectionChangedEventHandler fill = (s, a) =>
            {
                tbl.Inlines.Clear();
                foreach (TextBlock dayTbl in row.DayTbls)
                    foreach (Run run in dayTbl.Inlines)
                        tbl.Inlines.Add(new Run(run.Text) { Foreground = run.Foreground, Background = run.Background, FontWeight = run.FontWeight, FontStyle = run.FontStyle });
            };
            // Refills on every change of DayTbls, and fills once right away for the current
            // content.
            row.DayTbls.CollectionChanged += fill;
            fill(null, null);
        }

        private void lbiDay_MouseEnter(object sender, MouseEventArgs e)
        {
            var lbi = (ListBoxItem)sender;
            var row = lbi.DataContext as CalRowVM;
            if (row == null) return;
            row.SetTooltipText();
            // The text is built on hover. An empty text gives no tooltip, and Consolas is
            // monospaced so aligned columns in the text stay aligned.
            lbi.ToolTip = string.IsNullOrEmpty(row.ToolTipText) ? null : new ToolTip { Content = row.ToolTipText, FontFamily = new FontFamily("Consolas") };
        }

        private void lbxDays_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The clicked element is resolved to its row through RowOf; clicks outside a row
            // report nothing.
            var row = RowOf(e.OriginalSource);
            if (row != null && CalRowDoubleClicked != null) CalRowDoubleClicked(row);
        }

        #region Drag and Drop

        private void lbxDays_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragNDropAllowed = true;
            // The position is taken relative to this control and compared in MouseMove.
            _mouseDownPos = e.GetPosition(this);
        }

        private void lbxDays_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed || !DragNDropAllowed) return;
            Vector move = e.GetPosition(this) - _mouseDownPos;
            // No drag starts until the mouse moves at least the system's minimum drag distance on
            // one axis.
            if (System.Math.Abs(move.X) < SystemParameters.MinimumHorizontalDragDistance && System.Math.Abs(move.Y) < SystemParameters.MinimumVerticalDragDistance) return;
            var row = lbxDays.SelectedItem as CalRowVM;
            // Only the first entry of the row whose group is writable is dragged; a row without
            // one starts no drag.
            Entry entry = row == null ? null : row.Entries.FirstOrDefault(en => en.Group != null && en.Group.IsWritable);
            if (entry == null) return;
            DragNDropAllowed = false;     // nur ein Drag je Mausklick
            // Ctrl held when the drag starts makes it a copy; otherwise it is a move.
            DragDropEffects eff = (Keyboard.Modifiers & ModifierKeys.Control) > 0 ? DragDropEffects.Copy : DragDropEffects.Move;
            if (DragNDropStart != null) DragNDropStart(row, eff);
            // DoDragDrop returns only when the drop or cancel is done, and then the drop mark is
            // cleared.
            DragDrop.DoDragDrop(lbxDays, new DataObject(typeof(Entry), entry), eff);
            SetDropAim(null);
        }

        private void lbxDays_DragOver(object sender, DragEventArgs e)
        {
            var row = RowOf(e.OriginalSource);
            // None when not over a row or when no Entry is carried. Otherwise Copy with Ctrl and
            // Move without, each masked by AllowedEffects, so for example Ctrl during a move-only
            // drag gives None.
            e.Effects = row == null || !e.Data.GetDataPresent(typeof(Entry)) ? DragDropEffects.None
                      : (e.KeyStates & DragDropKeyStates.ControlKey) > 0 ? DragDropEffects.Copy & e.AllowedEffects : DragDropEffects.Move & e.AllowedEffects;
            // Only rows that would accept the drop are marked.
            SetDropAim(e.Effects == DragDropEffects.None ? null : row);
            e.Handled = true;
        }

        private void lbxDays_DragLeave(object sender, DragEventArgs e)
        {
            SetDropAim(null);
        }

        private void lbxDays_Drop(object sender, DragEventArgs e)
        {
            var row = RowOf(e.OriginalSource);
            var entry = e.Data.GetData(typeof(Entry)) as Entry;
            SetDropAim(null);
            // The owner gets the target row, the dragged entry and the effect, and decides what to
            // do with it.
            if (row != null && entry != null && CalRowDropped != null)
                CalRowDropped(row, entry, e.Effects);
            e.Handled = true;
        }

        private void SetDropAim(CalRowVM pRow)
        {
            // Unchanged targets are skipped. The old row is unmarked before the new one is marked,
            // so at most one row is marked.
            if (_dropAimRow == pRow) return;
            if (_dropAimRow != null) _dropAimRow.IsPossibleDropAim = false;
            _dropAimRow = pRow;
            if (_dropAimRow != null) _dropAimRow.IsPossibleDropAim = true;
        }

        #endregion

        private static CalRowVM RowOf(object pSource)
        {
            var fe = pSource as FrameworkElement;
            var fce = pSource as FrameworkContentElement;
            // The source may be a FrameworkElement or a content element such as a Run; both carry
            // the row as DataContext. Any other source gives null.
            return (fe != null ? fe.DataContext : fce != null ? fce.DataContext : null) as CalRowVM;
        }
    }
}
