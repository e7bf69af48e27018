using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Utilities;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace Kalender1.Windows.ViewModel
{
  public class MonthCalDataVM
  {
    /// <summary>
    /// The days of the month 
    /// </summary>
    List<CalRowVM> _days;

    /// <summary>
    /// The month
    /// </summary>
    int _month;

    /// <summary>
    /// The year
    /// </summary>
    int _year;

    /// <summary>
    /// The first date of the month
    /// </summary>
    DateTime _firstOfMonth;



    public int Year
    {
      get { return _year; }
    }

    public int Month
    {
      get { return _month; }
    }

    public string MonthName
    {
      get { return Consts.MonthNames[_month - 1]; }
    }

    public string MonthShortName
    {
      get { return Consts.MonthShortNames[_month - 1]; }
    }

    public LinearGradientBrush HeaderBackground { get; private set; }

    public SolidColorBrush HeaderForeground { get; private set; }

    public List<CalRowVM> Days
    {
      get { return _days; }
    }

    public CalRowVM this[int i]
    {
      get { return _days[i]; }
    }

    // =============================
    // Members
    // =============================

    // Constructor
    public MonthCalDataVM(
      int pMonth,
      int pYear,
      List<Group> pSelectedGroups)
    {
      _month = pMonth;
      _year = pYear;
      _firstOfMonth = new DateTime(_year, _month, 1);
      _days = new List<CalRowVM>();

      HeaderForeground = Consts.HeaderFgColor;
      if (pYear == Global.Today.Year)
      {
        if (pMonth == Global.Today.Month && Global.ShowToday)
        {
          HeaderBackground = Consts.CurYearAndMonthHeaderBgLgb;
          HeaderForeground = Consts.CurYearAndMonthHeaderFgColor;
        }
        else
        {
          HeaderBackground = Consts.CurYearHeaderBgLgb;
        }
      }
      else
        HeaderBackground = Consts.NotCurYearHeaderBgLgb;

      TimeSpan tsOneDay = new TimeSpan(1, 0, 0, 0);
      DateTime dtWk = new DateTime(pYear, pMonth, 1);

      // Get dt of next full and new moon
      if (Global.BasicSetup.ShowMoonPhases)
      {
        CalRowVM.NextFullMoonDT = ApplUtil.NextFullMoonAfter(dtWk);
        CalRowVM.NextNewMoonDT = CalRowVM.NextFullMoonDT - Consts.SynodischerHalfMonatTS;
        if (CalRowVM.NextNewMoonDT < _firstOfMonth)
          CalRowVM.NextNewMoonDT += Consts.SynodischerMonatTS;
      }

      while (dtWk.Month == pMonth)
      {
        _days.Add(new CalRowVM(dtWk));
        dtWk += tsOneDay;
      }
    }

    /// <summary>
    /// Fills the days (of type CalRowVM) of this month with the appointments
    /// of each of the passed countries and groups
    /// </summary>
    public void FillInEntries(
      List<Group> pDisplayGroups,
      CalRowVM.EntryClearMode pEntryClearMode)
    {
      // Clear data
      this.Days.ForEach(cr => cr.ClearEntries(pEntryClearMode));

      // Collect different periods for all groups and countries
      List<Period> periods = new List<Period>();

      foreach (Group grp in pDisplayGroups)
      {
        ClearPeriods(periods);

        foreach (Entry ent in grp.Entries)
        {
          // Collect periods
          if (ent.IsBeginOfPeriod && ent.PartnerEntry != null)
          {
            #region In order to draw RoundedRects (in PeriodCounter col and header text), we need to find out from which
            // date to which date the periods must be drawn (even across month borders or year borders)

            periods.Add(new Period(ent.Date, ent.PartnerEntry.Date, ent.PeriodName, grp.GroupBgColorIdx));
            #endregion
          }

          DateTime entryDate = ent.Date;

          // If entry in a group is a birthday or other kind of appointment for each year
          // on 29.02., it is shown on 01.03. in years without that day.
          bool exemptSchalttag = grp.Kind != Group.Kinds.Birthday
            || ent.Date.Day != 29
            || ent.Date.Month != 2
            || (_month != 2 && _month != 3);
          if (!exemptSchalttag)
          {
            try
            {
              DateTime dateInCurYear = new DateTime(_year, ent.Date.Month, ent.Date.Day);
            }
            catch (Exception)
            {
              entryDate = new DateTime(ent.Date.Year, 3, 1);
            }
          }


          // Add it to matching day here
          if (entryDate.Date.Month != _month)
            continue;

          if (grp.Kind == Group.Kinds.Termin)
          {
            if (entryDate.Date.Year != _year)
              continue;
          }
          else
          {
            if (entryDate.Date.Year > _year)
              continue;
          }

          if (entryDate.Date.Day > _days.Count)
            continue;

          _days[entryDate.Date.Day - 1].AddEntry(ent);
        }
      }

      // Set Tooltip and calculate Backgr and Foregr of CalRowVMs
      bool isMonday = false;
      bool lastWasSaturday = true; // Determines Holiday
      foreach (CalRowVM cv in _days)
      {
        isMonday = cv.Date.DayOfWeek == DayOfWeek.Monday || !lastWasSaturday; // Ensure to get top line after whole weeken
        lastWasSaturday = cv.SetCalRowTextsAndColors(isMonday);

        // Set Period counts and color idx
        foreach (Period period in periods)
        {
          if (period.from == DateTime.MinValue)
            continue;
          if (cv.Date >= period.from.Date)
          {
            if (cv.Date <= period.to.Date)
            {
              cv.IsInPeriodCnt++;
              cv.AddPeriodColorIdx(period.bgColorIdx);
            }
          }
          if (cv.Date > period.from && cv.Date < period.to.Date)
          {
            cv.PeriodNames.Add(period.periodName);
          }
        }

        cv.ToolTipText = null;
      }
    }

    private void AddBeginPeriod(List<Period> pList, Period pPeriod)
    {
      bool nameFound = false;
      bool period_lastInList = false;
      int idx = -1;
      while (!nameFound && !period_lastInList)
      {
        period_lastInList = ++idx >= pList.Count;
        if (period_lastInList)
          break;
        nameFound = pList[idx].periodName == pPeriod.periodName && pList[idx].from == DateTime.MinValue;
        if (nameFound)
          continue;
      }
      if (!nameFound)
        pList.Add(pPeriod);
      else
      {
        pList[idx].from = pPeriod.from;
      }
    }

    private void AddEndPeriod(List<Period> pList, Period pPeriod)
    {
      bool nameFound = false;
      bool period_inList = false;
      int idx = -1;
      while (!nameFound && !period_inList)
      {
        period_inList = ++idx >= pList.Count;
        if (period_inList) break;
        else
          nameFound = pList[idx].periodName == pPeriod.periodName && pList[idx].to == DateTime.MinValue;
      }

      if (nameFound)
      {
        pList[idx].to = pPeriod.to;
      }
      else
      {
        idx = pList.Count;
        // Search for (i.e. the last) begin without end (i.e. from = DateTime.MinValue)
        period_inList = nameFound = false;
        while (!nameFound && !period_inList)
        {
          period_inList = --idx < 0;
          if (period_inList) break;
          else nameFound = pList[idx].to == DateTime.MinValue;
        }
        if (nameFound)
          // Not yet found a matchc return list with error - Cal will not work!
          pList[idx].to = pPeriod.to;
        else
          // No startpart of Period was in Periodlist!
          pList.Add(pPeriod); // Calendar will wrong work!
      }
    }

    /// <summary>
    /// Remove incomplete Periods from list, there are missing parts
    /// </summary>
    private void ClearPeriods(List<Period> pList)
    {
      if (pList.Count == 0)
        return;
      bool period_lastInList = false;
      int idx = 0;
      do
      {
        if (pList[idx].from == DateTime.MinValue || pList[idx].to == DateTime.MinValue)
        {
          // Remove from list
          pList.Remove(pList[idx]);
        }
        else idx++;
        period_lastInList = idx >= pList.Count;
      } while (!period_lastInList);
    }

    // ==========================
    //  INNER CLASS Period
    // ==========================

    /// <summary>
    /// Used for storing start and end dates of periods
    /// </summary>
    private class Period
    {
      public DateTime from;
      public DateTime to;
      public string periodName;
      public int bgColorIdx;

      public Period(
            DateTime pFrom,
            DateTime pTo,
            string pName,
            int pBgColorIdx)
      {
        from = pFrom;
        to = pTo;
        periodName = pName;
        bgColorIdx = pBgColorIdx;
      }

      public string toString()
      {
        return "From: " + from.ToString("d") + "  To " + to.ToString("d") + "  <" + periodName + ">";
      }
    }
  }
}
