/*
 * Lists search results sorted by date and opens the chosen entry for editing in the calendar
 * window. The Open command, bound to a double-click, hands the current entry to the mother
 * window's HandleEditEntry and updates the list from the result. The Close command gets Escape and
 * Return as extra key gestures. These gestures go into the application-wide Close command, so
 * Window_Closed removes them again. Selection changes are tracked in _selEntries for counting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Media;
using PrivoVan;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaction logic for SearchResultDlg.xaml
    /// </summary>
    public partial class SearchResultDlg 
    {
        static private SolidColorBrush FreeHolidayClr = System.Windows.Media.Brushes.Salmon;
        static private SolidColorBrush NotFreeHolidayClr = System.Windows.Media.Brushes.White;
        private const double MaxWidthProz = 75.0; // 75 percent
        private const double MaxHeightProz = 75.0; // 75 percent

        private CalendarWdw _motherWdw = null;
        private List<Entry> _entriesFound;
        private CalEntryData _calEntryData;

        private System.Windows.Data.CollectionView _cvw;
        private List<Entry> _selEntries;

        public SearchResultDlg(List<Entry> pEntriesFound, CalendarWdw pMotherWdw)
        {
            _motherWdw = pMotherWdw;
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Open,new ExecutedRoutedEventHandler(DisplayCmdEH)));
            CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, new ExecutedRoutedEventHandler(CloseCmdEH)));
            // ApplicationCommands.Close is a static command shared by the whole application. These
            // two gestures stay on it until Window_Closed removes them.
            ApplicationCommands.Close.InputGestures.Add(new KeyGesture(Key.Escape));
            ApplicationCommands.Close.InputGestures.Add(new KeyGesture(Key.Return));
            _selEntries = new List<Entry>();

            InitializeComponent();

            // maximum size of the window
            this.MaxWidth = System.Windows.SystemParameters.PrimaryScreenWidth * MaxWidthProz / 100.0;
            // Example: a primary screen 1920 pixels wide and 1080 high allows at most 1440 by 810.
            this.MaxHeight = System.Windows.SystemParameters.PrimaryScreenHeight * MaxHeightProz / 100.0;

            _calEntryData = CalendarStarter.CalEntryData ;
           
            _entriesFound = pEntriesFound;
            lvwEntriesFound.ItemsSource = _entriesFound;
            if (_entriesFound.Count > 0)
                lvwEntriesFound.SelectedIndex = 0;

            // Sorting the default view orders the list by Date without reordering _entriesFound
            // itself. Refresh in DisplayCmdEH reapplies this sort after edits.
            _cvw = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(_entriesFound);
            _cvw.SortDescriptions.Add(new SortDescription("Date", ListSortDirection.Ascending));

        }

        #region commands

        /// <summary>
        /// Opens the view's current item, not SelectedItem. With no selection, it only warns.
        /// </summary>
        private void DisplayCmdEH(object sender, ExecutedRoutedEventArgs e)
        {
            if (lvwEntriesFound.SelectedIndex < 0)
            {
                ApplUtil.WarningMsgBox("Bitte Eintrag auswählen", "Hinweis");
            }
            else
            {
                Entry entry = _cvw.CurrentItem as Entry;
                if (entry != null && entry.Group != null)
                {
                    // A null result leaves the list unchanged.
                    Entry editedEntry = _motherWdw.HandleEditEntry(entry);
                    if (editedEntry != null)
                    {
                        // The old entry leaves the list. If the mother window returned a different
                        // object, that object is added in its place.
                        _entriesFound.Remove(entry);
                        if(editedEntry != entry)
                        {
                            _entriesFound.Add(editedEntry);
                        }
                        _cvw.Refresh();
                    }
                }
                else
                {
                    Util.WarningMsgBox("Entry not found.");
                }
            }
        }

        private void CloseCmdEH(object sender, ExecutedRoutedEventArgs e)
        {
            this.Close();
        }

        #endregion

        #region listview events

        void lvwEntriesFound_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Entry entry = lvwEntriesFound.SelectedItem as Entry;
            if(entry != null)
            {
                // Null arguments are safe here because DisplayCmdEH does not use them.
                DisplayCmdEH(null,null);
            }
        }

        /// <summary>
        /// Keeps _selEntries in step with the list selection: added items are appended once, and
        /// removed items are dropped.
        /// </summary>
        private void lvwEntriesFound_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            Entry entry;
            foreach (object o in e.AddedItems)
            {
                entry = (Entry)o;
                if (!_selEntries.Contains(entry))
                    _selEntries.Add(entry);
            }
            foreach (object o in e.RemovedItems)
            {
                entry = (Entry)o;
                _selEntries.Remove(entry);
            }
        }

        #endregion

        /// <summary>
        /// Removes the last two Close gestures, matching the Return and Escape gestures added in
        /// the constructor. Otherwise each opened dialog would leave two more gestures on the
        /// shared command.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            int i;
            if ( (i = ApplicationCommands.Close.InputGestures.Count) > 0)
                ApplicationCommands.Close.InputGestures.RemoveAt(i-1);
            if ( (i = ApplicationCommands.Close.InputGestures.Count) > 0)   // auch die Escape-Geste aus dem Konstruktor
                ApplicationCommands.Close.InputGestures.RemoveAt(i-1);
        }

        /// <summary>
        /// Counts selected entries that can be changed. Entries without a group or in a
        /// non-writable group are skipped.
        /// </summary>
        private int RealSelectedEntryCount()
        {
            int cnt = 0;
            foreach (Entry entry in _selEntries)
            {
                if (entry.Group == null  || !entry.Group.IsWritable)
                    continue;
                // An end-of-period entry whose partner is also selected is skipped. Example:
                // selecting both the start and the end of one period counts 1.
                if (entry.IsEndOfPeriod && _selEntries.Contains(entry.PartnerEntry))
                    continue;
                cnt++;
            }
            return cnt;
        }
    }
}
