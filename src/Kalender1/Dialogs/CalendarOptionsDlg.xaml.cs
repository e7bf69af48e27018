/*
 * Shows the stored calendar options in a dialog and writes the user's choices back into the same
 * CalendarOptions object. The constructor keeps a reference to the caller's options and makes the
 * dialog its own DataContext, so the read-only properties below supply the initial control states
 * through XAML bindings. Save stays disabled until an option is clicked. Saving copies the control
 * states into the shared options object and then persists them to XML.
 */
using System.Windows;
using Kalender1.Data;
using Kalender1.Handler;

namespace Kalender1.Dialogs
{
    /// <summary>
    /// Interaction logic for CalendarOptionsDlg.xaml
    /// </summary>
    public partial class CalendarOptionsDlg
    {
        #region private props

        /// <summary>
        /// The same instance the caller passed in, so the changes made by GetMaskData are visible
        /// to the caller even without reloading the XML.
        /// </summary>
        private CalendarOptions _calendarOptions;

        #endregion

        #region public props

        /// <summary>
        /// These getters only read the options object and serve as binding sources; the controls
        /// are written back to the object by GetMaskData, not through these properties.
        /// </summary>
        public bool AtComputerStart_DoStartCalendar
        {
            get { return _calendarOptions.AtComputerStart_DoStartCalendar;}
        }

        public bool AtComputerStart_DoRemind
        {
            get { return _calendarOptions.AtComputerStart_DoRemind;}
        }

        public bool AtProgramStart_DoRemind
        {
            get { return _calendarOptions.AtProgramStart_DoRemind; }
        }

        public bool Reminding_OnlyOnceADay
        {
            get { return _calendarOptions.Reminding_OnlyOnceADay; }
        }

        public bool Reminding_ShowEmptyMsgToo
        {
            get { return _calendarOptions.Reminding_ShowEmptyMsgToo; }
        }
        public bool TimeRange_Flexible
        {
            get { return _calendarOptions.TimeRange_Flexible;}
        }
        public bool TimeRange_SemiFix
        {
            get { return _calendarOptions.TimeRange_SemiFix;}
        }
        public bool TimeRange_Fix
        {
            get { return _calendarOptions.TimeRange_Fix; }
        }

        #endregion

        public CalendarOptionsDlg(CalendarOptions pCalSettings)
        {
            InitializeComponent();

            _calendarOptions = pCalSettings;
            btnSave.IsEnabled = false;
            // The bindings on the window resolve against this dialog's own properties, which
            // forward to _calendarOptions.
            this.DataContext = this;
        }

        #region event handlers

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Setting the last check date to the day before today makes Reminding.CheckAlarms
            // treat the last check as before today, so a once-a-day reminder runs again on its
            // next call even if it already ran today.
            Reminding.WriteLastAlarmCheckDate(Global.Today.AddDays(-1));

            // The controls must be copied into the options before SaveToXML, or the old values
            // would be saved.
            GetMaskData();
            _calendarOptions.SaveToXML();
            this.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void OptionClick(object sender, RoutedEventArgs e)
        {
            btnSave.IsEnabled = true;
        }   
        #endregion

        #region private methods

        /// <summary>
        /// Reading IsChecked.Value needs every checkbox and radio button to hold true or false; a
        /// null (indeterminate) state would make Value throw.
        /// </summary>
        private void GetMaskData()
        {
            _calendarOptions.AtComputerStart_DoStartCalendar = cbxAtCompStartDoStartCalendar.IsChecked.Value;
            _calendarOptions.AtComputerStart_DoRemind = cbxAtCompStartDoAlarming.IsChecked.Value;
            _calendarOptions.AtProgramStart_DoRemind = cbxAtProgramStartDoAlarming.IsChecked.Value;

            _calendarOptions.AtProgramStart_DoRemind = cbxAtProgramStartDoAlarming.IsChecked.Value;
            _calendarOptions.Reminding_OnlyOnceADay = cbxRemindingOnlyOnceADay.IsChecked.Value;
            _calendarOptions.Reminding_ShowEmptyMsgToo = cbxRemindingShowEmptyMsgToo.IsChecked.Value;
            // Each of the three time-range radio buttons is stored as its own flag, so exactly one
            // is true only if the radio buttons in the XAML form a single group.
            _calendarOptions.TimeRange_Flexible = rbnTimeRange_Flexible.IsChecked.Value;
            _calendarOptions.TimeRange_SemiFix = rbnTimeRange_SemiFix.IsChecked.Value;
            _calendarOptions.TimeRange_Fix = rbnTimeRange_Fix.IsChecked.Value;
        }
#endregion

    }
}
