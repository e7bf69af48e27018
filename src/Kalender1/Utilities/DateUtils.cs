/*
 * Computes a calendar week and the year it belongs to for a date. One method uses the current
 * culture's calendar rules; the other uses a day-number calculation. Both correct the year when
 * week 1 falls in December or week 52/53 falls in January.
 */
using System;
using System.Globalization;

namespace Kalender1.Utilities
{
    public class DateUtils
    {
        public class CalendarWeek
        {
            public int Year; 
            public int Week;

            public CalendarWeek(int year, int week)
            {
                Year = year;
                Week = week;
            }
        }

        /// <summary>
        /// The culture's week rule and first day of week decide the numbering, so results differ
        /// between cultures.
        /// </summary>
        public static CalendarWeek GetCalendarWeek(DateTime date)
        {
            CultureInfo ciCurr = CultureInfo.CurrentCulture;
            Calendar c = ciCurr.Calendar;

            int week = c.GetWeekOfYear(date, ciCurr.DateTimeFormat.CalendarWeekRule, ciCurr.DateTimeFormat.FirstDayOfWeek);
            // A week above 52 is checked one week later. If that later day is in week 2, the date
            // lies in week 1 of the next year. date keeps the later value, so the year below is
            // taken from it.
            if (week > 52)
            {   // Check another day of the same week
                date = date.AddDays(7);
                int w = c.GetWeekOfYear(date, ciCurr.DateTimeFormat.CalendarWeekRule, ciCurr.DateTimeFormat.FirstDayOfWeek);
                if (w == 2)
                    week = 1;
            }

            int year = date.Year;
            // For example, 30 December in week 1 is counted in the following year.
            if (week == 1 && date.Month == 12)  //  Sonderfall Kalendarw. 1 gehört zum Folgejahr
                year++;
            if (week >= 52 && date.Month == 1)  //  Sonderfall Kalendarw. 52 UND 53 gehören zum Vorjahr
                year--;

            return new CalendarWeek(year, week);
        }

        public static CalendarWeek GetGermanCalendarWeek(DateTime date)
        {
            // These lines compute the Julian day number of the date from the standard Gregorian
            // conversion.
            double a = Math.Floor((14d - date.Month) / 12d);
            double y = date.Year + 4800 - a;
            double m = date.Month + 12 * a - 3;

            double jd = date.Day +
                        Math.Floor((153 * m + 2) / 5) +
                        365 * y +
                        Math.Floor(y / 4) -
                        Math.Floor(y / 100) +
                        Math.Floor(y / 400) -
                        32045;

            double d4 = (jd + 31741 - (jd % 7)) % 146097 % 36524 % 1461;
            double L = Math.Floor(d4 / 1460);
            double d1 = ((d4 - L) % 365) + L;
            // The week is the day offset d1 divided by 7, plus 1, so offsets 0 to 6 give week 1.
            int week = (int)Math.Floor(d1 / 7) + 1;

            int year = date.Year;
            if (week == 1 && date.Month == 12)  //  Sonderfall Kalendarw. 1 gehört zum Folgejahr
                year++;
            if (week >= 52 && date.Month == 1)  //  Sonderfall Kalendarw. 52 UND 53 gehören zum Vorjahr
                year--;

            return new CalendarWeek(year, week);
        }
    }
}
