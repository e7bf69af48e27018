using System;
using System.Collections.Generic;
using Kalender1.Entities;
using Kalender1.Utilities;
using System.Linq;

namespace Kalender1.Data
{
    public static class HdsOfYears
    {
        #region --------------------------------  private member   -------------------------------
        private static string _countryName;
    
        private static int _stateIdx;
        private static string _stateName;
        private static string _stateShortcut;


        private static HolidayDescr[] _hdDescr;
        private static List<HolLisOfAYear> _holDaysOfYears;
        private static List<int> _availableYears;

        private static DateTime _ES;        // EasterSunday as a base for all moveable holdays
        private static DateTime _Advent4;   // For that holides based to 4th Advent   
        #endregion                         --------------------------------
        #region --------------------------------  public properties --------------------------------
        public static string Countryname { get { return _countryName; } }
        public static string StateName { get { return _stateName; } }
        public static HolidayPriorityEn Priority { get; private set; }
        public static bool IsOk { get { return ErrorText == null || ErrorText.Length == 0; } }
        public static string ErrorText { get; private set; }
        #endregion                         -------------------------------
        #region --------------------------------  public methods --------------------------------
        /// <summary>
        /// Loads the expected holiday definitons incl. check of combination state/level
        /// </summary>
        /// <param name="pStateIdx">Index in the Array of available State names and short cut combination</param>
        /// <param name="pDetailLevel">Selected detail level</param>
        /// <returns>true if OK. otherwise false..</returns>
        public static bool SetHolidayDescriptions(int pStateIdx, HolidayDetailLevelEn pDetailLevel) {

            ErrorText = null;
            if (!CountryFileData.OK)
                return false;

            List<HolidayDescr> hLis = new List<HolidayDescr>();

            _countryName = CountryFileData.CountryName;
            _stateIdx = pStateIdx;

            if (_stateIdx >= CountryFileData.StateNames.Length) {
                ErrorText=TG.get("Wrong or no state index in setup file", _stateIdx.ToString()); // Wrong or no state index in setup file {0}
                _stateIdx = 0;
            }

            if (CountryFileData.StateNames.Length == 0) {
                ErrorText=TG.get("No states for country", _countryName); // No states for country ...{0}
                return false;
            }

            _stateName = CountryFileData.StateNames[_stateIdx];
            switch (pDetailLevel) {
                case HolidayDetailLevelEn.Low:    Priority = HolidayPriorityEn.High; break;
                case HolidayDetailLevelEn.Medium: Priority = HolidayPriorityEn.Medium; break;
                case HolidayDetailLevelEn.High:   Priority = HolidayPriorityEn.Low; break;
                default:                          Priority = HolidayPriorityEn.Medium; break;
            }

            _stateName = CountryFileData.StateNames[_stateIdx];
            _stateShortcut = CountryFileData.StateShortCuts[_stateIdx];

            foreach (var hdDescription in CountryFileData.HolidayDescriptions) {
                if (hdDescription.Priority > Priority) continue; // skipping definition with higer prio

                if (hdDescription.States == "-" || (hdDescription.States.StartsWith("!") && !hdDescription.States.Contains(_stateShortcut)) ||
                                                   (!hdDescription.States.StartsWith("!") && hdDescription.States.Contains(_stateShortcut))) {
                    hLis.Add(hdDescription);     // add only holidays which are valid for the given state an priority.
                }
            }
            _hdDescr = hLis.ToArray();

            bool valid = _hdDescr.Length > 0;
            if (!valid) ErrorText = TG.get("No holiday definitions found" );

            // clear current available year list in holiday calulcation (see GetHolidays(...)). We need it in case the holiday definitions will be changed.
            if (_availableYears == null) _availableYears = new List<int>();
            else _availableYears.Clear();

            if (_holDaysOfYears == null) _holDaysOfYears = new List<HolLisOfAYear>();
            else _holDaysOfYears.Clear();

            return valid;
        }
        /// <summary>
        /// Get all current holidays valid now and in future.
        /// </summary>
        /// <param name="pCheckDate">Date to be checkt</param>
        /// <returns>list of current holidays oder by priority. Higher prios first (false < true)</returns>
        public static List<Holiday> GetHolidays(DateTime pCheckDate) {
            int idx;
            HolLisOfAYear hLisOfAYear;

            idx = _availableYears.IndexOf(pCheckDate.Year);

            if (idx < 0) {  // status of year not yet exits
                hLisOfAYear = new HolLisOfAYear(CreateHolidaysOfYear(pCheckDate.Year));

                _holDaysOfYears.Add(hLisOfAYear);
                _availableYears.Add(pCheckDate.Year);
                idx = _availableYears.Count - 1;    // latest add a the end of list
            }

            // Search day and order by priority
            return _holDaysOfYears[idx].HDs.Where(r => r.Date == pCheckDate).OrderByDescending(r => r.IsFree).ToList();
        }
        #endregion                         --------------------------------
        #region --------------------------------  internal stuff --------------------------------

        // Short Class expandable to arbitrary priority classes
        private class HolLisOfAYear {
            public List<Holiday> HDs;

            public HolLisOfAYear(List<Holiday> pLis) {
                HDs = pLis;
            }
        }

        #region easteralgorhym
        // core algorithm for calculation of date
        private static List<Holiday> CreateHolidaysOfYear(int pYear) {

            List<Holiday> holLis = new List<Holiday>();

            
            // Some day are needed for refercec of additional ones.
            _ES = PrivoVan.Util.GetEasterSunday(pYear);   // Reference for calculation of all moveable kind.
            _Advent4 = Get4thAdvent(pYear);

            foreach (HolidayDescr hdds in _hdDescr ) {
                 holLis.Add(CreateHoliday(pYear, hdds));
            }

            return holLis;
        }
        // 
        private static Holiday CreateHoliday(int pYear, HolidayDescr pHdds) {
            string name = pHdds.Name;
            DateTime date = DateTime.MinValue;
            HolidayPriorityEn prio = pHdds.Priority;
            bool isFree = pHdds.IsFree;
           
            switch (pHdds.Modus) {
                 case HolidayDescr.ModusEn.FIX:
                    date = new DateTime(pYear, pHdds.Month, pHdds.Day);
                    break;

                case HolidayDescr.ModusEn.RES:
                    date = _ES.AddDays(pHdds.Day);
                    break;

                case HolidayDescr.ModusEn.R4A:
                    date = _Advent4.AddDays(pHdds.Day);
                    break;

                case HolidayDescr.ModusEn.WDM:      // like 11 (Monday), 1th month, e.g. Memorial day = last Monday in May
                    date = GetNthWeekdayOfMonth(pHdds.Day, pHdds.Month, pYear);
                    break;
                default:
                    break;
            }

            return new Holiday(name, date, isFree, prio);

        }

        /// <summary>
        /// Get I. Sunday after 1st full moon in spring  
        /// </summary>
        /// <param name="pYear">Year year to be determinedged</param>
        /// <returns></returns>
        public static DateTime GetEasterSunday(int pYear) {

            int IG = pYear % 19, i, j, k, l, n;     // make no sense to me, but how about my limited algebra skills..
            int century = pYear / 100;

            n = (century - century / 4 - (8 * century + 13) / 25 + 19 * IG + 15) % 30;
            l = n - n / 28 * (1 - 29 / (n + 1) * ((21 - IG) / 11));
            j = (pYear + pYear / 4 + l + 2 - century + century / 4) % 7;
            k = l - j;
            i = 3 + (k + 40) / 44;            //i = Monat
            k = k + 28 - (31 * (i / 4));      //k = Tag

            return new DateTime(pYear, i, k);
        }
        /// <summary>
        /// determinate fourth Advent from christmas day.
        /// </summary>
        /// <param name="pYear">Year used for calulcaion</param>
        /// <returns>Advent4 after christmas day</returns>

        private static DateTime Get4thAdvent(int pYear) {
            DateTime ChristmasDay = new DateTime(pYear, 12, 24);
            return ChristmasDay.AddDays(-((int)ChristmasDay.DayOfWeek));  // get nearest sunday
        }
 
        

        /// <summary>
        /// Method to determin special days like 1. Mo in Sep
        /// </summary>
        /// <param name="pDay">Tens digit: occurrence in month, units digit: day of week, e.g. 11 = 1st Monday in month</param>
        /// <param name="pMonth">pMonth</param>
        /// <param name="pYear">pYear</param>
        /// <returns>Nearest date </returns>
        private static DateTime GetNthWeekdayOfMonth(int pDay, int pMonth, int pYear) {

            int occurrence = pDay / 10;
            int iWochentag = pDay % 10;

            DateTime first = new DateTime(pYear, pMonth, 1);

            int diff = iWochentag - (int)first.DayOfWeek;
            if (diff < 0) diff += 7;
            DateTime calDate = first.AddDays(diff + (occurrence - 1) * 7);
            if (calDate.Month != pMonth ) calDate = calDate.AddDays(-7);
            return calDate;
        }

        # endregion

       #endregion
    }
}
