using System.Linq;
using System.Windows;
using PrivoVan;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;

namespace Kalender1.Dialogs
{
    /// <summary>
    /// Neue private Gruppe anlegen: Name und Art. Sie wird hinter der aufrufenden Gruppe eingefügt.
    /// </summary>
    public partial class NewGroupDlg : Window
    {
        private CalEntryData _calEntryData;
        private Group _callingGroup;

        /// <summary>Die neue Gruppe, null bei Abbruch</summary>
        public Group Group { get; private set; }

        public NewGroupDlg(CalEntryData pCalEntryData, Group pCallingGroup, Group.Kinds pGroupKind)
        {
            InitializeComponent();
            _calEntryData = pCalEntryData;
            _callingGroup = pCallingGroup;
            tbxGroupName.ToolTip = TG.get("NGR_ttt_GroupName");
            rbnBirthday.IsChecked = pGroupKind == Group.Kinds.Birthday;
            rbnTermin.IsChecked = pGroupKind != Group.Kinds.Birthday;
            tbxGroupName.Focus();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            string name = tbxGroupName.Text.Trim();
            if (name == string.Empty)
            {
                tbxGroupName.Focus();
                return;
            }
            Group group = new Group(name, Group.Kinds.Termin);
            if (rbnBirthday.IsChecked == true) group.Kind = Group.Kinds.Birthday;   // sonst gibt "G: " vor dem Namen die Art
            if (_calEntryData.Groups.Any(g => g.Name == group.Name))   // die Kalenderdatei kennt die Gruppe am Namen
            {
                MsgBoxes.Warning(TG.get("Msg_WrnGroupAlreadyExists", group.NameWithPrefix), TG.get("Gen_Hint"));
                tbxGroupName.SelectAll();
                tbxGroupName.Focus();
                return;
            }

            // hinter der aufrufenden privaten Gruppe, sonst hinter der letzten privaten
            int idx = _callingGroup != null && !_callingGroup.IsPublic ? _calEntryData.Groups.IndexOf(_callingGroup) + 1 : 0;
            if (idx <= 0) idx = _calEntryData.CountPrivateGroups;
            _calEntryData.InsertGroup(idx, group);
            Group = group;
            DialogResult = true;
        }
    }
}
