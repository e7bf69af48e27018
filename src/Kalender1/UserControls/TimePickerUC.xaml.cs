/*
 * Shows a list box of the 96 quarter-hour times of a day, from 00:00 to 23:45. _timeSpans is kept
 * index-parallel to the list items, so SelectedTS maps the selected row back to its TimeSpan.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using PrivoVan;

namespace Kalender1.UserControls {
    /// <summary>
    /// Interaction logic for TimePickerUC.xaml
    /// </summary>
    public partial class TimePickerUC : UserControl {
        List<TimeSpan> _timeSpans;
        List<ListBoxItem> _lbis;
        /// <summary>
        /// TimeSpan.MinValue stands for no selection, since SelectedIndex is -1 then.
        /// </summary>
        public TimeSpan SelectedTS { get { return lbxTimes.SelectedIndex > -1 ? _timeSpans[lbxTimes.SelectedIndex] : TimeSpan.MinValue; } }

        public TimePickerUC() {
            InitializeComponent();
            TimeSpan ts = new TimeSpan(0, 0, 0);
            TimeSpan delta = new TimeSpan(0, 15,0);

            _timeSpans = new List<TimeSpan>();
            _lbis = new List<ListBoxItem>();

            // 96 steps of 15 minutes cover exactly 24 hours, so 24:00 itself is never added.
            for (int i = 0; i < 96; i++) {

                _timeSpans.Add(ts);
                _lbis.Add(TimeSpanToLbi(ts));
                ts=ts.Add(delta);

            }
            lbxTimes.ItemsSource = _lbis;
        }

        private void lbxTimes_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e) {

        }

        ListBoxItem TimeSpanToLbi(TimeSpan pTs) {
            return new ListBoxItem() { Content = Util.TimeSpanString(pTs) };
        }

    }
}
