/*
 * Lets the user set a group's reminder: either no reminding, or a number of days before each date.
 * The constructor takes the current level from the group, or from its public-group info, and sets
 * the radio buttons and day text from it. Save is enabled by any edit, validates the day count,
 * and writes the level into the group's AlarmLevel. The caller can read Saved and UpdateAllEntries
 * after the dialog closes.
 */
using System.Windows;
using PrivoVan;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.Utilities;

namespace Kalender1.Windows
{
    public partial class GroupRemindingDlg : Window
    {
        #region private props
        private Group _group;
        #endregion

        #region public props

        public string GroupName
        {
            get { return "\"" + _group.Name + "\"";}
        }

        public string TextCntDaysBefore { get; set; }

        public bool Saved { get; set; }

        /// <summary>
        /// Offered only for private groups. It stays unchecked and hidden for public ones.
        /// </summary>
        public bool UpdateAllEntries
        {
            get
            {
                return cbxUpdateAllEntries.IsChecked.Value;
            }
        }
        #endregion

        public GroupRemindingDlg(Group pGroup)
        {
            InitializeComponent();
            _group = pGroup;
            // Public groups keep their level in PublGrFiInfo, so that is what is shown for them.
            int groupAlarmLevel = !_group.IsPublic ? _group.AlarmLevel : _group.PublGrFiInfo.AlarmLevel;
            rbnNoAlarming.IsChecked = (groupAlarmLevel == 
                                       Reminding.LevelNever);
            // True for levels 0 and up. For LevelNotSet (-1), neither radio button is checked.
            rbnDoAlarming.IsChecked = (groupAlarmLevel >
                                       Reminding.LevelNotSet);
            // Negative levels show an empty text box rather than -1 or -2.
            TextCntDaysBefore = groupAlarmLevel >= 0 ? groupAlarmLevel.ToString() : string.Empty;
            if (!pGroup.IsPublic)
            {
                cbxUpdateAllEntries.Visibility = Visibility.Visible;
                cbxUpdateAllEntries.IsChecked = true;
            }
            else
            { 
                cbxUpdateAllEntries.Visibility = Visibility.Collapsed;
                cbxUpdateAllEntries.IsChecked = false;
            }
            

            // Saved becomes true only after a save that passes validation.
            Saved = false;
            btnSave.IsEnabled = false;
            this.DataContext = this;
        }

        private void btnSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // On invalid input the dialog stays open with Saved false, so the user can correct the
            // value.
            if (GetMaskData())
            {
                Saved = true;
                this.Close();
            }
        }

        private void btnCancel_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Moves the user straight into the day count with the old value selected, so typing
        /// replaces it.
        /// </summary>
        private void rbnDoReminding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnSave.IsEnabled = true;
            if (rbnDoAlarming.IsChecked.Value)
            {
                tbxCntDaysBefore.SelectAll();
                tbxCntDaysBefore.Focus();
            }
        }

        private void rbnNoReminding_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            btnSave.IsEnabled = true;
        }

        /// <summary>
        /// Typing a day count implies reminding, so focusing the box selects the reminding option.
        /// </summary>
        private void tbxCntDaysBefore_GotFocus(object sender, System.Windows.RoutedEventArgs e)
        {
            rbnDoAlarming.IsChecked = true;
            btnSave.IsEnabled = true;
        }

        #region private methods

        /// <summary>
        /// Returns false only when reminding is selected and the day count is invalid. It writes to
        /// _group.AlarmLevel in both branches.
        /// </summary>
        private bool GetMaskData()
        {
            bool ok = true;
            int dayCnt;
            if (rbnNoAlarming.IsChecked.Value)
            {
                _group.AlarmLevel = Reminding.LevelNever;
                ok = true;
            }
            else
            {
                // int.MinValue is treated as "not a number".
                dayCnt = Util.TextBoxToInt(tbxCntDaysBefore);
                // Accepts 0 to MaxDayCnt inclusive. Example: "40" or "abc" shows the warning and
                // keeps the group unchanged, while "0" means reminding on the day itself.
                if (dayCnt == int.MinValue || dayCnt < 0 || dayCnt > Reminding.MaxDayCnt)
                {
                    ApplUtil.WarningMsgBox("Anzahl Tage muss zwischen 0 und " + Reminding.MaxDayCnt.ToString() + " liegen !", "Hinweis"); 
                    ok = false;
                }
                else
                {
                    _group.AlarmLevel = dayCnt;
                }
            }
            return ok;
        }
        #endregion
    }
}
