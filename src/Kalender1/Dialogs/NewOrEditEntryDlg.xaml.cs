/*
 * Shows one entry's group, name, date text and comment. On OK it builds a single line in the
 * calendar-file format and has EntryFileLineParser turn that line into an Entry. The public
 * constructors all end in the private one, which decides between new, editable and read-only and
 * sets the controls to match. For one half of a period, the partner's date is joined in so the
 * parser sees the whole period, and the matching half is then taken back out. The dialog only
 * reports Entry, Entries and EntryDeleted; the caller changes the data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.Utilities;

namespace Kalender1.Dialogs
{
    /// <summary>
    /// Neuer Eintrag bzw. Eintrag ändern/löschen. Die Eingaben werden nach den Regeln der
    /// Kalenderdatei (EntryFileLineParser) gelesen; die Daten ändert der Aufrufer.
    /// </summary>
    public partial class NewOrEditEntryDlg : Window
    {
        /// <summary>
        /// The original entry is kept to reach its period partner and to carry over its alarm level
        /// and textmarker.
        /// </summary>
        private Entry _origEntry;
        private bool _isNew;
        private bool _readOnly;

        /// <summary>Der neue bzw. geänderte Eintrag, null bei Abbruch, Löschen oder nur Ansicht</summary>
        public Entry Entry { get; private set; }
        /// <summary>Die neuen Einträge</summary>
        public List<Entry> Entries { get; private set; }
        public bool EntryDeleted { get; private set; }

        // Neuer Eintrag
        public NewOrEditEntryDlg(Entry pEntry, CalEntryData pCalEntryData)
            : this(pEntry, pCalEntryData, true) { }

        // Eintrag ändern, bei nicht beschreibbarer Gruppe nur ansehen
        public NewOrEditEntryDlg(Entry pEntry, CalEntryData pCalEntryData, DaySelectionKind pDaySelKind, bool pReadOnly)
            : this(pEntry, pCalEntryData, false, pReadOnly) { }

        // Gruppenfenster: ein vorhandener Eintrag bleibt in seiner Gruppe, bei nicht beschreibbarer Gruppe nur ansehen
        public NewOrEditEntryDlg(Entry pEntry, CalEntryData pCalEntryData, bool pIsNew)
            : this(pEntry, pCalEntryData, pIsNew, !pIsNew && !pEntry.Group.IsWritable)
        {
            // This runs after the private constructor and overrides its setting, so an existing
            // entry opened from the group window cannot change group even when it is writable.
            if (!pIsNew) cbxGroup.IsEnabled = false;
        }

        private NewOrEditEntryDlg(Entry pEntry, CalEntryData pCalEntryData, bool pIsNew, bool pReadOnly)
        {
            InitializeComponent();
            _origEntry = pEntry;
            _isNew = pIsNew;
            _readOnly = pReadOnly;
            Title = TG.get(pIsNew ? "Cmd_NewEntry" : "Cmd_EditEntry").Replace("_", "");

            cbxGroup.ToolTip = HelpTexts.GroupTTT;
            tbxName.ToolTip = HelpTexts.NameTTT;
            tbxDateTime.ToolTip = HelpTexts.DateTimeTTT;
            tbxComment.ToolTip = HelpTexts.CommentTTT;

            // Auswahl: die beschreibbaren Gruppen des Kalenders
            List<Group> groups = pCalEntryData.Groups.Where(g => g.IsWritable).ToList();
            // A non-writable group is added at the top so SelectedItem can still show the entry's
            // own group.
            if (!groups.Contains(pEntry.Group)) groups.Insert(0, pEntry.Group);
            cbxGroup.ItemsSource = groups;
            cbxGroup.SelectedItem = pEntry.Group;

            tbxName.Text = pEntry.Name;
            tbxDateTime.Text = GetDateTimeText(pEntry);
            // Comments are stored with NewLineTag instead of line breaks; the tag is turned back
            // into breaks here and reversed on OK.
            tbxComment.Text = pEntry.Comment != null ? pEntry.Comment.Replace(EntryFileLineParser.NewLineTag, Environment.NewLine) : string.Empty;

            // Die Hälfte eines Zeitraums bleibt in ihrer Gruppe
            cbxGroup.IsEnabled = !pReadOnly && !IsPeriodPart(pEntry);
            tbxName.IsReadOnly = tbxDateTime.IsReadOnly = tbxComment.IsReadOnly = pReadOnly;
            // In read-only mode neither Delete nor Cancel is shown, and OK only closes the dialog.
            btnDelete.Visibility = (pIsNew || pReadOnly) ? Visibility.Collapsed : Visibility.Visible;
            btnCancel.Visibility = pReadOnly ? Visibility.Collapsed : Visibility.Visible;

            tbxName.CaretIndex = tbxName.Text.Length;
            (pIsNew ? tbxName : tbxDateTime).Focus();
        }

        private static bool IsPeriodPart(Entry pEntry)
        {
            // A begin or end flag without a partner entry is treated as an ordinary entry.
            return (pEntry.IsBeginOfPeriod || pEntry.IsEndOfPeriod) && pEntry.PartnerEntry != null;
        }

        // Datum wie in der Kalenderdatei: "17.10.2013 16:30", "24.06.13 - 12.07.13"
        private static string GetDateTimeText(Entry pEntry)
        {
            string text = pEntry.Date.ToShortDateString();
            if (pEntry.HasTime) text += " " + pEntry.Date.ToShortTimeString();
            if (pEntry.ToDate != DateTime.MinValue)
            {
                text += " - " + pEntry.ToDate.ToShortDateString();
                // An end time is printed only when ToDate's seconds equal 1. Otherwise only the
                // end date appears, e.g. "24.06.13 - 12.07.13".
                if (pEntry.ToDate.Second == 1) text += " " + pEntry.ToDate.ToShortTimeString();
            }
            return text;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            // The read-only close leaves DialogResult unset and Entry null.
            if (_readOnly)
            {
                Close();
                return;
            }
            Group group = cbxGroup.SelectedItem as Group;
            string name = tbxName.Text.Trim();
            // Only birthday entries need a name; other entries may have an empty one.
            if (group.Kind == Group.Kinds.Birthday && name == string.Empty)
            {
                ShowError(TG.get("Noee_msg_NameMissing"), tbxName);
                return;
            }

            // Eine Zeile der Kalenderdatei bilden und vom Parser lesen lassen
            string dateTime = tbxDateTime.Text.Trim();
            // Hälfte eines Zeitraums: mit dem Datum des Partners als Zeitraum lesen (Ende nicht vor Anfang)
            bool periodPart = !_isNew && IsPeriodPart(_origEntry) && dateTime != string.Empty;
            // Example: a begin half changed to 20.06.2013 with partner end 12.07.2013 is parsed as
            // "20.06.2013 - 12.07.2013".
            if (periodPart)
                dateTime = _origEntry.IsBeginOfPeriod ? dateTime + " - " + GetDateTimeText(_origEntry.PartnerEntry)
                                                      : GetDateTimeText(_origEntry.PartnerEntry) + " - " + dateTime;
            // Birthday lines put the name first; all other lines put the date first.
            string line = group.Kind == Group.Kinds.Birthday ? name + " " + dateTime : dateTime + " " + name;
            // "\r\n" is replaced before "\n"; in the other order a stray "\r" would stay in front
            // of each tag.
            string comment = tbxComment.Text.Trim().Replace("\r\n", EntryFileLineParser.NewLineTag).Replace("\n", EntryFileLineParser.NewLineTag);
            if (comment != string.Empty) line += " " + EntryFileLineParser.CommentTag + comment;

            // The parser is reset before every parse so an earlier Error text does not carry over.
            EntryFileLineParser.Init(null);
            // An empty date text skips parsing and goes straight to the error below.
            Entry entry = dateTime == string.Empty ? null : EntryFileLineParser.ParseEntryLine(line, group);
            if (entry == null)
            {
                // The parser's own message is preferred; the general date message is only the
                // fallback.
                ShowError(!string.IsNullOrEmpty(EntryFileLineParser.Error) ? EntryFileLineParser.Error : TG.get("Noee_msg_DateTimeWrong"), tbxDateTime);
                return;
            }

            // If the parser produced a period, the half that was edited is taken from it:
            // FromEntry for a begin, ToEntry for an end.
            if (periodPart && entry.ToDate != DateTime.MinValue)
                entry = _origEntry.IsBeginOfPeriod ? entry.FromEntry() : entry.ToEntry();
            if (!_isNew)
            {
                entry.AlarmLevel = _origEntry.AlarmLevel;
                entry.TextmarkerValue = _origEntry.TextmarkerValue;
            }
            Entry = entry;
            Entries = new List<Entry> { entry };
            DialogResult = true;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            EntryDeleted = true;
            // Delete also ends with DialogResult false, as Cancel does, so the caller must read
            // EntryDeleted to tell the two apart.
            DialogResult = false;
        }

        private void ShowError(string pText, System.Windows.Controls.TextBox pTbx)
        {
            MsgBoxes.Warning(pText, TG.get("Gen_Hint"));
            // The faulty text is selected so the next keystroke replaces it.
            pTbx.SelectAll();
            pTbx.Focus();
        }
    }
}
