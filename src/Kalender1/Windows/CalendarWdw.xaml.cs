/*
 * Declares the main calendar window's state, its routed commands and several computed display
 * properties. The constants fix layout factors, a small-screen threshold and the timing of a
 * periodic timer. The fields hold the loaded entry data, the group lists, the month user controls
 * and their view models, the current selection, drag state, open dialogs and the current and
 * "home" time parameters. Every command is a static RoutedUICommand whose display text is looked
 * up once through the resource provider, and each exposed command has a matching read-only static
 * accessor. The visibility properties derive their values from the primary screen width and the
 * expiration status each time they are read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Dialogs;
using Kalender1.Entities;
using Kalender1.Globalisation;
using Kalender1.Handler;
using Kalender1.UserControls;
using Kalender1.Utilities;
using Kalender1.Windows.ViewModel;
using Microsoft.Win32;
using System.Windows.Threading;
using r = Kalender1.Globalisation.ResourceProvider;
using Path = System.IO.Path;

namespace Kalender1.Windows
{
    /// <summary>
    /// Interaktionslogik für CalendarWdw.xaml
    /// </summary>
    public partial class CalendarWdw : Window, INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// As a fraction, 0.93 means 93 %: on a window 1000 units wide the standard column width
        /// would be 930.
        /// </summary>
        private const double STANDARD_WIDTH_FACTOR = 0.93; //Standard col width in % of full wdw width
        private const double WIDTH_GRIDSPLITTER = 2.0;    //width of gridsplitter
        private const double WINDOW_FRAME_WIDTH = 8.5;    //Zeuch rechts vom scrollviewer in wdw
        /// <summary>
        /// Compared with a strict greater-than in ToolbarIconVisib, so a width of exactly 1599
        /// still counts as small and only 1600 or more shows the toolbar icons.
        /// </summary>
        private const double SMALL_SCREEN_WIDTH = 1599;   //Bei kleineren Bildschirmen ohne Toolbarbeschriftung

        /// <summary>
        /// Readable aliases for bool results, so OK is true and ERROR is false; they carry no other
        /// meaning.
        /// </summary>
        private const bool OK = true;
        private const bool ERROR = false;

        /// <summary>
        /// 96 matches WPF's device-independent unit of 1/96 inch, so a monitor at 144 DPI would
        /// give a scale factor of 144 / 96 = 1.5 against this value.
        /// </summary>
        private const double DotsPerInch = 96.0;

        /// <summary>
        /// Together with AUTOUPDATE_CYCLES this splits a one-minute period into shorter ticks, so
        /// the timer can react every 5 seconds while slower work runs every 12th tick.
        /// </summary>
        private const int CLOCK_CYCLE_SEC = 5;
        private const int AUTOUPDATE_CYCLES = 12; //12 * 5 sec = 1 Minute

        #endregion

        /// <summary>
        /// Holds the calendar entry data the window works on; it is null until assigned.
        /// </summary>
        private CalEntryData _calEntryData;
        /// <summary>
        /// _allGroups is the full group list, _selGroups the subset currently chosen, and
        /// _lastSelectedGroup the most recent single pick.
        /// </summary>
        private List<Group> _allGroups;
        private List<Group> _selGroups;
        private Group _lastSelectedGroup;
        /// <summary>
        /// Month user controls, their view models and the group selector controls are each kept in
        /// an array, so their count is fixed when an array is created and changing it means
        /// allocating new arrays.
        /// </summary>
        private MonthCalendarUC[] _monthCalUCs;
        private MonthCalDataVM[] _monthCalDats;
        private GroupSelectorUC[] _groupSelectorUCs;

        /// <summary>
        /// Row selection state: the most recently selected row, the list of all selected rows, and
        /// the entries behind the selection.
        /// </summary>
        private CalRowVM _lastSelectedCalRow;
        private List<CalRowVM> _selectedCalRows;
        private List<Entry> _selEntries;

        /// <summary>
        /// Per-user setup values for the calendar.
        /// </summary>
        private CalUserSetup _calUserSetup;
        private CalendarTimeParams _calTimParams;           // The crnt time parameters: Year, month
        private CalendarTimeParams _HomeCal;              // "Home" time parameters

        /// <summary>
        /// A single shared width is stored here rather than per control, which only fits the layout
        /// where every month control is equally wide.
        /// </summary>
        private double _equalMonthUCWidth;                // width of all equally wide MonthCalUCs

        /// <summary>
        /// Lower bound for a month control's width.
        /// </summary>
        private double _monthUCMinWidth;                  // Min width of MonthCalUC
        private double _colWidthAtLastDragStart;          // For undo in case of cancel

        /// <summary>
        /// Static, so a single reference is shared by the whole application; it stays null until
        /// something assigns it, and code reading it must allow for that.
        /// </summary>
        public static CalendarWdw Current;

        /// <summary>
        /// A DispatcherTimer raises Tick on the window's dispatcher thread, so its handler can
        /// touch controls directly; _autoUpdateCycles counts ticks toward the AUTOUPDATE_CYCLES
        /// limit.
        /// </summary>
        DispatcherTimer _timer;
        int _autoUpdateCycles;

        #region Commands

        /// <summary>
        /// Static field initializers run in textual order when the type is first used, so every
        /// r.Current.Res call below runs once at that moment, and a language switch afterwards does
        /// not change the text of commands already created.
        /// </summary>
        private static RoutedUICommand _openGroupWdw = new RoutedUICommand
        (r.Current.Res("Str0160"), "OpenGroupWdw", typeof(CalendarWdw));
        /// <summary>
        /// The first constructor argument is the display text, the second the command name and the
        /// third the owner type; the name, not the text, distinguishes commands.
        /// </summary>
        private static RoutedUICommand _openCalFile = new RoutedUICommand
        (r.Current.Res("Str0161"), "OpenCalFile", typeof(CalendarWdw));
        private static RoutedUICommand _changeCalFile = new RoutedUICommand
        (r.Current.Res("Str0162"), "ChangeCalFile", typeof(CalendarWdw));
        private static RoutedUICommand _newEntry = new RoutedUICommand
        (r.Current.Res("Str0163"), "NewEntry", typeof(CalendarWdw));
        private static RoutedUICommand _editEntry = new RoutedUICommand
        (r.Current.Res("Str0164"), "EditEntry", typeof(CalendarWdw));
        private static RoutedUICommand _deleteEntry = new RoutedUICommand
        (r.Current.Res("Str0165"), "DeleteEntry", typeof(CalendarWdw));
        private static RoutedUICommand _deleteEntries = new RoutedUICommand
        (r.Current.Res("Str0166"), "DeleteEntries", typeof(CalendarWdw));
        private static RoutedUICommand _useTextmarker = new RoutedUICommand
        (r.Current.Res("Str0167"), "UseTextmarker", typeof(CalendarWdw));
        private static RoutedUICommand _setTextmarkerColor1 = new RoutedUICommand
        (r.Current.Res("Str0168"), "SetTextmarkerColor1", typeof(CalendarWdw));
        private static RoutedUICommand _setTextmarkerColor2 = new RoutedUICommand
        (r.Current.Res("Str0169"), "SetTextmarkerColor2", typeof(CalendarWdw));
        private static RoutedUICommand _setTextmarkerColor3 = new RoutedUICommand
        (r.Current.Res("Str0170"), "SetTextmarkerColor3", typeof(CalendarWdw));
        private static RoutedUICommand _setTextmarkerColor4 = new RoutedUICommand
        (r.Current.Res("Str0171"), "SetTextmarkerColor4", typeof(CalendarWdw));
        private static RoutedUICommand _setTextmarkerColor5 = new RoutedUICommand
        (r.Current.Res("Str0172"), "SetTextmarkerColor5", typeof(CalendarWdw));
        private static RoutedUICommand _deleteTextmarks = new RoutedUICommand
        (r.Current.Res("Str0173"), "DeleteTextmarks", typeof(CalendarWdw));
        private static RoutedUICommand _dayView = new RoutedUICommand
        (r.Current.Res("Str0174"), "DayView", typeof(CalendarWdw));
        /// <summary>
        /// Some keys here name menu items directly (such as "mniNewPrivGroup") while others use
        /// numbered string keys; both are resolved by the same Res lookup.
        /// </summary>
        private static RoutedUICommand _newGroup = new RoutedUICommand
        (r.Current.Res("mniNewPrivGroup"), "NewGroup", typeof(CalendarWdw));
        private static RoutedUICommand _newTerminGroup = new RoutedUICommand
        (r.Current.Res("Str0175"), "NewTerminGroup", typeof(CalendarWdw));
        private static RoutedUICommand _newBDGroup = new RoutedUICommand
        (r.Current.Res("Str0176"), "NewBDGroup", typeof(CalendarWdw));
        private static RoutedUICommand _renameGroupCmd = new RoutedUICommand
        (r.Current.Res("mniRenameGroup"), "RenameGroup", typeof(CalendarWdw));
        private static RoutedUICommand _groupAlarming = new RoutedUICommand
        (r.Current.Res("Str0178"), "GroupAlarming", typeof(CalendarWdw));
        private static RoutedUICommand _deletePrivGroup = new RoutedUICommand
        (r.Current.Res("Str0179"), "DeletePrivGroup", typeof(CalendarWdw));
        private static RoutedUICommand _publishGroup = new RoutedUICommand
        (r.Current.Res("mniPublishGroupFile"), "PublishGroup", typeof(CalendarWdw));
        private static RoutedUICommand _movePrivGroupToLeft = new RoutedUICommand
        (r.Current.Res("mniMakePrivGroupLeft"), "MovePrivGroupToLeft", typeof(CalendarWdw));
        private static RoutedUICommand _movePrivGroupToRight = new RoutedUICommand
        (r.Current.Res("mniMakePrivGroupRight"), "MovePrivGroupToRight", typeof(CalendarWdw));
        /// <summary>
        /// All six MarkAllEntriesOfGroupTM commands share the text key Str0184, so they show the
        /// same caption and differ only by their command names TM0 through TM5.
        /// </summary>
        private static RoutedUICommand _markAllEntriesOfGroupTM0 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM0", typeof(CalendarWdw));
        private static RoutedUICommand _markAllEntriesOfGroupTM1 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM1", typeof(CalendarWdw));
        private static RoutedUICommand _markAllEntriesOfGroupTM2 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM2", typeof(CalendarWdw));
        private static RoutedUICommand _markAllEntriesOfGroupTM3 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM3", typeof(CalendarWdw));
        private static RoutedUICommand _markAllEntriesOfGroupTM4 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM4", typeof(CalendarWdw));
        private static RoutedUICommand _markAllEntriesOfGroupTM5 = new RoutedUICommand
        (r.Current.Res("Str0184"), "MarkAllEntriesOfGroupTM5", typeof(CalendarWdw));
        private static RoutedUICommand _showThisGroupOnly = new RoutedUICommand
        (r.Current.Res("Str0190"), "ShowThisGroupOnly", typeof(CalendarWdw));
        private static RoutedUICommand _deaktivatePubGroup = new RoutedUICommand
        (r.Current.Res("Str0211"), "DeaktivatePubGroup", typeof(CalendarWdw));
        private static RoutedUICommand _delFromListPubGroup = new RoutedUICommand
        (r.Current.Res("Str0216"), "DeleteFromListPubGroup", typeof(CalendarWdw));
        private static RoutedUICommand _delRealPubGroup = new RoutedUICommand
        (r.Current.Res("Str0217"), "DeleteRealPubGroup", typeof(CalendarWdw));
        private static RoutedUICommand _loadPublicGroupFileFromDisk = new RoutedUICommand
        (r.Current.Res("mniLoadPublicGroupFileFromDisk"), "LoadPublicGroupFileFromDisk", typeof(CalendarWdw));
        private static RoutedUICommand _loadPublicGroupFileFromNet = new RoutedUICommand
        (r.Current.Res("mniLoadPublicGroupFileFromNet"), "LoadPublicGroupFileFromNet", typeof(CalendarWdw));
        private static RoutedUICommand _loadFromK1All = new RoutedUICommand
        (r.Current.Res("mniLoadK1AllEntries"), "LoadFromK1All", typeof(CalendarWdw));
        private static RoutedUICommand _loadFromK1Ferien = new RoutedUICommand
        (r.Current.Res("mniLoadK1FerienEntries"), "LoadFromK1Ferien", typeof(CalendarWdw));
        private static RoutedUICommand _loadFromK1Sport = new RoutedUICommand
        (r.Current.Res("mniLoadK1SportEntries"), "LoadFromK1Sport", typeof(CalendarWdw));
        private static RoutedUICommand _loadFromOutlookCalendar = new RoutedUICommand
        (r.Current.Res("mniLoadOutlookCalendar"), "LoadFromOutlookCalendar", typeof(CalendarWdw));
        private static RoutedUICommand _writeToOutlookCalendar = new RoutedUICommand
        (r.Current.Res("mniWriteToOutlookCalendar"), "WriteToOutlookCalendar", typeof(CalendarWdw));
        private static RoutedUICommand _makePublicGroupPrivate = new RoutedUICommand
        (r.Current.Res("mnicmMakePublicGroupPrivate"), "MakePublicGroupPrivate", typeof(CalendarWdw));
        private static RoutedUICommand _managePublicGroups = new RoutedUICommand
        (r.Current.Res("pubRemove"), "ManagePublicGroups", typeof(CalendarWdw));
        /// <summary>
        /// Str0175 and Str0176 are reused here for public-group moves, also for private "Termin"
        /// and "BD" group creation above and for view moves below, so those commands share
        /// captions.
        /// </summary>
        private static RoutedUICommand _movePublicGroupToLeft = new RoutedUICommand
        (r.Current.Res("Str0175"), "movePublicGroupToLeft", typeof(CalendarWdw));
        private static RoutedUICommand _movePublicGroupToRight = new RoutedUICommand
        (r.Current.Res("Str0176"), "movePublicGroupToRight", typeof(CalendarWdw));
        /// <summary>
        /// The command name here is "_groupFilter", with the leading underscore, unlike the other
        /// names.
        /// </summary>
        private static RoutedUICommand _groupFilter = new RoutedUICommand
        (r.Current.Res("mniSetGroupFilter"), "_groupFilter", typeof(CalendarWdw));
        private static RoutedUICommand _removeStdView = new RoutedUICommand
        (r.Current.Res("Std0001"), "RemoveStdView", typeof(CalendarWdw));
        private static RoutedUICommand _showAllStdViews = new RoutedUICommand
        (r.Current.Res("Std0000"), "ShowAllStdViews", typeof(CalendarWdw));
        private static RoutedUICommand _newView = new RoutedUICommand
        (r.Current.Res("Str0101"), "NewView", typeof(CalendarWdw));
        private static RoutedUICommand _renameView = new RoutedUICommand
        (r.Current.Res("Str0102"), "RenameView", typeof(CalendarWdw));
        private static RoutedUICommand _updateView = new RoutedUICommand
        (r.Current.Res("Str0103"), "UpdateView", typeof(CalendarWdw));
        private static RoutedUICommand _deleteView = new RoutedUICommand
        (r.Current.Res("Str0104"), "DeleteView", typeof(CalendarWdw));
        private static RoutedUICommand _moveToLeftView = new RoutedUICommand
        (r.Current.Res("Str0175"), "MoveToLeftView", typeof(CalendarWdw));
        private static RoutedUICommand _moveToRightView = new RoutedUICommand
        (r.Current.Res("Str0176"), "MoveToRightView", typeof(CalendarWdw));
        private static RoutedUICommand _checkAlarms = new RoutedUICommand
        (r.Current.Res("Str0185"), "CheckAlarms", typeof(CalendarWdw));
        private static RoutedUICommand _newShortTermReminder = new RoutedUICommand
        (r.Current.Res("Str0188"), "NewShortTermReminder", typeof(CalendarWdw));
        private static RoutedUICommand _newShortTermEntryReminder = new RoutedUICommand
        (r.Current.Res("Str0189"), "NewShortTermEntyReminder", typeof(CalendarWdw));
        private static RoutedUICommand _manageRemindersCmd = new RoutedUICommand
        (r.Current.Res("Str0188"), "ManageReminders", typeof(CalendarWdw));
        private static RoutedUICommand _languageSetupCmd = new RoutedUICommand
        (r.Current.Res("mniSetLanguage"), "LanguageSetup", typeof(CalendarWdw));
        private static RoutedUICommand _calendarOptionsCmd = new RoutedUICommand
        (r.Current.Res("mni0CalendarOptions"), "CalendarOptionsSetup", typeof(CalendarWdw));
        private static RoutedUICommand _colorSetupCmd = new RoutedUICommand
        (r.Current.Res("mniColorSetup"), "ColorSetup", typeof(CalendarWdw));
        /// <summary>
        /// Uses Str0216, the same key as _delFromListPubGroup, so both commands carry the same
        /// text.
        /// </summary>
        private static RoutedUICommand _checkVersionCmd = new RoutedUICommand
        (r.Current.Res("Str0216"), "CheckVersion", typeof(CalendarWdw));
        private static RoutedUICommand _refreshCalendarCmd = new RoutedUICommand
        (r.Current.Res("mniRefresh"), "RefreshCalendar", typeof(CalendarWdw));
        private static RoutedUICommand _printCmd = new RoutedUICommand
        (r.Current.Res("mniPrint"), "Print", typeof(CalendarWdw));
        private static RoutedUICommand _searchCmd = new RoutedUICommand
        (r.Current.Res("mniSearch"), "Search", typeof(CalendarWdw));
        private static RoutedUICommand _helpCmd = new RoutedUICommand
        (r.Current.Res("mniHelp"), "Help", typeof(CalendarWdw));
        private static RoutedUICommand _upgradeCmd = new RoutedUICommand
        (r.Current.Res("mniUpgrade"), "Upgrade", typeof(CalendarWdw));
        private static RoutedUICommand _importKeyFileCmd = new RoutedUICommand
        (r.Current.Res("mniImportKeyFile"), "ImportKeyFile", typeof(CalendarWdw));
        private static RoutedUICommand _buyRequestCmd = new RoutedUICommand
        (r.Current.Res("Str1251"), "BuyRequest", typeof(CalendarWdw));
        private static RoutedUICommand _aboutCmd = new RoutedUICommand
        (r.Current.Res("mniAbout"), "About", typeof(CalendarWdw));
        private static RoutedUICommand _goFwd1Cmd = new RoutedUICommand
        (r.Current.Res("Str0187"), "GoFwd1", typeof(CalendarWdw));
        /// <summary>
        /// The resource text is used as a composite format string: " 1/2 " fills its {0}
        /// placeholder for GoFwd2 and the number 12 fills it for GoFwd3. A text without {0} just
        /// drops the argument, while a placeholder such as {1} would make string.Format throw
        /// during type initialization.
        /// </summary>
        private static RoutedUICommand _goFwd2Cmd = new RoutedUICommand
        (string.Format(r.Current.Res("Str0187"), " 1/2 "), "GoFwd2", typeof(CalendarWdw));
        private static RoutedUICommand _goFwd3Cmd = new RoutedUICommand
        (string.Format(r.Current.Res("Str0187"), 12), "GoFwd3", typeof(CalendarWdw));
        /// <summary>
        /// The backward commands mirror the forward ones: Str0186 used as is for GoBwd1, and
        /// formatted with " 1/2 " and 12 for GoBwd2 and GoBwd3.
        /// </summary>
        private static RoutedUICommand _goBwd1Cmd = new RoutedUICommand
        (r.Current.Res("Str0186"), "GoBwd1", typeof(CalendarWdw));
        private static RoutedUICommand _goBwd2Cmd = new RoutedUICommand
        (string.Format(r.Current.Res("Str0186"), " 1/2 "), "GoBwd2", typeof(CalendarWdw));
        private static RoutedUICommand _goBwd3Cmd = new RoutedUICommand
        (string.Format(r.Current.Res("Str0186"), 12), "GoBwd3", typeof(CalendarWdw));
        private static RoutedUICommand _goHomeCmd = new RoutedUICommand
        (r.Current.Res("mnicmGoHome"), "GoHome", typeof(CalendarWdw));
        private static RoutedUICommand _normalizeColumnWidthCmd = new RoutedUICommand
        (r.Current.Res("mniNormalizeColWidth"), "NormalizeColumnWidth", typeof(CalendarWdw));
        private static RoutedUICommand _copyCmd = new RoutedUICommand
        (r.Current.Res("Str0193"), "Copy", typeof(CalendarWdw));
        private static RoutedUICommand _cutCmd = new RoutedUICommand
        (r.Current.Res("Str0194"), "Cut", typeof(CalendarWdw));
        private static RoutedUICommand _pasteCmd = new RoutedUICommand
        (r.Current.Res("Str0195"), "Paste", typeof(CalendarWdw));
        private static RoutedUICommand _reDoCmd = new RoutedUICommand
        (r.Current.Res("Str0196"), "ReDo", typeof(CalendarWdw));
        private static RoutedUICommand _selectAll = new RoutedUICommand
        (r.Current.Res("Str0203"), "SelectAll", typeof(CalendarWdw));
        private static RoutedUICommand _showSticker = new RoutedUICommand
        (r.Current.Res("Str0204"), "ShowSticker", typeof(CalendarWdw));
        /// <summary>
        /// Shows internal properties, per its existing note for debugging.
        /// </summary>
        private static RoutedUICommand _showInternalProps = new RoutedUICommand
        (r.Current.Res("mniShowInternalProps"), "ShowInternalProps", typeof(CalendarWdw));      // For debugging
        private static RoutedUICommand _createKeyFile = new RoutedUICommand
        (r.Current.Res("Str0214"), "CreateKeyFile", typeof(CalendarWdw));
        private static RoutedUICommand _deleteKeyFile = new RoutedUICommand
        (r.Current.Res("Str0215"), "DeleteKeyFile", typeof(CalendarWdw));
        /// <summary>
        /// Static like the commands, so one value is shared by every window instance; it starts as
        /// null.
        /// </summary>
        private static Group _renameGroup = null;     // Needed for CAN_EXECUTE (RenameGroup)

        // Instance Accesors for Commands
        public static RoutedUICommand OpenGroupWdw { get { return _openGroupWdw; } }
        /// <summary>
        /// Each accessor returns the same static instance on every read, so command bindings and
        /// handlers registered anywhere refer to one shared command object.
        /// </summary>
        public static RoutedUICommand OpenCalFile { get { return _openCalFile; } }
        public static RoutedUICommand ChangeCalFile { get { return _changeCalFile; } }
        public static RoutedUICommand NewEntry { get { return _newEntry; } }
        public static RoutedUICommand EditEntry { get { return _editEntry; } }
        public static RoutedUICommand DeleteEntry { get { return _deleteEntry; } }
        public static RoutedUICommand DeleteEntries { get { return _deleteEntries; } }
        public static RoutedUICommand UseTextmarker { get { return _useTextmarker; } }
        public static RoutedUICommand SetTextmarkerColor1 { get { return _setTextmarkerColor1; } }
        public static RoutedUICommand SetTextmarkerColor2 { get { return _setTextmarkerColor2; } }
        public static RoutedUICommand SetTextmarkerColor3 { get { return _setTextmarkerColor3; } }
        public static RoutedUICommand SetTextmarkerColor4 { get { return _setTextmarkerColor4; } }
        public static RoutedUICommand SetTextmarkerColor5 { get { return _setTextmarkerColor5; } }
        public static RoutedUICommand DeleteTextmarks { get { return _deleteTextmarks; } }
        public static RoutedUICommand DayView { get { return _dayView; } }
        public static RoutedUICommand NewGroup { get { return _newGroup; } }
        public static RoutedUICommand NewTerminGroup { get { return _newTerminGroup; } }
        public static RoutedUICommand NewBDGroup { get { return _newBDGroup; } }
        public static RoutedUICommand RenameGroup { get { return _renameGroupCmd; } }
        public static RoutedUICommand GroupAlarming { get { return _groupAlarming; } }
        public static RoutedUICommand DeletePrivGroup { get { return _deletePrivGroup; } }
        public static RoutedUICommand PublishGroup { get { return _publishGroup; } }
        public static RoutedUICommand MovePrivGroupToLeft { get { return _movePrivGroupToLeft; } }
        public static RoutedUICommand MovePrivGroupToRight { get { return _movePrivGroupToRight; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM0 { get { return _markAllEntriesOfGroupTM0; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM1 { get { return _markAllEntriesOfGroupTM1; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM2 { get { return _markAllEntriesOfGroupTM2; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM3 { get { return _markAllEntriesOfGroupTM3; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM4 { get { return _markAllEntriesOfGroupTM4; } }
        public static RoutedUICommand MarkAllEntriesOfGroupTM5 { get { return _markAllEntriesOfGroupTM5; } }
        public static RoutedUICommand ShowThisGroupOnly { get { return _showThisGroupOnly; } }
        public static RoutedUICommand DeaktivatePubGroup { get { return _deaktivatePubGroup; } }
        public static RoutedUICommand DelFromListPubGroup { get { return _delFromListPubGroup; } }
        public static RoutedUICommand DelRealPubGroup { get { return _delRealPubGroup; } }
        public static RoutedUICommand LoadPublicGroupFileFromDisk { get { return _loadPublicGroupFileFromDisk; } }
        public static RoutedUICommand LoadPublicGroupFileFromNet { get { return _loadPublicGroupFileFromNet; } }
        /// <summary>
        /// The K1 load accessors are listed in a different order from their fields, which makes no
        /// difference since each returns its own field.
        /// </summary>
        public static RoutedUICommand LoadFromK1Ferien { get { return _loadFromK1Ferien; } }
        public static RoutedUICommand LoadFromK1Sport { get { return _loadFromK1Sport; } }
        public static RoutedUICommand LoadFromOutlookCalendar { get { return _loadFromOutlookCalendar; } }
        public static RoutedUICommand WriteToOutlookCalendar { get { return _writeToOutlookCalendar; } }
        public static RoutedUICommand LoadFromK1All { get { return _loadFromK1All; } }
        public static RoutedUICommand MakePublicGroupPrivate { get { return _makePublicGroupPrivate; } }
        public static RoutedUICommand ManagePublicGroups { get { return _managePublicGroups; } }
        public static RoutedUICommand MovePublicGroupToLeft { get { return _movePublicGroupToLeft; } }
        public static RoutedUICommand MovePublicGroupToRight { get { return _movePublicGroupToRight; } }
        public static RoutedUICommand GroupFilter { get { return _groupFilter; } }
        public static RoutedUICommand RemoveStdView { get { return _removeStdView; } }
        public static RoutedUICommand ShowAllStdViews { get { return _showAllStdViews; } }
        public static RoutedUICommand NewView { get { return _newView; } }
        public static RoutedUICommand RenameView { get { return _renameView; } }
        public static RoutedUICommand UpdateView { get { return _updateView; } }
        public static RoutedUICommand DeleteView { get { return _deleteView; } }
        public static RoutedUICommand MoveToLeftView { get { return _moveToLeftView; } }
        public static RoutedUICommand MoveToRightView { get { return _moveToRightView; } }
        public static RoutedUICommand CheckAlarms { get { return _checkAlarms; } }
        public static RoutedUICommand NewShortTermReminder { get { return _newShortTermReminder; } }
        public static RoutedUICommand NewShortTermEntryReminder { get { return _newShortTermEntryReminder; } }
        /// <summary>
        /// Returns _manageRemindersCmd, which shares the Str0188 caption with NewShortTermReminder.
        /// </summary>
        public static RoutedUICommand ManageRemindersCmd { get { return _manageRemindersCmd; } }
        public static RoutedUICommand LanguageSetupCmd { get { return _languageSetupCmd; } }
        public static RoutedUICommand CalendarOptionsCmd { get { return _calendarOptionsCmd; } }
        public static RoutedUICommand ColorSetupCmd { get { return _colorSetupCmd; } }
        public static RoutedUICommand CheckVersionCmd { get { return _checkVersionCmd; } }
        public static RoutedUICommand RefreshCalendar { get { return _refreshCalendarCmd; } }
        public static RoutedUICommand PrintCmd { get { return _printCmd; } }
        public static RoutedUICommand SearchCmd { get { return _searchCmd; } }
        public static RoutedUICommand HelpCmd { get { return _helpCmd; } }
        public static RoutedUICommand UpgradeCmd { get { return _upgradeCmd; } }
        public static RoutedUICommand ImportKeyFileCmd { get { return _importKeyFileCmd; } }
        public static RoutedUICommand BuyRequestCmd { get { return _buyRequestCmd; } }
        public static RoutedUICommand AboutCmd { get { return _aboutCmd; } }
        public static RoutedUICommand GoFwd1Cmd { get { return _goFwd1Cmd; } }
        public static RoutedUICommand GoFwd2Cmd { get { return _goFwd2Cmd; } }
        public static RoutedUICommand GoFwd3Cmd { get { return _goFwd3Cmd; } }
        public static RoutedUICommand GoBwd1Cmd { get { return _goBwd1Cmd; } }
        public static RoutedUICommand GoBwd2Cmd { get { return _goBwd2Cmd; } }
        public static RoutedUICommand GoBwd3Cmd { get { return _goBwd3Cmd; } }
        public static RoutedUICommand GoHomeCmd { get { return _goHomeCmd; } }
        public static RoutedUICommand NormalizeColumnWidthCmd { get { return _normalizeColumnWidthCmd; } }
        public static RoutedUICommand CopyCmd { get { return _copyCmd; } }
        public static RoutedUICommand CutCmd { get { return _cutCmd; } }
        public static RoutedUICommand PasteCmd { get { return _pasteCmd; } }
        public static RoutedUICommand ReDoCmd { get { return _reDoCmd; } }
        public static RoutedUICommand SelectAll { get { return _selectAll; } }
        public static RoutedUICommand ShowSticker { get { return _showSticker; } }

        #endregion

        /// <summary>
        /// Flag for a click on the menu control panel.
        /// </summary>
        private bool _menuControlPanelClick;

        /// <summary>
        /// PrimaryScreenWidth is in device-independent units, not physical pixels: a 1920-pixel
        /// screen at 125 % scaling reports 1536, which is not above 1599, so the icons collapse.
        /// The value is read once per access and no change notification is raised, so a binding
        /// keeps the value it first read.
        /// </summary>
        public static Visibility ToolbarIconVisib { get { return SystemParameters.PrimaryScreenWidth > SMALL_SCREEN_WIDTH ? Visibility.Visible : Visibility.Collapsed; } }
        /// <summary>
        /// Visible only when the expiration status is Testing; Freeware or any other status
        /// collapses the item.
        /// </summary>
        public static Visibility BuyRequestMIVisibility
        { get {return ExpirationChecker.ExpireStatus == ExpirationChecker.ExpirationStatus.Testing ? Visibility.Visible : Visibility.Collapsed;} }
        public Visibility btnSaveAsViewVisibility { get { return Visibility.Visible; } } // Always shown
        /// <summary>
        /// The reverse case to BuyRequestMIVisibility: visible only for Freeware, collapsed for
        /// Testing and every other status.
        /// </summary>
        public static Visibility HelpUpgradeVisibility { get { return ExpirationChecker.ExpireStatus == ExpirationChecker.ExpirationStatus.Freeware ? Visibility.Visible : Visibility.Collapsed; } }
        /// <summary>
        /// When Global.ColorSetup is null the first colour, index 0, is used; otherwise the stored
        /// index is cast to int and used directly, so an index outside Consts.TextmarkerColors
        /// throws instead of falling back.
        /// </summary>
        public SolidColorBrush CurTextmarkerColor { get { return Global.ColorSetup != null ? Consts.TextmarkerColors[(int)Global.ColorSetup.CurTextmarkerColorIdx] : Consts.TextmarkerColors[0]; } }

        /// <summary>
        /// Exposes the field the window navigates with, not _HomeCal.
        /// </summary>
        public CalendarTimeParams CalTimParams { get { return _calTimParams; } }

        /// <summary>
        /// Starts as None, meaning no drag operation is allowed until a drag sets another effect;
        /// _dragStartCalRowVM records the row a drag began on.
        /// </summary>
        private DragDropEffects _dragDropEffects = DragDropEffects.None;
        private CalRowVM _dragStartCalRowVM;

        /// <summary>
        /// Radio mode flag.
        /// </summary>
        private bool _radioMode;

        /// <summary>
        /// Image controls held for a flag icon and a sticker icon.
        /// </summary>
        private Image _flagIcon;
        /// <summary>
        /// Two rows that mark the two ends of a selection range.
        /// </summary>
        private CalRowVM _selectionStartCalRow, _selectionEndCalRow;
        /// <summary>
        /// Set when the window closes for a language change, which lets closing logic tell that
        /// case apart from a normal close.
        /// </summary>
        private bool _windowCloseForLanguageChange;
        private Image _stickerIcon;
        /// <summary>
        /// References to dialogs and the sticker window, null until created.
        /// </summary>
        private NewOrEditEntryDlg _dlgNewOrEditEntry;
        private SearchStartDlg _dlgSearchStart;
        private StickerWdw _wdwSticker;

        /// <summary>
        /// Stored left and top window coordinates in WPF units.
        /// </summary>
        private double _wdwLeft;
        private double _wdwTop;
        /// <summary>
        /// _standardWidth holds the standard column width, and _differentColWidthMode marks whether
        /// columns may differ in width instead of sharing _equalMonthUCWidth.
        /// </summary>
        private double _standardWidth;
        private bool _differentColWidthMode;
        /// <summary>
        /// Whether the window is currently activated.
        /// </summary>
        private bool _isWindowActivated;
        /// <summary>
        /// First character typed for an entry.
        /// </summary>
        private string _firstEntryChar;
        private bool _rebuiltMonthCalUCs;
        /// <summary>
        /// A plain wrapper around _rebuiltMonthCalUCs; the setter raises no PropertyChanged, so
        /// bindings to it do not refresh when it changes.
        /// </summary>
        public bool RebuiltMonthCalUCs
        {
            get
            {
                return _rebuiltMonthCalUCs;
            }
            set
            {
                _rebuiltMonthCalUCs = value;
            }
        }

        /// <summary>
        /// Built from DateTime.Now on every read, so the text is current only at the moment of
        /// reading; a bound display updates only when PropertyChanged is raised for this property
        /// name.
        /// </summary>
        public string CurDateTimeText { get { return ApplUtil.CurDateTimeStr(DateTime.Now); } }

        /// <summary>
        /// Implements INotifyPropertyChanged: subscribers such as WPF bindings receive the name of
        /// a changed property when this event is raised, and a null name or empty string means all
        /// properties.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
