/*
 * A popup holding a list of every time of day in 5-minute steps, 288 entries from 00:00 to 23:55,
 * with full and half hours emphasized. It also marks the next 5-minute boundary after the moment
 * the picker was created. Items and their TimeSpans are kept in two parallel lists, so SelectedTS
 * maps the list's selected index back to a time. Releasing the left mouse button anywhere in the
 * popup closes it, and ScrollToTime positions the list around a given hour.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Effects;

namespace Kalender1.Utilities {
  public class TimePicker : Popup {

    private const int HeightProzScreen = 40; // HöhenParameter ist Prozent des gesamt Bildschirms
    private const Int32 IntervalMinutes = 5; // Anzeigeintervall in Minuten Z.B. 5
    private ListBox lbxTimes;
    private List<TimeSpan> _timeSpans;
    private List<ListBoxItem> _lbis = null;
    private TimeSpan _nextFullItvl;

    /// <summary>
    /// TimeSpan.MinValue is returned when nothing is selected.
    /// </summary>
    public TimeSpan SelectedTS { get { return lbxTimes.SelectedIndex > -1 ? _timeSpans[lbxTimes.SelectedIndex] : TimeSpan.MinValue; } }
    private SolidColorBrush Fg30 = new SolidColorBrush(Color.FromRgb(96, 96, 96));
    private SolidColorBrush Bg00 = new SolidColorBrush(Color.FromRgb(192, 192, 192));
    /// <summary>
    /// The current time is captured once per instance, so the highlighted time does not move while
    /// the popup stays open.
    /// </summary>
    private DateTime _now = DateTime.Now;

    public TimePicker(double pMaxHeight) {
      this.BeginInit();
      lbxTimes = new ListBox();
      lbxTimes.BeginInit();

      TimeSpan ts = new TimeSpan(0, 0, 0);
      TimeSpan incrTS = TimeSpan.FromMinutes(IntervalMinutes);
      int curHourMinutes = (int)_now.TimeOfDay.TotalMinutes;
      // The minute of the day is rounded up to the next multiple of 5; for example 13:07 gives
      // 787, (787+4)/5*5 = 790, which is 13:10. Seconds are truncated first, so 13:10:40 stays at
      // 13:10, and anything after 23:55 wraps to 00:00.
      int nextMinutes = ((curHourMinutes + IntervalMinutes - 1) / IntervalMinutes) * IntervalMinutes;
      if (nextMinutes >= (60 * 24)) {
        nextMinutes -= 24 * 60;
      }
      // This must be set before the loop, because TimeSpanToLbi compares each item against it.
      _nextFullItvl = TimeSpan.FromMinutes(nextMinutes);
      
      _timeSpans = new List<TimeSpan>();
      _lbis = new List<ListBoxItem>();
      
      // 12 items per hour match the 5-minute interval, so index i corresponds to i*5 minutes.
      for (int i = 0; i < 12 * 24; i++) {
        _lbis.Add(TimeSpanToLbi(ts));
        _timeSpans.Add(ts);
        ts = ts.Add(incrTS);
      }

      lbxTimes.ItemsSource = _lbis;
      Child = lbxTimes;
      this.MaxHeight = pMaxHeight;
      this.MouseLeftButtonUp +=new System.Windows.Input.MouseButtonEventHandler(TimePicker_MouseLeftButtonUp);


      lbxTimes.EndInit();
      this.EndInit();
    }
    /// <summary>
    /// The default height is 40% of the primary screen height; for example a 1080-pixel screen
    /// gives 432.
    /// </summary>
    public TimePicker() : this (SystemParameters.PrimaryScreenHeight * HeightProzScreen / 100) { }

    public void ScrollToTime(TimeSpan pTs) { // scrollt zu dem Listboxitem, dessen Wert zur relevanten Planzeit davor liegt
      // For 09:40 the target is 10:00 at index 120. At 23:xx adding an hour gives one day, so
      // 23:00 is used instead.
      TimeSpan exactTime = new TimeSpan(pTs.Hours, 0, 0);
      TimeSpan offsTime = exactTime + new TimeSpan(1, 0, 0); // eine um eins höher rein weil beim Scroll auf die ObenKlammer zugegriffen wird
      int idx = _timeSpans.IndexOf(offsTime.Days > 0 ? exactTime : offsTime); // 24:00 gibt es nicht, dann 23:00
      if (idx > -1) {
        ListBoxItem lbiMeasure = lbxTimes.Items[0] as ListBoxItem;
        lbiMeasure.Measure(new Size(1000, 1000));
        if (lbiMeasure != null && lbiMeasure.DesiredSize.Height > 0) {
          // Half of the items that fit in MaxHeight are added to the index. With 432 and 16-pixel
          // items, count is 27, (int)27/2 = 13, so idx becomes 133, clamped to the last index 287.
          double count = this.MaxHeight / lbiMeasure.DesiredSize.Height;
          idx += (int) count/2;
          if (idx >= lbxTimes.Items.Count) {
            idx = lbxTimes.Items.Count - 1;
          }
        }
        lbxTimes.ScrollIntoView(_lbis[idx]);
      }
    }

    void TimePicker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
      this.IsOpen = false;
    }

    private void lbxTimes_MouseLeftButtonUp(object sender, MouseButtonEventArgs e) {
    }

    /// <summary>
    /// Full and half hours are bold, and full hours get the gray background. The next interval is
    /// drawn blue, which takes precedence over the gray foreground of half hours.
    /// </summary>
    private ListBoxItem TimeSpanToLbi(TimeSpan pTs) {
      ListBoxItem lbi = new ListBoxItem();
      TextBlock t = new TextBlock();
      t.Text = PrivoVan.Util.HourMinuteStr(pTs) + " ";
      t.FontSize = 10;
      t.FontWeight = pTs.Minutes % 30 == 0 ? FontWeights.Bold : FontWeights.Normal;
      t.Foreground = pTs == _nextFullItvl ? Brushes.Blue : pTs.Minutes == 30 ? Fg30 : Brushes.Black;
      t.Background = pTs.Minutes == 0 ? Bg00 : Brushes.Transparent;
      lbi.Content = t;
      return lbi;
    }

  }
}
