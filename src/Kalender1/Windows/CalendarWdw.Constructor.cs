/*
 * Builds the main calendar window. The constructor creates every routed command with its display
 * text and keyboard shortcuts, binds each to an Executed handler and usually a CanExecute handler
 * of this class, then loads the XAML. After that it resets the selection and drag state, builds
 * the calendar from the given groups and user setup, and starts a timer. The window is its own
 * DataContext, so XAML bindings resolve against its members. Order matters: commands and bindings
 * exist before InitializeComponent, named controls are touched only after it, and the static
 * Current reference is set last.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Media;
using System.Printing;
using System.Timers;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;

using Kalender1.Utilities;
using Kalender1.Entities;
using Kalender1.Data;
using Kalender1.Windows.ViewModel;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaction logic for CalendarWdw.xaml
    /// </summary>
    public partial class CalendarWdw : Window, INotifyPropertyChanged
    {
        //Verwalten des offenen HilfeWdw, es darf nur eines im Hintergrund geöffnet bleiben!
        private Window _helpWdw = null;
        private Window _helpUpgradeWdw = null;

        /// <summary>
        /// Needs both arguments non-null: pCalUserSetup is read before anything else, and
        /// pCalEntryData.Groups is read later by CreateCalendarWdw. The steps run in a fixed order.
        /// First the DataContext and the plain fields are set. Then all commands are created and
        /// bound, and Escape is added to Close. After InitializeComponent the runtime state is
        /// reset and the calendar is built. Last come the start-up UI, the timer and the static
        /// reference. If any step throws, Current is never assigned, so it only ever points at a
        /// fully built window.
        /// </summary>
        public CalendarWdw(CalEntryData pCalEntryData, CalUserSetup pCalUserSetup)
        {
            // Set before InitializeComponent, so bindings created while the XAML loads already
            // find the window as their source instead of resolving against a null DataContext
            // first.
            this.DataContext = this;        // ermöglicht Binding der Fenster-Properties

            _windowCloseForLanguageChange = false;

            _firstEntryChar = null;
            // Chained assignment: both the start and the end of the row range become null, so no
            // range selection exists when the window opens.
            _selectionStartCalRow = _selectionEndCalRow = null;

            // SystemParameters.PrimaryScreenWidth is in device-independent units, so the standard
            // width scales with the primary screen, not with the monitor the window later sits on.
            _standardWidth = SystemParameters.PrimaryScreenWidth * STANDARD_WIDTH_FACTOR;
            // Only the first entry is tested against the -1 sentinel. For example, widths of [-1,
            // …] give false and [120, …] give true, whatever the later entries hold. ColumnWidths
            // must have at least one element or this throws.
            _differentColWidthMode = !(pCalUserSetup.ColumnWidths[0] == -1);

            // Each RoutedUICommand takes its display text from TG.get or a literal, a name, and
            // typeof(CalendarWdw) as owner type. A gesture added to InputGestures fires the
            // command only when a focused element inside this window routes it up to the
            // CommandBindings added below.
            _openCalFile = new RoutedUICommand(TG.get("Cmd_OpenCalFile"), "OpenCalFile", typeof(CalendarWdw));
            _openCalFile.InputGestures.Add(new KeyGesture(Key.K, ModifierKeys.Control));
            // Has no gesture, so it is reached only through whatever UI element the XAML attaches
            // it to.
            _changeCalFile = new RoutedUICommand(TG.get("Cmd_ChangeCalFile"), "ChangeCalFileCmd", typeof(CalendarWdw));

            _newEntry = new RoutedUICommand(TG.get("Cmd_NewEntry"), "NewEntry", typeof(CalendarWdw));
            _newEntry.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Control));
            // Ctrl+N for a new entry and Ctrl+M for editing; deleting one or many entries has no
            // shortcut.
            _editEntry = new RoutedUICommand(TG.get("Cmd_EditEntry"), "EditEntry", typeof(CalendarWdw));
            _editEntry.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            _deleteEntry = new RoutedUICommand(TG.get("Cmd_DeleteEntry"), "DeleteEntry", typeof(CalendarWdw));
            _deleteEntries = new RoutedUICommand(TG.get("Cmd_DeleteEntries"), "DeleteEntries", typeof(CalendarWdw));

            // Highlighting uses one general command plus five colour commands whose text is a
            // colour name. The five colour commands share a single CanExecute handler in their
            // bindings below, so all five are enabled or disabled together.
            _useTextmarker = new RoutedUICommand(TG.get("Cmd_HighlightText"), "TextMarker", typeof(CalendarWdw));
            _setTextmarkerColor1 = new RoutedUICommand(TG.get("Gen_Yellow"), "TextMarker1", typeof(CalendarWdw));
            _setTextmarkerColor2 = new RoutedUICommand(TG.get("Gen_Green"), "TextMarker2", typeof(CalendarWdw));
            _setTextmarkerColor3 = new RoutedUICommand(TG.get("Gen_Red"), "TextMarker3", typeof(CalendarWdw));
            _setTextmarkerColor4 = new RoutedUICommand(TG.get("Gen_Blue"), "TextMarker4", typeof(CalendarWdw));
            _setTextmarkerColor5 = new RoutedUICommand(TG.get("Gen_Gray"), "TextMarker5", typeof(CalendarWdw));
            // Removes highlighting; it has its own CanExecute handler, separate from the shared
            // colour handler.
            _deleteTextmarks = new RoutedUICommand(TG.get("Cmd_UnHighlightText"), "DelTextMarks", typeof(CalendarWdw));

            _openGroupWdw = new RoutedUICommand(TG.get("Cmd_GroupInfo"), "GroupInfo", typeof(GroupTabsWdw));
            _dayView = new RoutedUICommand(TG.get("Cmd_DayView"), "DayView", typeof(CalendarWdw));
            // Ctrl+T opens the day view, and Ctrl+U below creates a new group.
            _dayView.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            _newGroup = new RoutedUICommand(TG.get("Cmd_NewGroup"), "NewGroup", typeof(CalendarWdw));
            _newGroup.InputGestures.Add(new KeyGesture(Key.U, ModifierKeys.Control));
            // These two group commands use fixed literal text rather than TG.get, so their labels
            // do not follow TG.get keys.
            _newTerminGroup = new RoutedUICommand("Neue TerminGruppe", "NewTerminGroup", typeof(CalendarWdw));
            _newBDGroup = new RoutedUICommand("Neue GeburtstagsGruppe", "NewBDGroup", typeof(CalendarWdw));
            _renameGroupCmd = new RoutedUICommand(TG.get("Cmd_Rename"), "RenameGroup", typeof(CalendarWdw));
            _groupAlarming = new RoutedUICommand(TG.get("Cmd_GroupAlarming"), "GroupAlarming", typeof(CalendarWdw));

            // Deleting and publishing a private group share HandleDeleteGroupCanExecute in their
            // bindings, so whatever disables deleting also disables publishing.
            _deletePrivGroup = new RoutedUICommand(TG.get("Cmd_DeleteGroup"), "DeleteGroup", typeof(CalendarWdw));
            _publishGroup = new RoutedUICommand(TG.get("Cmd_PublishGroup"), "PublishGroup", typeof(CalendarWdw));
            _movePrivGroupToLeft = new RoutedUICommand(TG.get("Cmd_ShiftGroupToLeft"), "MoveGroupToLeft", typeof(CalendarWdw));
            _movePrivGroupToRight = new RoutedUICommand(TG.get("Cmd_ShiftGroupToRight"), "MoveGroupToRight", typeof(CalendarWdw));

            // All five group-marking commands share one display text and differ only in name. They
            // share HandleMarkAllEntriesOfGroupTMXCanExecute but each has its own Executed
            // handler, so the handler, not the text, decides which marker is applied.
            _markAllEntriesOfGroupTM0 = new RoutedUICommand(TG.get("Cmd_Textmarker"), "MarkAllEntriesOfGroupTM0", typeof(CalendarWdw));
            _markAllEntriesOfGroupTM1 = new RoutedUICommand(TG.get("Cmd_Textmarker"), "MarkAllEntriesOfGroupTM1", typeof(CalendarWdw));
            _markAllEntriesOfGroupTM2 = new RoutedUICommand(TG.get("Cmd_Textmarker"), "MarkAllEntriesOfGroupTM2", typeof(CalendarWdw));
            _markAllEntriesOfGroupTM3 = new RoutedUICommand(TG.get("Cmd_Textmarker"), "MarkAllEntriesOfGroupTM3", typeof(CalendarWdw));
            _markAllEntriesOfGroupTM4 = new RoutedUICommand(TG.get("Cmd_Textmarker"), "MarkAllEntriesOfGroupTM4", typeof(CalendarWdw));

            _showThisGroupOnly = new RoutedUICommand(TG.get("Cmd_ShowThisGroupOnly"), "ShowThisGroupOnly", typeof(CalendarWdw));

            // Standard views can be hidden one at a time and restored all at once; saved views
            // below can be created, renamed, updated, deleted and reordered, each with its own
            // CanExecute check.
            _removeStdView = new RoutedUICommand(TG.get("Cmd_ViewHideStandardView"), "RemoveStdView", typeof(CalendarWdw));
            _showAllStdViews = new RoutedUICommand(TG.get("Cmd_ViewShowAllStandardViews"), "ShowAllStdViews", typeof(CalendarWdw));

            _newView = new RoutedUICommand(TG.get("Cmd_ViewSaveViewHere"), "NewView", typeof(CalendarWdw));
            _renameView = new RoutedUICommand(TG.get("Cmd_ViewRenameView"), "RenameView", typeof(CalendarWdw));
            _updateView = new RoutedUICommand(TG.get("Cmd_ViewUpdateView"), "UpdateView", typeof(CalendarWdw));
            _deleteView = new RoutedUICommand(TG.get("Cmd_ViewDeletreView"), "DeleteView", typeof(CalendarWdw));
            _moveToLeftView = new RoutedUICommand(TG.get("Cmd_ViewMoveToLeft"), "MoveToLeftView", typeof(CalendarWdw));
            _moveToRightView = new RoutedUICommand(TG.get("Cmd_ViewMoveToRight"), "MoveToRightView", typeof(CalendarWdw));

            _languageSetupCmd = new RoutedUICommand(TG.get("Cmd_SetLanguage"), "LanguageSetupCmd", typeof(CalendarWdw));
            _calendarOptionsCmd = new RoutedUICommand("Kalender Optionen", "CalendarOPtionsCmd", typeof(CalendarWdw));
            _colorSetupCmd = new RoutedUICommand(TG.get("Cmd_SetCalColors"), "ColorSetupCmd", typeof(CalendarWdw));

            _checkVersionCmd = new RoutedUICommand(TG.get("Cmd_NewVersionCheck"), "CheckVersionCmd", typeof(CalendarWdw));
            _refreshCalendarCmd = new RoutedUICommand(TG.get("Cmd_Refresh"), "RefreshCmd", typeof(CalendarWdw));
            // F5 with ModifierKeys.None fires only when no modifier is held.
            _refreshCalendarCmd.InputGestures.Add(new KeyGesture(Key.F5, ModifierKeys.None));
            _printCmd = new RoutedUICommand(TG.get("Cmd_Print"), "PrintCmd", typeof(CalendarWdw));
            // Printing is on Ctrl+D and searching on Ctrl+F.
            _printCmd.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control));
            _searchCmd = new RoutedUICommand(TG.get("Cmd_Find"), "FindCmd", typeof(CalendarWdw));
            _searchCmd.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));

            _helpCmd = new RoutedUICommand(TG.get("Cmd_Help"), "HelpWdwCmd", typeof(CalendarWdw));
            // The KeyGesture(Key.F1) constructor defaults to no modifiers.
            _helpCmd.InputGestures.Add(new KeyGesture(Key.F1));
            _upgradeCmd = new RoutedUICommand(TG.get("Cmd_Upgrade"), "UpgradeCmd", typeof(CalendarWdw));

            _buyRequestCmd = new RoutedUICommand(TG.get("Cmd_Cal1BuyRequest"), "BuyRequestCmd", typeof(CalendarWdw));
            _importKeyFileCmd = new RoutedUICommand(TG.get("Cmd_AfterBuyKeyFileImport"), "ImportKeyFileCmd", typeof(CalendarWdw));

            _loadPublicGroupFileFromDisk = new RoutedUICommand(TG.get("Cmd_LoadFromDiscOrLan"), "LoadPublickGroupFromDiskCmd", typeof(CalendarWdw));
            // Ctrl+O loads from disk or network and Ctrl+Shift+O loads from the web. WPF matches
            // the full modifier set, so the two do not collide.
            _loadPublicGroupFileFromDisk.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control));

            _loadPublicGroupFileFromNet = new RoutedUICommand(TG.get("Cmd_LoadFromWeb"), "LoadPublickGroupFromNetCmd", typeof(CalendarWdw));
            _loadPublicGroupFileFromNet.InputGestures.Add(new KeyGesture(Key.O, ModifierKeys.Control | ModifierKeys.Shift));

            // The three loaders below and the two import/export commands after them have no
            // shortcuts and each gets its own CanExecute handler.
            _loadFromK1All = new RoutedUICommand(TG.get("Cmd_AllEventsOnC1Website"), "LoadPublickGroupFromHPCmd", typeof(CalendarWdw));
            _loadFromK1Ferien = new RoutedUICommand(TG.get("Cmd_SchoolHolidays"), "LoadFromK1FerienCMD", typeof(CalendarWdw));
            _loadFromK1Sport = new RoutedUICommand(TG.get("Cmd_SportEvents"), "LoadFromK1SportCMD", typeof(CalendarWdw));

            _loadFromOutlookCalendar = new RoutedUICommand(TG.get("Cmd_ImportOutlookEntries"), "LoadFromOutlookCalendar", typeof(CalendarWdw));
            _writeToOutlookCalendar = new RoutedUICommand(TG.get("Cmd_ExportGroupToOutlook"), "WriteToOutlookCalendar", typeof(CalendarWdw));

            // Public-group commands follow. Only moving a group left or right and physical
            // deletion get CanExecute handlers; the others stay enabled whenever the window is in
            // the route.
            _makePublicGroupPrivate = new RoutedUICommand(TG.get("Cmd_MakeGroupPrivate"), "MakePublGrPrivateCmdCmd", typeof(CalendarWdw));
            _managePublicGroups = new RoutedUICommand(TG.get("Cmd_PublicGroupStartList"), "ManagePublicGroupsCcmd", typeof(CalendarWdw));

            _movePublicGroupToLeft = new RoutedUICommand(TG.get("Cmd_MovePublicGroupToLeft"), "MovePublicGroupToLeftCcmd", typeof(CalendarWdw));
            _movePublicGroupToRight = new RoutedUICommand(TG.get("Cmd_MovePublicGroupToRight"), "MovePublicGroupToRightCcmd", typeof(CalendarWdw));

            _groupFilter = new RoutedUICommand(TG.get("Cmd_GroupFilter"), "GroupFilterCcmd", typeof(CalendarWdw));
            _deaktivatePubGroup = new RoutedUICommand(TG.get("Cmd_DeactPublicGroup"), "DeaktivatePubGroup", typeof(CalendarWdw));
            _delFromListPubGroup = new RoutedUICommand(TG.get("Cmd_RemovePublicGroup"), "DelFromListPubGroup", typeof(CalendarWdw));
            _delRealPubGroup = new RoutedUICommand(TG.get("Cmd_DelPublicGroupPhys"), "DelRealPubGroup", typeof(CalendarWdw));

            _aboutCmd = new RoutedUICommand(TG.get("Cmd_AboutC1"), "AboutCmd", typeof(CalendarWdw));
            _aboutCmd.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Control));

            // Navigation uses three step sizes per direction, chosen by modifier. Key.Next is Page
            // Down and Key.Prior is Page Up. Shift moves one month, Ctrl moves a half ZR and no
            // modifier moves a whole ZR, as the labels state.
            _goFwd1Cmd = new RoutedUICommand("Einen Monat vor ...", "Fwd1Cmd", typeof(CalendarWdw));
            _goFwd1Cmd.InputGestures.Add(new KeyGesture(Key.Next, ModifierKeys.Shift));
            _goFwd2Cmd = new RoutedUICommand("Einen halben ZR vor ...", "Fwd2Cmd", typeof(CalendarWdw));
            _goFwd2Cmd.InputGestures.Add(new KeyGesture(Key.Next, ModifierKeys.Control));
            _goFwd3Cmd = new RoutedUICommand("Einen ganzen ZR vor ...", "Fwd3Cmd", typeof(CalendarWdw));
            _goFwd3Cmd.InputGestures.Add(new KeyGesture(Key.Next));

            _goBwd1Cmd = new RoutedUICommand("Einen Monat zur. ...", "Bwd1Cmd", typeof(CalendarWdw));
            _goBwd1Cmd.InputGestures.Add(new KeyGesture(Key.Prior, ModifierKeys.Shift));
            _goBwd2Cmd = new RoutedUICommand("Einen halben ZR zur. ...", "Bwd2Cmd", typeof(CalendarWdw));
            _goBwd2Cmd.InputGestures.Add(new KeyGesture(Key.Prior, ModifierKeys.Control));
            _goBwd3Cmd = new RoutedUICommand("Einen ganzen ZR zur. ...", "Bwd3Cmd", typeof(CalendarWdw));
            _goBwd3Cmd.InputGestures.Add(new KeyGesture(Key.Prior));
            // Home with no modifier returns to the start period.
            _goHomeCmd = new RoutedUICommand("Startzeitraum. ...", "HomeCmd", typeof(CalendarWdw));
            _goHomeCmd.InputGestures.Add(new KeyGesture(Key.Home));

            _normalizeColumnWidthCmd = new RoutedUICommand(TG.get("Cmd_NormalColWidths"), "ResetColumnWidth", typeof(CalendarWdw));
            // Ctrl+B resets column widths; its CanExecute handler decides when this is offered.
            _normalizeColumnWidthCmd.InputGestures.Add(new KeyGesture(Key.B, ModifierKeys.Control));

            // These clipboard-style commands are custom commands, not ApplicationCommands.Copy and
            // its siblings. Focused controls that handle the built-in Ctrl+C/X/V/Z/A themselves
            // can mark the key handled before it reaches these gestures.
            _copyCmd = new RoutedUICommand(TG.get("Cmd_Copy"), "CopyCmd", typeof(CalendarWdw));
            _copyCmd.InputGestures.Add(new KeyGesture(Key.C, ModifierKeys.Control));
            _cutCmd = new RoutedUICommand(TG.get("Cmd_Cut"), "CutCmd", typeof(CalendarWdw));
            _cutCmd.InputGestures.Add(new KeyGesture(Key.X, ModifierKeys.Control));
            _pasteCmd = new RoutedUICommand(TG.get("Cmd_Paste"), "PasteCmd", typeof(CalendarWdw));
            _pasteCmd.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
            _reDoCmd = new RoutedUICommand(TG.get("Cmd_UnDo"), "ReDoCmd", typeof(CalendarWdw));
            _reDoCmd.InputGestures.Add(new KeyGesture(Key.Z, ModifierKeys.Control));
            _selectAll = new RoutedUICommand(TG.get("Cmd_SelectAll"), "SelectAll", typeof(CalendarWdw));
            _selectAll.InputGestures.Add(new KeyGesture(Key.A, ModifierKeys.Control));

            _showSticker = new RoutedUICommand(TG.get("Cmd_ShowSticker"), "ShowSticker", typeof(CalendarWdw));
            // Alt+N shows the sticker and does not clash with Ctrl+N for a new entry.
            _showSticker.InputGestures.Add(new KeyGesture(Key.N, ModifierKeys.Alt));

            _showInternalProps = new RoutedUICommand("Interne Eigenschaften", "InternProps", typeof(CalendarWdw));
            // The next three commands use Ctrl+Alt+Shift combinations and get only an Executed
            // handler, so they are always enabled.
            _showInternalProps.InputGestures.Add(new KeyGesture(Key.I, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift));

            _createKeyFile = new RoutedUICommand("CreateKeyFile", "CreateKeyFile", typeof(CalendarWdw));
            _createKeyFile.InputGestures.Add(new KeyGesture(Key.Q, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift));

            _deleteKeyFile = new RoutedUICommand("DeleteKeyFile", "DeleteKeyFile", typeof(CalendarWdw));
            _deleteKeyFile.InputGestures.Add(new KeyGesture(Key.W, ModifierKeys.Alt | ModifierKeys.Control | ModifierKeys.Shift));

            // Runs a check of the alarms on demand; it has no gesture and no CanExecute handler.
            _checkAlarms = new RoutedUICommand(TG.get("Cmd_MemeoTestRun"), "CheckAlarms", typeof(CalendarWdw));

            _newShortTermReminder = new RoutedUICommand(TG.get("Cmd_NewShortTermFreeReminder"), "NewShortTermReminder", typeof(CalendarWdw));
            _newShortTermEntryReminder = new RoutedUICommand(TG.get("Cmd_NewShortTermEntryReminder"), "NewShortTermReminder", typeof(CalendarWdw));
            // Of the three reminder commands, the first is enabled by
            // HandleReminderStuffCanExecute, the second by its own handler and the third by
            // ManageRemindersCmdCanExecute.
            _manageRemindersCmd = new RoutedUICommand("Alle Kurzzeit-Erinnerungen", "ManageRemindersCmd", typeof(CalendarWdw));

            // Each command is bound exactly once, at window level. A binding without a CanExecute
            // handler leaves its command always enabled: WPF's CommandBinding reports CanExecute
            // true whenever it has an Executed handler and no CanExecute handler.
            this.CommandBindings.Add(new CommandBinding(_openGroupWdw, HandleOpenGroupWdwExecuted, HandleOpenGroupWdwCanExecute));

            this.CommandBindings.Add(new CommandBinding(_openCalFile, HandleOpenCalFileExecuted, HandleOpenCalFileCanExecute));
            this.CommandBindings.Add(new CommandBinding(_changeCalFile, HandleChangeCalFileExecuted, HandleChangeCalFileCanExecute));

            // The entry commands each have a CanExecute handler, so menu items and shortcuts
            // disable themselves when the handler reports false.
            this.CommandBindings.Add(new CommandBinding(_newEntry, HandleNewEntryExecuted, HandleNewEntryCanExecute));
            this.CommandBindings.Add(new CommandBinding(_editEntry, HandleEditEntryExecuted, HandleEditEntryCanExecute));
            this.CommandBindings.Add(new CommandBinding(_deleteEntry, HandleDeleteEntryExecuted, HandleDeleteEntryCanExecute));
            this.CommandBindings.Add(new CommandBinding(_deleteEntries, HandleDeleteEntriesExecuted, HandleDeleteEntriesCanExecute));

            this.CommandBindings.Add(new CommandBinding(_useTextmarker, HandleUseTextmarkerExecuted, HandleUseTextmarkerCanExecute));
            this.CommandBindings.Add(new CommandBinding(_setTextmarkerColor1, HandleSetTextmarkerColor1Executed, HandleSetTextmarkerColor1CanExecute));
            // The colour commands 2–5 reuse HandleSetTextmarkerColor1CanExecute deliberately
            // paired with their own Executed handlers.
            this.CommandBindings.Add(new CommandBinding(_setTextmarkerColor2, HandleSetTextmarkerColor2Executed, HandleSetTextmarkerColor1CanExecute));
            this.CommandBindings.Add(new CommandBinding(_setTextmarkerColor3, HandleSetTextmarkerColor3Executed, HandleSetTextmarkerColor1CanExecute));
            this.CommandBindings.Add(new CommandBinding(_setTextmarkerColor4, HandleSetTextmarkerColor4Executed, HandleSetTextmarkerColor1CanExecute));
            this.CommandBindings.Add(new CommandBinding(_setTextmarkerColor5, HandleSetTextmarkerColor5Executed, HandleSetTextmarkerColor1CanExecute));
            this.CommandBindings.Add(new CommandBinding(_deleteTextmarks, HandleDeleteTextmarksExecuted, HandleDeleteTextmarksCanExecute));

            this.CommandBindings.Add(new CommandBinding(_dayView, HandleDayViewExecuted, HandleDayViewCanExecute));
            // Settings, refresh, print, search, help and upgrade have no CanExecute handler and
            // stay enabled at all times.
            this.CommandBindings.Add(new CommandBinding(_languageSetupCmd, HandleLanguageSetupCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_calendarOptionsCmd, HandleCalendarSettingsCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_colorSetupCmd, HandleColorSetupCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_checkVersionCmd, HandleCheckVersionCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_refreshCalendarCmd, HandleRefreshCalendarCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_printCmd, HandlePrintCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_searchCmd, HandleSearchCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_helpCmd, HandleHelpCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_upgradeCmd, HandleUpgradeCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_buyRequestCmd, HandleBuyRequestCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_importKeyFileCmd, HandleImportKeyFileCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_loadPublicGroupFileFromDisk, HandleLoadFromDiskCmdExecuted));
            // Loading from the web has a CanExecute check, unlike loading from disk just above.
            this.CommandBindings.Add(new CommandBinding(_loadPublicGroupFileFromNet, HandleLoadFromNetCmdExecuted, CanExecuteLoadFromNetCmd));

            this.CommandBindings.Add(new CommandBinding(_loadFromK1All, HandleLoadFromK1AllExecuted, CanExecuteLoadFromK1AllCmd));
            this.CommandBindings.Add(new CommandBinding(_loadFromK1Ferien, HandleLoadFromK1FerienExecuted, CanExecuteLoadFromK1Ferien));
            this.CommandBindings.Add(new CommandBinding(_loadFromK1Sport, HandleLoadFromK1SportExecuted, CanExecuteLoadFromK1Sport));

            this.CommandBindings.Add(new CommandBinding(_loadFromOutlookCalendar, HandleLoadFromOutlookCalendarExecuted, CanExecuteLoadFromOutlookCalendar));
            this.CommandBindings.Add(new CommandBinding(_writeToOutlookCalendar, HandleWriteToOutlookCalendarExecuted, CanExecuteWriteToOutlookCalendar));

            this.CommandBindings.Add(new CommandBinding(_makePublicGroupPrivate, HandleMakePublGroupPrivCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_managePublicGroups, HandleManagePublicGroupsCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_movePublicGroupToLeft, HandleMovePublicGroupToLeftCmdExecuted, CanExecuteMovePublicGroupToLeftCmd));
            this.CommandBindings.Add(new CommandBinding(_movePublicGroupToRight, HandleMovePublicGroupToRightCmdExecuted, CanExecuteMovePublicGroupToRightCmd));

            this.CommandBindings.Add(new CommandBinding(_groupFilter, HandleGroupFilterCmdExecuted, GroupFilterCmdCanExecute));
            // These handlers follow the ...CmdEH naming and are bound like the others; only
            // physical deletion is guarded by DelRealPubGroupCanExecute.
            this.CommandBindings.Add(new CommandBinding(_deaktivatePubGroup, DeaktivatePubGroupsCmdEH));
            this.CommandBindings.Add(new CommandBinding(_delFromListPubGroup, DelFromListPubGroupsCmdEH));
            this.CommandBindings.Add(new CommandBinding(_delRealPubGroup, DelRealPubGroupCmdEH, DelRealPubGroupCanExecute));

            this.CommandBindings.Add(new CommandBinding(_aboutCmd, HandleAboutCmdExecuted));

            // The seven navigation commands are always enabled, so Page Up, Page Down and Home
            // reach their handlers whenever the key routes to the window.
            this.CommandBindings.Add(new CommandBinding(_goFwd1Cmd, HandleGoFwd1CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goFwd2Cmd, HandleGoFwd2CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goFwd3Cmd, HandleGoFwd3CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goBwd1Cmd, HandleGoBwd1CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goBwd2Cmd, HandleGoBwd2CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goBwd3Cmd, HandleGoBwd3CmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_goHomeCmd, HandleGoHomeCmdExecuted));

            // From here on, the bound handlers use CanExec names instead of CanExecute, but they
            // act the same way in CommandBinding.
            this.CommandBindings.Add(new CommandBinding(_normalizeColumnWidthCmd, HandleNormalizeColWidthsCmd, HandleNormalizeColumnWidthCanExec));
            this.CommandBindings.Add(new CommandBinding(_copyCmd, HandleCopyCmdExecuted, HandleCopyCmdCanExec));
            this.CommandBindings.Add(new CommandBinding(_cutCmd, HandleCutCmdExecuted, HandleCutCmdCanExec));
            this.CommandBindings.Add(new CommandBinding(_pasteCmd, HandlePasteCmdExecuted, HandlePasteCmdCanExec));
            this.CommandBindings.Add(new CommandBinding(_reDoCmd, HandleReDoCmdExecuted, HandleReDoCmdCanExec));
            this.CommandBindings.Add(new CommandBinding(_selectAll, HandleSelectAllCmdExecuted, HandleSelectAllCmdCanExec));

            this.CommandBindings.Add(new CommandBinding(_showSticker, HandleShowStickerCmdExecuted, HandleShowStickerCmdCanExec));
            this.CommandBindings.Add(new CommandBinding(_showInternalProps, HandleShowInternalPropsCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_createKeyFile, HandleCreateKeyFileCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_deleteKeyFile, HandleDeleteKeyFileCmdExecuted));
            this.CommandBindings.Add(new CommandBinding(_checkAlarms, HandleCheckAlarmsCmdExecuted));

            this.CommandBindings.Add(new CommandBinding(_newShortTermReminder, HandleNewShortTermReminderCmdExecuted, HandleReminderStuffCanExecute));
            this.CommandBindings.Add(new CommandBinding(_newShortTermEntryReminder, HandleNewShortTermEntryReminderCmdExecuted, HandleNewShortTermEntryReminderCanExecute));
            this.CommandBindings.Add(new CommandBinding(_manageRemindersCmd, HandleManageRemindersCmdExecuted, ManageRemindersCmdCanExecute));

            // Creating, renaming and alarming a group have no CanExecute handler, unlike deleting,
            // publishing and moving.
            this.CommandBindings.Add(new CommandBinding(_newGroup, HandleNewGroupExecuted));
            this.CommandBindings.Add(new CommandBinding(_newTerminGroup, HandleNewTerminGroupExecuted));
            this.CommandBindings.Add(new CommandBinding(_newBDGroup, HandleNewBDGroupExecuted));
            this.CommandBindings.Add(new CommandBinding(_renameGroupCmd, HandleRenameGroupExecuted));
            this.CommandBindings.Add(new CommandBinding(_groupAlarming, HandleGroupAlarmingExecuted));
            this.CommandBindings.Add(new CommandBinding(_deletePrivGroup, HandleDeleteGroupExecuted, HandleDeleteGroupCanExecute));
            this.CommandBindings.Add(new CommandBinding(_publishGroup, HandlePublishGroupExecuted, HandleDeleteGroupCanExecute));
            this.CommandBindings.Add(new CommandBinding(_movePrivGroupToLeft, HandleMovePrivGroupToLeftExecuted, HandleMovePrivGroupToLeftCanExecute));
            this.CommandBindings.Add(new CommandBinding(_movePrivGroupToRight, HandleMovePrivGroupToRightExecuted, HandleMovePrivGroupToRightCanExecute));

            this.CommandBindings.Add(new CommandBinding(_markAllEntriesOfGroupTM0, HandleMarkAllEntriesOfGroupTM0Executed, HandleMarkAllEntriesOfGroupTMXCanExecute));
            this.CommandBindings.Add(new CommandBinding(_markAllEntriesOfGroupTM1, HandleMarkAllEntriesOfGroupTM1Executed, HandleMarkAllEntriesOfGroupTMXCanExecute));
            this.CommandBindings.Add(new CommandBinding(_markAllEntriesOfGroupTM2, HandleMarkAllEntriesOfGroupTM2Executed, HandleMarkAllEntriesOfGroupTMXCanExecute));
            this.CommandBindings.Add(new CommandBinding(_markAllEntriesOfGroupTM3, HandleMarkAllEntriesOfGroupTM3Executed, HandleMarkAllEntriesOfGroupTMXCanExecute));
            this.CommandBindings.Add(new CommandBinding(_markAllEntriesOfGroupTM4, HandleMarkAllEntriesOfGroupTM4Executed, HandleMarkAllEntriesOfGroupTMXCanExecute));

            this.CommandBindings.Add(new CommandBinding(_showThisGroupOnly, HandleShowThisGroupOnlyExecuted, HandleShowThisGroupOnlyCanExecute));

            this.CommandBindings.Add(new CommandBinding(_removeStdView, HandleRemoveStdViewExecuted, HandleRemoveStdViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_showAllStdViews, HandleShowAllStdViewsExecuted, HandleShowAllStdViewsCanExecute));

            this.CommandBindings.Add(new CommandBinding(_newView, HandleNewViewExecuted, HandleNewViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_renameView, HandleRenameViewExecuted, HandleRenameViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_updateView, HandleUpdateViewExecuted, HandleUpdateViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_deleteView, HandleDeleteViewExecuted, HandleDeleteViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_moveToLeftView, HandleMoveToLeftViewExecuted, HandleMoveToLeftViewCanExecute));
            this.CommandBindings.Add(new CommandBinding(_moveToRightView, HandleMoveToRightViewExecuted, HandleMoveToRightViewCanExecute));

            // Close is the built-in command; binding it here lets the Escape gesture added next
            // close this window through HandleCloseExecuted.
            this.CommandBindings.Add(new CommandBinding(ApplicationCommands.Close, HandleCloseExecuted));

            ApplicationCommands.Close.InputGestures.Add(new KeyGesture(Key.Escape));

            // Named XAML elements such as rbnStartSetup and btnClose are null until this call, so
            // every line that touches a control must come after it.
            InitializeComponent();

            // All three arguments are -1; the object is in place before CreateCalendarWdw runs.
            _calTimParams = new CalendarTimeParams(-1, -1, -1);

            // The selection, drag and radio state starts empty. The two lists are created here, so
            // code that adds to them later never finds them null.
            _lastSelectedCalRow = null;
            _lastSelectedGroup = null;
            _dragStartCalRowVM = null;
            _radioMode = false;
            _selectedCalRows = new List<CalRowVM>();
            _selEntries = new List<Entry>();

            // The same data object the caller passed is kept and read again below for its groups.
            _calEntryData = pCalEntryData;

            _menuControlPanelClick = false;
            // Both flags start false so that the first activation and the first panel click are
            // seen as new.
            _isWindowActivated = false;

            // Global is static, so this setting also holds for any other code that reads
            // Global.ShowToday.
            Global.ShowToday = true;

            // Builds the calendar from the loaded groups and the user setup; the fields set above
            // are already in place when it runs.
            this.CreateCalendarWdw(_calEntryData.Groups, pCalUserSetup);

            this.rbnStartSetup.IsChecked = true;

            // The sticker icon reflects Global.StickerSetup.Notes as it stands when the window is
            // created.
            this.SetStickerIcon(Global.StickerSetup.Notes);

            // Placing keyboard focus inside the window lets the command gestures route to this
            // window's bindings right away.
            btnClose.Focus();

            // Started only after the calendar is built, so the timer's handler runs against a
            // finished window.
            this.InitNStartTimer(CLOCK_CYCLE_SEC);

            //Globale Ref setzen
            CalendarWdw.Current = this;
        }
    }
}
