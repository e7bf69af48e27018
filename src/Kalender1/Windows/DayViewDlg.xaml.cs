/*
 * Shows a single calendar day in a dialog, lists that day's entries and lets the user create,
 * edit, delete, copy, cut, drag and highlight them and set short-term reminders. The constructor
 * wires standard and custom routed commands to handlers, fills the list from the row view model,
 * and every change goes both to that row's Entries and to the shared CalEntryData. _selEntries
 * mirrors the list selection through SelectionChanged, and most handlers act on it rather than on
 * the list itself. DataChanged and InputConfirmed tell the caller after closing whether anything
 * was modified and whether the dialog ended by confirming.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Data;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Media3D;
using IO = System.IO;
using System.Windows.Interop;

using Kalender1.Entities;
using Kalender1.Windows.ViewModel;
using Kalender1.Utilities;
using Kalender1.Data;
using Kalender1.Constants;
using Kalender1.Dialogs;
using Kalender1.Handler;
using PrivoVan;


namespace Kalender1.Windows
{
   /// <summary>
   /// Interaktionslogik für DayViewDlg.xaml
   /// </summary>
   public partial class DayViewDlg: Window, INotifyPropertyChanged
   {
      #region data...

      /// <summary>
      /// Backing fields for the custom commands; they are static, but the constructor assigns new
      /// instances to them each time a dialog is built.
      /// </summary>
      private static RoutedUICommand _useTextmarker;
      private static RoutedUICommand _setTextmarkerColor1;
      private static RoutedUICommand _setTextmarkerColor2;
      private static RoutedUICommand _setTextmarkerColor3;
      private static RoutedUICommand _setTextmarkerColor4;
      private static RoutedUICommand _setTextmarkerColor5;
      private static RoutedUICommand _deleteTextmarks;
      private static RoutedUICommand _newShortTermEntryReminder;
      private static RoutedUICommand _unDoChanges;

      /// <summary>
      /// Static accessors so XAML can refer to the commands with x:Static; they return whatever the
      /// most recent constructor created.
      /// </summary>
      public static RoutedUICommand UseTextmarker { get { return _useTextmarker; } }
      public static RoutedUICommand SetTextmarkerColor1 { get { return _setTextmarkerColor1; } }
      public static RoutedUICommand SetTextmarkerColor2 { get { return _setTextmarkerColor2; } }
      public static RoutedUICommand SetTextmarkerColor3 { get { return _setTextmarkerColor3; } }
      public static RoutedUICommand SetTextmarkerColor4 { get { return _setTextmarkerColor4; } }
      public static RoutedUICommand SetTextmarkerColor5 { get { return _setTextmarkerColor5; } }
      public static RoutedUICommand DeleteTextmarks { get { return _deleteTextmarks; } }
      public static RoutedUICommand NewShortTermEntryReminder { get { return _newShortTermEntryReminder; } }
      public static RoutedUICommand UnDoChanges { get { return _unDoChanges; } }

      /// <summary>
      /// Shared store of all entries; deletions, replacements and additions are applied here as
      /// well as to the day row.
      /// </summary>
      private CalEntryData _calEntryData;
      /// <summary>
      /// Default view over _calRowVM.Entries; OpenCmdEH and NewCmdEH read its CurrentItem, and it
      /// is refreshed after each change to the entries.
      /// </summary>
      private CollectionView _cvw;
      private CalRowVM _calRowVM;
      /// <summary>
      /// Groups preselected by the caller; NewCmdEH takes the first writable one when no usable
      /// entry is selected, and may be null.
      /// </summary>
      private List<Group> _selGroups;
      /// <summary>
      /// Selected entries, kept in step with the list by lvwEntriesOfDay_SelectionChanged without
      /// duplicates; delete, copy, cut, textmarker and reminder handlers all work on it.
      /// </summary>
      private List<Entry> _selEntries;
      /// <summary>
      /// Holiday text is drawn in this colour when the day is free, otherwise in NotFreeHolidayClr.
      /// </summary>
      private static SolidColorBrush FreeHolidayClr = Brushes.Salmon;
      private static SolidColorBrush NotFreeHolidayClr = Brushes.White;
      /// <summary>
      /// Set when a drag starts so further mouse moves with the button held do not start another;
      /// cleared on mouse up or leave.
      /// </summary>
      private bool _dragNDropStarted;

      /// <summary>
      /// Set to true by any handler that changes entries or marks, so the caller knows whether to
      /// save or redraw.
      /// </summary>
      public bool DataChanged { get; private set; }
      /// <summary>
      /// True unless the dialog was closed by the undo command or by ConfirmCmdEH while Escape is
      /// held; window position is stored only when true.
      /// </summary>
      public bool InputConfirmed { get; private set; }
      #endregion data...

      #region Constructor...

      /// <summary>
      /// Binds the commands, builds the UI, then fills header, holiday line and entry list from
      /// pCalRow; pCalEntryData receives all data changes, and pSelGroups may be null.
      /// </summary>
      public DayViewDlg(CalRowVM pCalRow, CalEntryData pCalEntryData, List<Group> pSelGroups)
      {
         // Bindings in the XAML to CurTextmarkerColor and the TextmarkerColorNVisib properties
         // resolve against this window.
         this.DataContext = this;


         // Create your application's collection of InputBindings.
         CommandBindings.Add(new CommandBinding(ApplicationCommands.Delete,
                                                DeleteCmdEH,
                                                DeleteCmdCanExecute));

         // The gesture goes into the application-wide collection of ApplicationCommands.Delete;
         // Window_Closed removes the last gesture again, so each Add here must stay matched by a
         // RemoveAt there.
         ApplicationCommands.Delete.InputGestures.Add(new KeyGesture(Key.Delete));

         CommandBindings.Add(new CommandBinding(ApplicationCommands.Open, OpenCmdEH));
         CommandBindings.Add(new CommandBinding(ApplicationCommands.New, NewCmdEH));

         ApplicationCommands.New.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));

         // Close is bound to the confirm handler, and Return is added as its gesture, so pressing
         // Return closes the dialog as confirmed.
         CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, ConfirmCmdEH));

         ApplicationCommands.Close.InputGestures.Add(new KeyGesture(Key.Return));

         CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy,
                                                CopyCmdEH,
                                                CopyCmdCanExecute));

         ApplicationCommands.Copy.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));

         CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut,
                                                CutCmdEH,
                                                CutCmdCanExecute));

         ApplicationCommands.Cut.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Control));


         // The custom commands are created here with CalendarWdw as owner type and stored in the
         // static fields, replacing any instances from an earlier dialog.
         _useTextmarker = new RoutedUICommand(TG.get("Cmd_HighlightText"),
                                             "TextMarker", typeof(CalendarWdw));
         
         _setTextmarkerColor1 = new RoutedUICommand(TG.get("Gen_Yellow"),
                                                    "TextMarker1", typeof(CalendarWdw));
         _setTextmarkerColor2 = new RoutedUICommand(TG.get("Gen_Green"),
                                             "TextMarker2", typeof(CalendarWdw));
         _setTextmarkerColor3 = new RoutedUICommand(TG.get("Gen_Red"),
                                             "TextMarker3", typeof(CalendarWdw));
         _setTextmarkerColor4 = new RoutedUICommand(TG.get("Gen_Blue"),
                                             "TextMarker4", typeof(CalendarWdw));
         _setTextmarkerColor5 = new RoutedUICommand(TG.get("Gen_Gray"),
                                             "TextMarker5", typeof(CalendarWdw));

         _deleteTextmarks = new RoutedUICommand(TG.get("Cmd_UnHighlightText"),
                                             "DeleteTextMarker", typeof(CalendarWdw));

         _newShortTermEntryReminder = new RoutedUICommand("Neue Kurzzeit-Erinnerung",
                                                         "NewShortTimeEntryReminder", typeof(CalendarWdw));

         _unDoChanges = new RoutedUICommand("Änderungen rückgängig machen", "UnDoChanges", typeof(CalendarWdw));
         // Both Ctrl+Z and Escape close the dialog as not confirmed through
         // HandleUnDoChangesExecuted.
         UnDoChanges.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control));
         UnDoChanges.InputGestures.Add(new KeyGesture(Key.Escape));

         // Create your application's collection of InputBindings.
         this.CommandBindings.Add(new CommandBinding(UseTextmarker,
                                                     TextmarkerCmdH,
                                                     TextmarkerCmdCan));

         this.CommandBindings.Add(new CommandBinding(SetTextmarkerColor1,
                                                     HandleSetTextmarkerColor1Executed));

         this.CommandBindings.Add(new CommandBinding(SetTextmarkerColor2,
                                                     HandleSetTextmarkerColor2Executed));

         this.CommandBindings.Add(new CommandBinding(SetTextmarkerColor3,
                                                     HandleSetTextmarkerColor3Executed));
         this.CommandBindings.Add(new CommandBinding(SetTextmarkerColor4,
                                                     HandleSetTextmarkerColor4Executed));
         this.CommandBindings.Add(new CommandBinding(SetTextmarkerColor5,
                                                     HandleSetTextmarkerColor5Executed));

         this.CommandBindings.Add(new CommandBinding(DeleteTextmarks,
                                   HandleDeleteTextmarksExecuted,
                                   HandleDeleteTextmarksCanExecute));

         this.CommandBindings.Add(new CommandBinding(NewShortTermEntryReminder,
                           HandleNewShortTermEntryReminderExecuted,
                           HandleNewShortTermEntryReminderCanExecute));

         this.CommandBindings.Add(new CommandBinding(UnDoChanges,
                           HandleUnDoChangesExecuted,
                           HandleUnDoChangesCanExecute));

         // Created before InitializeComponent and before the first selection, because the
         // selection handler and TextmarkerCmdCan use it without a null check.
         _selEntries = new List<Entry>();
         InitializeComponent();


         // Restores size and position saved under the key "DayViewDlg"; Window_Closed stores them
         // under the same key.
         Global.WindowDataTable.SetWindowPosAndSize("DayViewDlg", this);

         _calEntryData = pCalEntryData;
         _calRowVM = pCalRow;
         _selGroups = pSelGroups;
         _dragNDropStarted = false;

         // The header starts with the today text only when the row's date is the current date,
         // followed by full day name and the short date.
         string today = _calRowVM.Date.Date == DateTime.Now.Date ? TG.get("Gen_Today") + ", "  : "";
         tblHeader.Text = today + _calRowVM.DayTxtFull + ", " + _calRowVM.Date.ToString("d");
         tblHoliday.Text = _calRowVM.HolidayText;
         if (_calRowVM.IsFree) tblHoliday.Foreground = FreeHolidayClr;
         else tblHoliday.Foreground = NotFreeHolidayClr;

         lvwEntriesOfDay.ItemsSource = _calRowVM.Entries;
         // Selecting the first entry raises SelectionChanged, which puts that entry into
         // _selEntries and updates buttons and context menu.
         if (_calRowVM.Entries.Count > 0) lvwEntriesOfDay.SelectedIndex = 0;

         // Taken after ItemsSource is set, from the same collection, so it is the view the list
         // displays.
         _cvw = (CollectionView)CollectionViewSource.GetDefaultView(_calRowVM.Entries);
         EnableDisableButtons();

         // Start unchanged and confirmed; handlers change these only on actual modification or on
         // undo.
         DataChanged = false;
         InputConfirmed = true;
      }

      #endregion Constructor...

      #region Properties...

      #region ViewProps...

      /// <summary>
      /// Brush of the currently chosen textmarker colour, looked up in Consts.TextmarkerColors by
      /// the index stored in Global.ColorSetup; SetTextmarkerColor raises its change notification.
      /// </summary>
      public SolidColorBrush CurTextmarkerColor
      {
         get { return Consts.TextmarkerColors[(int)Global.ColorSetup.CurTextmarkerColorIdx]; }
      }

      #endregion ViewProps...

      #region Diverse helper properties...

      /// <summary>
      /// Each of these five properties collapses the control for the colour that is already current
      /// and shows the others; with Green current, TextmarkerColor2Visib is Collapsed and the other
      /// four are Visible.
      /// </summary>
      public Visibility TextmarkerColor1Visib
      {
         get
         {
            if (Global.ColorSetup.CurTextmarkerColorIdx == Consts.TM.Yellow) return Visibility.Collapsed;
            return Visibility.Visible;
         }
      }

      public Visibility TextmarkerColor2Visib
      {
         get
         {
            if (Global.ColorSetup.CurTextmarkerColorIdx == Consts.TM.Green) return Visibility.Collapsed;
            return Visibility.Visible;
         }
      }

      public Visibility TextmarkerColor3Visib
      {
         get
         {
            if (Global.ColorSetup.CurTextmarkerColorIdx == Consts.TM.Orange) return Visibility.Collapsed;
            return Visibility.Visible;
         }
      }

      public Visibility TextmarkerColor4Visib
      {
         get
         {
            if (Global.ColorSetup.CurTextmarkerColorIdx == Consts.TM.Blue) return Visibility.Collapsed;
            return Visibility.Visible;
         }
      }

      public Visibility TextmarkerColor5Visib
      {
         get
         {
            if (Global.ColorSetup.CurTextmarkerColorIdx == Consts.TM.Gray) return Visibility.Collapsed;
            return Visibility.Visible;
         }
      }
      #endregion Diverse helper properties...

      #endregion Properties...

      #region commands...

      #region deleteCommand...

      /// <summary>
      /// Asks for confirmation, then removes each selected entry from the day row and from
      /// CalEntryData; the message names the entry for one selection and gives the count for
      /// several. OpenCmdEH also calls it with null arguments, which this method never reads.
      /// </summary>
      private void DeleteCmdEH(object sender, ExecutedRoutedEventArgs evArgs)
      {
         int selEntriesCount = _selEntries.Count;

         if (selEntriesCount == 0)
         {
            ApplUtil.WarningMsgBox("Bitte Eintrag auswählen", "Hinweis...");
            return;
         }

         string s;
         if (selEntriesCount == 1)
         {
            s = "\"" + _selEntries[0].Name + "\"";
         }
         else
         {
            s = selEntriesCount + " Einträge";
         }

         if (ApplUtil.QuestionBox(s + " wirklich löschen ?", "Besser nachgefragt ...") == MessageBoxResult.No)
            return;

         foreach (Entry entry in _selEntries)
         {
            _calRowVM.RemoveEntry(entry);

            // A period's other end is removed from the row too when it is shown on this same day,
            // so a one-day period loses both lines at once.
            if (entry.PartnerEntry != null && _calRowVM.Entries.Contains(entry.PartnerEntry))
               _calRowVM.RemoveEntry(entry.PartnerEntry);

            _calEntryData.RemoveEntry(entry);
         }

         // Refreshes the view so the list and CurrentItem reflect the removals before the buttons
         // are recomputed.
         _cvw.Refresh();
         EnableDisableButtons();
         DataChanged = true;
      }

      /// <summary>
      /// Uses RealSelectedEntryCount, so a selection made only of entries from non-writable groups
      /// disables Delete.
      /// </summary>
      private void DeleteCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = RealSelectedEntryCount() > 0;
      }

      #endregion deleteCommand...

      #region new/modify command  ...
      /// <summary>
      /// Opens the edit dialog for the current entry, then swaps the old object for the edited one
      /// in CalEntryData, _selEntries, reminders and the day row; if the dialog reports a deletion
      /// instead, the selected entries are deleted.
      /// </summary>
      private void OpenCmdEH(object sender, ExecutedRoutedEventArgs e)
      {
         if (lvwEntriesOfDay.SelectedIndex < 0)
         {
            ApplUtil.WarningMsgBox("Bitte Eintrag auswählen", "Hinweis");
            return;
         }
         // The view's CurrentItem is used as the entry to edit, not lvwEntriesOfDay.SelectedItem.
         Entry entryEl = _cvw.CurrentItem as Entry;


         // Entries of non-writable groups are opened with the last argument true.
         NewOrEditEntryDlg neeDlg = new NewOrEditEntryDlg(entryEl, _calEntryData, DaySelectionKind.Single, !entryEl.Group.IsWritable);
         neeDlg.ShowDialog();
         // Runs after the dialog closes, whatever its result, releasing the lock on disk groups.
         if(entryEl.Group.IsDiskGroup) entryEl.Group.PublGrFiInfo.RemoveLock(false);

         Entry editedEntry = neeDlg.Entry;
         if (editedEntry != null)
         {
            _calEntryData.ReplaceEntry(entryEl, editedEntry);

            // Keeps the selection list pointing at the new object so later commands do not work on
            // the replaced one.
            int ix = _selEntries.IndexOf(entryEl);
            if (ix >= 0) _selEntries[ix] = editedEntry;

            // Only the name is copied to the partner of a begin or end entry; other fields of the
            // partner stay as they were.
            if (editedEntry.IsBeginOfPeriod || editedEntry.IsEndOfPeriod)
            {
               Entry partnerEntry = entryEl.PartnerEntry;
               if (partnerEntry != null)
               {
                  partnerEntry.Name = editedEntry.Name;
               }
            }
            // Reminders registered under the old entry's ID are moved to the edited entry's ID.
            Global.AlarmJobs.ModifyEntryReminders(entryEl.ID, editedEntry.ID);

            _calRowVM.RemoveEntry(entryEl);
            // A MinValue ToDate marks a single-day entry; entries of kinds other than Termin match
            // on day and month alone, so one dated 3 May 2020 is put back into the row for 3 May
            // 2024, while a Termin entry needs the same year.
            if (editedEntry.ToDate == DateTime.MinValue)
            {
               if (editedEntry.Date.Day == _calRowVM.Date.Day && editedEntry.Date.Month == _calRowVM.Date.Month
                   && (editedEntry.Group.Kind != Group.Kinds.Termin || editedEntry.Date.Year == _calRowVM.Date.Year))
                  _calRowVM.AddEntry(editedEntry);
            }
            else
            {
               // An entry with a ToDate is split into a begin and an end entry that are linked as
               // partners, and each one is added only if its own date is this day.
               Entry fromEntry = editedEntry.FromEntry();
               Entry toEntry = editedEntry.ToEntry();
               fromEntry.LinkToPartner(toEntry);
               if (fromEntry.Date.Date == _calRowVM.Date)
                  _calRowVM.AddEntry(fromEntry);
               if (toEntry.Date.Date == _calRowVM.Date)
                  _calRowVM.AddEntry(toEntry);
            }
            // Selecting the edited entry updates _selEntries through SelectionChanged before the
            // view is refreshed.
            lvwEntriesOfDay.SelectedItem = editedEntry;
            _cvw.Refresh();
            EnableDisableButtons();
            DataChanged = true;
         }
         else
         {
            // neeDlg.EntryDeleted  kam doch bei löschen day mit parallelen Einträgen:

            if (neeDlg.EntryDeleted)
            {
               // Deletes whatever is in _selEntries, including the confirmation question, then
               // selects the first remaining entry if there is one.
               DeleteCmdEH(null, null);
               if (lvwEntriesOfDay.Items.Count > 0) lvwEntriesOfDay.SelectedIndex = 0;
            }
         }

      }  // new/modify command ...

      #endregion modifyCommand ...

      #region newCommand  ...
      /// <summary>
      /// Picks a target group in this order: the current entry's group if writable, else the first
      /// writable group from _selGroups, else the first writable group in CalEntryData; without any
      /// writable group nothing happens.
      /// </summary>
      private void NewCmdEH(object sender, ExecutedRoutedEventArgs e)
      {
         Group selGroup = null;
         Entry selEntry = _cvw.CurrentItem as Entry;
         if (selEntry != null && selEntry.Group.IsWritable)
         {
            selGroup = selEntry.Group;
         }
         else
         {
            List<Group> groups = null;
            if (_selGroups != null)
            {
               groups = _selGroups.Where(g => g.IsWritable).ToList();
            }
            if ((groups == null || groups.Count == 0) && _calEntryData.Groups != null)
            {
               groups = _calEntryData.Groups.Where(g => g.IsWritable).ToList();
            }
            if (groups != null && groups.Count > 0)
            {
               selGroup = groups.First();
            }
            if (selGroup == null) return;
         }

         // A MinValue ToDate makes the template a single-day entry on this row's date with empty
         // texts; the dialog may still return several entries or periods.
         selEntry = new Entry(selGroup, _calRowVM.Date, DateTime.MinValue, String.Empty, String.Empty);
         NewOrEditEntryDlg neeDlg = new NewOrEditEntryDlg(selEntry, _calEntryData);
         neeDlg.ShowDialog();

         // Each returned entry is stored in CalEntryData, and only the parts dated on this day are
         // added to the row.
         List<Entry> entries = neeDlg.Entries;
         if (entries != null && entries.Count > 0)
         {
            foreach (Entry entry in entries)
            {
               _calEntryData.AddEntry(entry);
               if (entry.ToDate == DateTime.MinValue)
               {
                  if (entry.Date.Date == _calRowVM.Date)
                     _calRowVM.AddEntry(entry);
               }
               else
               {
                  Entry fromEntry = entry.FromEntry();
                  if (fromEntry.Date.Date == _calRowVM.Date) _calRowVM.AddEntry(fromEntry);
                  Entry toEntry = entry.ToEntry();
                  if (toEntry.Date.Date == _calRowVM.Date) _calRowVM.AddEntry(toEntry);
                  // Begin and end are linked whether or not either was added to this row.
                  fromEntry.LinkToPartner(toEntry);
               }
            }

            _cvw.Refresh();
            DataChanged = true;
            EnableDisableButtons();
         }
      }

      #endregion newCommand ...

      #region copyCommand  ...
      /// <summary>
      /// Puts all selected entries, writable or not, on the K1ClipBoard together with this row's
      /// date.
      /// </summary>
      private void CopyCmdEH(object sender, ExecutedRoutedEventArgs e)
      {
         if (_selEntries == null || _selEntries.Count == 0) return;


         K1ClipBoard.Copy(_selEntries, _calRowVM.Date );
      }


      /// <summary>
      /// Enabled only when at least one selected entry belongs to a writable group.
      /// </summary>
      private void CopyCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = RealSelectedEntryCount() > 0;
      }

      #endregion copyCommand ...

      #region cutCommand ...
      /// <summary>
      /// Copies every selected entry to the clipboard first, then removes only those of writable
      /// groups from the row and from their group.
      /// </summary>
      private void CutCmdEH(object sender, ExecutedRoutedEventArgs e)
      {
         if (_selEntries == null || _selEntries.Count == 0) return;

         if (_selEntries != null && _selEntries.Count > 0) K1ClipBoard.Copy(_selEntries, _calRowVM.Date );

         foreach (Entry entry in _selEntries)
         {
            if (entry.Group != null && !entry.Group.IsWritable)
            {
               continue;
            }

            _calRowVM.RemoveEntry(entry);
            entry.Group.RemoveEntry(entry);
         }

         _cvw.Refresh();
         EnableDisableButtons();
         DataChanged = true;
      }


      private void CutCmdCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute =  RealSelectedEntryCount() > 0;
      }

      #endregion cutCommand ...
      #region textmarkerCommand  ...


      /// <summary>
      /// Toggles the current colour on the selection: a writable entry that already has that colour
      /// gets ExplDeleted, any other gets the colour; with Yellow current, a Yellow entry becomes
      /// ExplDeleted and a Blue one Yellow. Entries of non-writable groups are recorded in their
      /// group's PublGrFiInfo, and the value is read back from there.
      /// </summary>
      private void TextmarkerCmdH(object sender, ExecutedRoutedEventArgs e)
      {
         if (_selEntries == null || _selEntries.Count == 0) return;

         int markedCount = 0;
         int markedPublicCount = 0;

         foreach (Entry entry in _selEntries)
         {
            if (entry.Group.IsWritable)
            {
               if (entry.TextmarkerValue != Global.ColorSetup.CurTextmarkerColorIdx)
               {
                  entry.TextmarkerValue = Global.ColorSetup.CurTextmarkerColorIdx;
               }
               else
               {
                  entry.TextmarkerValue = Consts.TM.ExplDeleted;
               }
               markedCount++;
            }
            else
            {
               entry.Group.PublGrFiInfo.AddMarkedEntry(entry, Global.ColorSetup.CurTextmarkerColorIdx);
               entry.TextmarkerValue = entry.Group.PublGrFiInfo.GetTextmarkerValue(entry);
               markedPublicCount++;
            }
         }

         // Also flags CalendarStarter.CalEntryData as changed, so the marks are saved even though
         // no entry was added or removed.
         if (markedCount + markedPublicCount > 0)
         {
            DataChanged = true;
            CalendarStarter.CalEntryData.DataChanged = true;
         }

         // Marks on non-writable groups are stored in the public group file information, which is
         // written to XML only when at least one such entry was marked.
         if (markedPublicCount > 0) Global.PublicGroupFileInfos.SaveToXMLFile();
      }

      /// <summary>
      /// Enabled for any selection, including entries of non-writable groups, since those are
      /// marked through PublGrFiInfo.
      /// </summary>
      private void TextmarkerCmdCan(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = _selEntries.Count > 0;
      }

      /// <summary>
      /// Clears marks on all selected entries and gives the period partner the same value, so both
      /// ends of a period look alike; writable disk groups are written to file for each entry
      /// handled.
      /// </summary>
      private void HandleDeleteTextmarksExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         int markedCount = 0;
         int markedPublicCount = 0;

         Consts.TM currentTm;
         foreach (Entry entry in _selEntries)
         {
            if (entry.Group.IsWritable)
            {
               // wenn der Gruppenmodus 'direkt' (und nicht 'Textmarker') ist, dann den Eintrag aus der Gruppe löschen
               // und als 'direkt-Modus' Zustand merken, ansonsten den Zustand 'gelöscht'
               currentTm = entry.Group.TextmarkerValue == Consts.TM.NotSet ? Consts.TM.Directly : Consts.TM.ExplDeleted;
               entry.TextmarkerValue = currentTm;
               if (entry.PartnerEntry != null) entry.PartnerEntry.TextmarkerValue = currentTm;
               markedCount++;
               if (entry.Group.IsDiskGroup) entry.Group.WriteToFile();
            }
            else
            {
               // For non-writable groups the removal is recorded as an explicit ExplDeleted mark
               // in PublGrFiInfo, for the entry and its partner alike.
               entry.Group.PublGrFiInfo.AddMarkedEntry(entry, Consts.TM.ExplDeleted);
               entry.TextmarkerValue = Consts.TM.ExplDeleted;
               if (entry.PartnerEntry != null)
               {
                  entry.Group.PublGrFiInfo.AddMarkedEntry(entry.PartnerEntry, Consts.TM.ExplDeleted);
                  entry.PartnerEntry.TextmarkerValue = Consts.TM.ExplDeleted;
               }

               markedPublicCount++;
            }
         }

         if (markedCount + markedPublicCount > 0) DataChanged = true;
         if (markedPublicCount > 0) Global.PublicGroupFileInfos.SaveToXMLFile();
      }

      /// <summary>
      /// Enabled when at least one selected entry carries a mark: for writable groups its
      /// TextmarkerResult is set, for others either the group-level value or the entry's stored
      /// value in PublGrFiInfo is set; entries without a group are skipped.
      /// </summary>
      private void HandleDeleteTextmarksCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         int markedCount = 0;
         int markedPublicCount = 0;

         Consts.TM currentTm;  
         foreach (Entry entry in _selEntries)
         {
            if (entry.Group == null) continue;

            if (entry.Group.IsWritable)
            {
               if (entry.TextmarkerResult != Consts.TM.NotSet)
               {
                  markedCount++;
               }
            }
            else
            {
               if (entry.Group.PublGrFiInfo.TextmarkerValue != Consts.TM.NotSet ||
                  (currentTm = entry.Group.PublGrFiInfo.GetTextmarkerValue(entry)) != Consts.TM.NotSet)
               {
                  markedPublicCount++;
               }
            }
         }

         e.CanExecute = markedCount + markedPublicCount > 0;
      }

      /// <summary>
      /// The five colour handlers map the menu commands to Yellow, Green, Orange, Blue and Gray and
      /// all go through SetTextmarkerColor.
      /// </summary>
      private void HandleSetTextmarkerColor1Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SetTextmarkerColor(Consts.TM.Yellow);
      }

      private void HandleSetTextmarkerColor2Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SetTextmarkerColor(Consts.TM.Green);
      }

      private void HandleSetTextmarkerColor3Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SetTextmarkerColor(Consts.TM.Orange);
      }

      private void HandleSetTextmarkerColor4Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SetTextmarkerColor(Consts.TM.Blue);
      }

      private void HandleSetTextmarkerColor5Executed(object sender, ExecutedRoutedEventArgs e)
      {
         SetTextmarkerColor(Consts.TM.Gray);
      }

      /// <summary>
      /// Stores and saves the new current colour, notifies the bound brush and visibility
      /// properties, then applies it to the selection through TextmarkerCmdH; because that handler
      /// toggles, a selected entry that already had this colour loses its mark.
      /// </summary>
      private void SetTextmarkerColor(Consts.TM pColorIdx)
      {
         Global.ColorSetup.CurTextmarkerColorIdx = pColorIdx;
         Global.ColorSetup.SaveToXML();
         PropChanged("CurTextmarkerColor");
         PropChanged("TextmarkerColor1Visib");
         PropChanged("TextmarkerColor2Visib");
         PropChanged("TextmarkerColor3Visib");
         PropChanged("TextmarkerColor4Visib");
         PropChanged("TextmarkerColor5Visib");
         PropChanged("TextmarkerColor5Visib");

         TextmarkerCmdH(null, null);
      }

      /// <summary>
      /// Opens the reminder dialog for the first selected entry; a returned job is registered, and
      /// otherwise a delete request removes all reminders stored under the entry's ID.
      /// </summary>
      private void HandleNewShortTermEntryReminderExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         Entry entry = _selEntries != null && _selEntries.Count > 0 ? _selEntries.First() : null;
         if (entry == null) return;
         NewAlarmJobDlg dlg = new NewAlarmJobDlg(entry);
         dlg.ShowDialog();

         if (dlg.AlarmJob != null)
         {
            // When registration fails, the error text from AlarmJobHandling is shown; nothing is
            // retried.
            bool ok = AlarmJobHandling.CheckInReminder(dlg.AlarmJob);
            if (!ok)
            {
               MsgBoxes.Error(AlarmJobHandling.ErrorText);
            }
         }
         else if (dlg.DoDeleteReminder)
         {
            Global.AlarmJobs.DeleteEntryReminders(entry.ID);
         }
      }

      /// <summary>
      /// Enabled only for exactly one selected entry that is not past: a timed entry at 14:00 today
      /// counts until 14:00, an untimed entry counts for all of today. The handler also writes the
      /// reminder time of an existing job into the header of the context menu's last item.
      /// </summary>
      private void HandleNewShortTermEntryReminderCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         // The list is null until InitializeComponent has run, and CanExecute can be queried
         // before that; CanExecute then stays false.
         if (lvwEntriesOfDay == null) return;

         DateTime now = DateTime.Now;
         Entry entry = _selEntries != null && _selEntries.Count == 1 ? _selEntries[0] : null;

         e.CanExecute = (entry != null && ((entry.HasTime && entry.Date >= now) 
                                          || (!entry.HasTime && entry.Date >= now.Date)));

         if (lvwEntriesOfDay.Items.Count == 0 || lvwEntriesOfDay.ContextMenu == null) return;
         string addTxt = String.Empty;
         AlarmJob alarmJob = null;
         if (entry != null)
         {
            alarmJob = Global.AlarmJobs.Get(entry.ID);
         }
         // The header is built on the last item of the context menu, so that item must stay the
         // reminder entry in the XAML.
         if (alarmJob != null) addTxt = @" (" + alarmJob.RemindDT.ToShortTimeString() + @")";
         // die letzte menuItem im ContexMenu
         int ix = lvwEntriesOfDay.ContextMenu.Items.Count - 1;
         ((MenuItem)lvwEntriesOfDay.ContextMenu.Items[ix]).Header = @"Kurzzeit-Erinnerung" + addTxt;
      }

      /// <summary>
      /// Only clears InputConfirmed and closes; DataChanged keeps whatever value the handlers set.
      /// </summary>
      private void HandleUnDoChangesExecuted(object sender, ExecutedRoutedEventArgs e)
      {
         InputConfirmed = false;
         Close();
      }

      private void HandleUnDoChangesCanExecute(object sender, CanExecuteRoutedEventArgs e)
      {
         e.CanExecute = true;
      }

      #endregion textmarkerCommand ...

      #region exitAppAskCommand ...
      /// <summary>
      /// Return and Escape can both reach this handler, so the current Escape key state decides
      /// whether the close counts as confirmed.
      /// </summary>
      private void ConfirmCmdEH(object sender, ExecutedRoutedEventArgs e)
      {
         if (Keyboard.IsKeyDown(Key.Escape)) InputConfirmed = false;
         else InputConfirmed = true;
         Close();
      }

      #endregion exitAppCommand ...


      #endregion commands...

      #region events ...

      /// <summary>
      /// Double-clicking an entry runs the same path as the Open command.
      /// </summary>
      private void lvwEntriesOfDay_MouseDoubleClick(object sender, MouseButtonEventArgs e)
      {
         OpenCmdEH(null, null);
      }

      /// <summary>
      /// Applies the removed and added items of each change to _selEntries, so it matches the
      /// list's multi-selection without duplicates.
      /// </summary>
      private void lvwEntriesOfDay_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         foreach (Entry ent in e.RemovedItems) _selEntries.Remove(ent);
         foreach (Entry ent in e.AddedItems)
            if (!_selEntries.Contains(ent))
               _selEntries.Add(ent);

         EnableDisableButtons();
      }

      /// <summary>
      /// Hides the overflow button area of the toolbar template when the template contains an
      /// element named OverflowGrid.
      /// </summary>
      private void ToolBar_Loaded(object sender, RoutedEventArgs e)
      {
         ToolBar toolBar = sender as ToolBar;
         var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
         if (overflowGrid != null)
         {
            overflowGrid.Visibility = Visibility.Collapsed;
         }
      }

      /// <summary>
      /// Removes the last gesture from each shared ApplicationCommands collection, undoing the Add
      /// calls from the constructor for Close, Delete, New, Copy and Cut.
      /// </summary>
      private void Window_Closed(object sender, EventArgs e)
      {
         int ix;
         if ((ix = ApplicationCommands.Close.InputGestures.Count) > 0)
            ApplicationCommands.Close.InputGestures.RemoveAt(ix - 1);
         if ((ix = ApplicationCommands.Delete.InputGestures.Count) > 0)
            ApplicationCommands.Delete.InputGestures.RemoveAt(ix - 1);
         if ((ix = ApplicationCommands.New.InputGestures.Count) > 0)
            ApplicationCommands.New.InputGestures.RemoveAt(ix - 1);
         if ((ix = ApplicationCommands.Copy.InputGestures.Count) > 0)
            ApplicationCommands.Copy.InputGestures.RemoveAt(ix - 1);
         if ((ix = ApplicationCommands.Cut.InputGestures.Count) > 0)
            ApplicationCommands.Cut.InputGestures.RemoveAt(ix - 1);

         // Position and size are stored only when the dialog was confirmed.
         if(InputConfirmed) Global.WindowDataTable.StoreWindowData("DayViewDlg", this);
      }


      /// <summary>
      /// Starts a drag only for exactly one selected entry; writable entries are copied with Ctrl
      /// held and moved otherwise, and entries of non-writable groups are dragged with no allowed
      /// effect.
      /// </summary>
      private void lvwEntriesOfDay_MouseMove(object sender, MouseEventArgs e)
      {
         if (!_dragNDropStarted && e.LeftButton == MouseButtonState.Pressed)
         {
            if (_selEntries == null || _selEntries.Count != 1) 
            {
               return;
            }

            _dragNDropStarted = true;
            Entry entry = _selEntries[0];
            DataObject dataObj = new DataObject(typeof(Entry), entry);

            bool isCtrlPressed = (Keyboard.Modifiers & ModifierKeys.Control) > 0;

            if (entry != null && entry.Group.IsWritable)
            {
               if (isCtrlPressed)
               {
                  DragDrop.DoDragDrop((ListView)sender, dataObj, DragDropEffects.Copy);
               }
               else
               {
                  // DoDragDrop blocks until the drop ends; only a completed move causes the list
                  // source and view to be set again.
                  DragDropEffects de = DragDrop.DoDragDrop((ListView)sender, dataObj, DragDropEffects.Move);
                  if (de == DragDropEffects.Move)
                  {
                     // nach einer Verschiebung verträgt sich der ListView nicht mehr mit CollectionView
                     // --> dem ListView die List als Quelle (re)setzen
                     lvwEntriesOfDay.ItemsSource = _calRowVM.Entries;
                     if (_calRowVM.Entries.Count > 0) lvwEntriesOfDay.SelectedIndex = 0;

                     // The view is fetched anew after the source is reset, so OpenCmdEH and
                     // NewCmdEH read CurrentItem from the view now in use.
                     _cvw = (CollectionView)CollectionViewSource.GetDefaultView(_calRowVM.Entries);
                  }
               }
            }
            else
            {
               DragDrop.DoDragDrop((ListView)sender, dataObj, DragDropEffects.None);
            }
         }
      }

      /// <summary>
      /// Releasing the mouse allows the next drag to start.
      /// </summary>
      private void lvwEntriesOfDay_MouseUp(object sender, MouseButtonEventArgs e)
      {
         _dragNDropStarted = false;
      }

      /// <summary>
      /// Leaving the list also allows a new drag, so a flag left set cannot block dragging.
      /// </summary>
      private void lvwEntriesOfDay_MouseLeave(object sender, MouseEventArgs e)
      {
         _dragNDropStarted = false;
      }


      #endregion events ...

      #region methods ...

      #region UI manipulation

      /// <summary>
      /// Enables Edit and Delete only when the list's SelectedItem belongs to a writable group;
      /// with one or more selected entries the multi-selection context menu is set, and with none
      /// the current menu is kept.
      /// </summary>
      private void EnableDisableButtons()
      {
         Entry entry = lvwEntriesOfDay.SelectedItem as Entry;
         if (entry != null && entry.Group.IsWritable)
         {
            btnEdit.IsEnabled = true;
            btnDelete.IsEnabled = true;
         }
         else
         {
            btnEdit.IsEnabled = false;
            btnDelete.IsEnabled = false;
         }
         if (_selEntries != null)
         {
            switch (_selEntries.Count)
            {
               case 1:
                  lvwEntriesOfDay.ContextMenu = (ContextMenu)this.FindResource("ctmDayViewMultiSelection");
                  break;
               case 0:
                  break;
               default:
                  lvwEntriesOfDay.ContextMenu = (ContextMenu)this.FindResource("ctmDayViewMultiSelection");
                  break;
            }
         }



      }
      #endregion UI manipulation

      #region Diverse helpers...

      /// <summary>
      /// Counts selected entries of writable groups, but skips an end-of-period entry whose partner
      /// is also selected, so a period selected at both ends counts once: begin plus end plus one
      /// other entry gives 2.
      /// </summary>
      private int RealSelectedEntryCount()
      {
         int realSelectedEntryCount = 0;

         foreach (Entry selEntry in _selEntries)
         {
            if (selEntry.Group == null || !selEntry.Group.IsWritable)
               continue;
            if (!selEntry.IsEndOfPeriod || !_selEntries.Contains(selEntry.PartnerEntry))
               realSelectedEntryCount++;
         }

         return realSelectedEntryCount;
      }
      #endregion Diverse helpers...
      #region PropChanged

      /// <summary>
      /// Raised by PropChanged so bindings in this window re-read the textmarker colour and
      /// visibility properties.
      /// </summary>
      public event PropertyChangedEventHandler PropertyChanged;
      /// <summary>
      /// generic PropChanged
      /// </summary>
      /// <param name="propertyName">geändert Property</param>
      private void PropChanged(string propertyName)
      {
         // Without subscribers there is nothing to notify and no event is raised.
         if (PropertyChanged != null)
         {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
         }
      } // PropChanged ...

      #endregion PropChanged
      #endregion methods ...
   }
}
