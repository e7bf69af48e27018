/*
 * Builds and caches, per year, a list of German holidays and notable days, and answers date
 * lookups against it. The private constructor fills the list with fixed-date days, days offset
 * from Easter Sunday (computed with Gauss's formula), days offset from the fourth Advent, the two
 * clock-change Sundays, and six days whose free-day flag depends on the static state index.
 * Instances are obtained only through the two GetInstance overloads: one keeps a single instance
 * that is swapped when the year changes, the other keeps one instance per year in a static list.
 * Setting StateIndex empties both caches, because the state index is read only at construction
 * time; the static GetHoliday and GetHolidays lookups go through the list cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kalender1.Utilities
{
  public class HolidaysOfYear
  {
    #region Fields
    //----------------
    private static HolidaysOfYear _Instance;
    /// <summary>
    /// Cache for GetInstance(int, int) holding one instance per year; created on first use and
    /// emptied by the StateIndex setter.
    /// </summary>
    private static List<HolidaysOfYear> _InstanceList;
    /// <summary>
    /// All entries for the year in insertion order: fixed days first, then movable days, then the
    /// state-specific ones. Lookups that stop at the first match depend on this order.
    /// </summary>
    private List<HolidayOld> _holidays;
    /// <summary>
    /// Backing value for HolidayYear; every date helper below builds its dates from it.
    /// </summary>
    private int _year;
    /// <summary>
    /// Static and read by every constructor call, so each instance built after it is set uses that
    /// state; values 0 to 15 select a case in the constructor, and any other value adds no
    /// state-specific days.
    /// </summary>
    private static int _stateIndex;

    //----------------
    #endregion

    #region Properties & Indexers
    //----------------
    public int HolidayYear
    {
      get { return _year; }
      // Changing the year after construction does not rebuild the list, whose dates stay in the
      // year given to the constructor; both caches match instances by this value.
      set { _year = value; }
    }

    /// <summary>
    /// Statische Eigenschaft zur Bestimmung des Bundeslandes, als Index.
    /// </summary>
    /// <remarks>
    /// ! Vorsicht: Beim Setzen des Feldes wird die Instanzliste gelöscht,
    /// d.h. sie wird neu aufgebaut.
    /// </remarks>
    public static int StateIndex
    {
      get { return _stateIndex; }
      // Both caches are dropped before storing the new index so that the next GetInstance call
      // builds fresh lists with the new state's flags; without this, cached years would keep the
      // previous state's IsFree values.
      set
      {
        if (_InstanceList != null)
          _InstanceList.Clear();
        _Instance = null;
        _stateIndex = value;
      }
    }


    public List<HolidayOld> Holidays
    {
      // Returns the live list, so a caller that modifies it changes the cached instance seen by
      // every later lookup for that year.
      get { return _holidays; }
    }


    /// <summary>
    /// Instanzfeld 
    /// </summary>
    public List<HolidayOld> FixHolidays
    {
      // FindAll builds a new list on each call; filtering by IsFix puts the calendar-dated entries
      // here, including fixed state days such as 6 January.
      get { return _holidays.FindAll(f => f.IsFix); }
    }
    /// <summary>
    /// Instanzfeld 
    /// </summary>
    public List<HolidayOld> FlexHolidays
    {
      // Complement of FixHolidays: the Easter-based, Advent-based, Mother's Day, clock-change,
      // Fronleichnam and Buß- und Bettag entries.
      get { return _holidays.FindAll(f => !f.IsFix); }
    }

    //----------------
    #endregion

    #region Construction
    //----------------
    /// <summary>
    /// Trick mit dem privaten Konstruktor, 
    /// der Kosntruktor wird nicht explizit aufgerufen, 
    /// sondern immer nur implizit über
    /// die öffenntliche, statische Methode GetInstance(year)
    /// Er soll nur vorhanden sein, damit der Default-Konstruktor nicht
    /// aufgerufen wird !
    /// </summary>
    public static HolidaysOfYear GetInstance(int pYear)
    {
      // A new instance is made on first use or when the requested year differs; asking alternately
      // for 2023 and 2024 rebuilds the list each time, since only one year is held here.
      if ((_Instance == null) || (pYear != _Instance.HolidayYear))
      {
        _Instance = new HolidaysOfYear(pYear);
        return _Instance;
      }
      else
        return _Instance;
    }
    /// <summary>
    /// Liste von Objekten erstellen, für Jahr und BundesLand
    /// von jedem Jahr nur eine einzige Instanz erzeugen
    /// </summary>
    public static HolidaysOfYear GetInstance(int pYear, int pStateIndex)
    {
      if (_InstanceList == null)
        _InstanceList = new List<HolidaysOfYear>();
      // Linear search that matches on year only; the state used by a found instance is whatever
      // _stateIndex held when it was built.
      foreach (HolidaysOfYear h in _InstanceList)
      {
        if (h.HolidayYear == pYear)
        {
          return h;
        }
      }
      // On a miss the new instance is remembered, so later lookups for the same year reuse this
      // list.
      HolidaysOfYear holidays = new HolidaysOfYear(pYear);
      _InstanceList.Add(holidays);
      return holidays;
    }

    //----------------
    #endregion

    #region Methods
    public static HolidayOld GetHoliday(DateTime pDt)
    {
      // Stays null when no entry falls on the given day.
      HolidayOld retValue = null;
      // Goes through the per-year list cache with the current static state index.
      HolidaysOfYear holidaysOfYear = GetInstance(pDt.Year, _stateIndex);

      foreach (HolidayOld holiday in holidaysOfYear.Holidays)
      {
        // Compares month and day only, ignoring the time of day; the cached instance already
        // belongs to the year of pDt.
        if (holiday.Date.Month == pDt.Month && holiday.Date.Day == pDt.Day)
        {
          // Only the first match in list order is returned. In 2008 Easter Sunday is 23 March, so
          // Christi Himmelfahrt (+39) lands on 1 May; Tag der Arbeit was added earlier and is the
          // one returned.
          retValue = holiday;
          break;
        }
      }
      return retValue;
    }

    public static List<HolidayOld> GetHolidays(DateTime pDt)
    {
      HolidaysOfYear holidaysOfYear = GetInstance(pDt.Year, _stateIndex);
      // Unlike GetHoliday, returns every entry on that day (both entries in the 2008 example) and
      // an empty list rather than null when there is none.
      return holidaysOfYear.Holidays.Where(
        h => h.Date.Month == pDt.Month && h.Date.Day == pDt.Day)
        .ToList();
    }

    /// <summary>
    /// Prüft, ob Datum im Array if "_holidays" vorhanden ist.
    /// </summary>
    /// <remarks>
    /// Nicht beachtet wird die jeweilige Uhrzeit, es wird immer
    /// mit "00:00:00" verglichen, da die Memberliste immer mit 
    /// FormatDate() erstellt wird.
    /// </remarks>
    public bool IsHoliday(DateTime value)
    {
      // Comparing the Date parts ignores the time of day on both sides; true when at least one
      // entry falls on that calendar day.
      return (_holidays.Find(f => f.Date.Date == value.Date) != null);
    }
    /// <summary>
    /// Name des Feiertags der als Parameter übergeben wurde
    /// </summary>
    public HolidayOld GetHolidayName(DateTime value)
    {
      // Returns the first matching entry in list order, or null when Find finds none.
      return _holidays.Find(f => f.Date.Date == value.Date);
    }

    /// <summary>
    /// Privater Konstruktor vom Typ X
    /// </summary>
    private HolidaysOfYear(int pYear)
    {
      // The year must be stored before any helper runs, because the Easter, Advent, Mother's Day
      // and clock-change calculations all read _year.
      HolidayYear = pYear;

      this._holidays = new List<HolidayOld>();
      // Fixed-date entries; the first argument marks them as IsFix, the last says whether the day
      // is free.
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 1), "Neujahr", true));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 2, 14), "Valentinstag", false));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 5, 1), "Tag der Arbeit", true));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 3), "Tag d. Deutschen Einheit", true));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 11), "Martinstag", false));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 12, 24), "Heiligabend", false));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 12, 25), "1. Weihnachtsfeiertag", true));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 12, 26), "2. Weihnachtsfeiertag", true));
      this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 12, 31), "Silvester", false));

      /*
       * Liegen nach den Feiertagen, die bereits auf einen ganz bestimmten Tag  
       * in diesem Jahr fixiert sind. Sie hängen von der Berechnung des 
       * Ostersonntags ab. Von diesem aus kann der Rosenmontag als 48, der 
       * Karfreitag 2 Tage vorher und der Ostermontag einen Tag nach dem Ostersonntag 
       * errechnet werden. Dasselbe gilt für Christi Himmelfart (39 Tage nach Ostersonntag), 
       * dem Pfingstsonntag (49 Tage und Pfingstmontag (50 Tage) nach Ostersonnntag
       */
      DateTime osterSonntag = GetOsterSonntag();
      // Movable days as offsets from Easter Sunday. For 2024 (Easter 31 March): Rosenmontag 12
      // February, Karfreitag 29 March, Ostermontag 1 April, Christi Himmelfahrt 9 May,
      // Pfingstsonntag 19 May, Pfingstmontag 20 May.
      this._holidays.Add(new HolidayOld(false, osterSonntag, "Ostersonntag", true));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(-48), "Rosenmontag", false));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(-2), "Karfreitag", true));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(1), "Ostermontag", true));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(39), "Christi Himmelfahrt", true));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(49), "Pfingstsonntag", true));
      this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(50), "Pfingstmontag", true));
      this._holidays.Add(new HolidayOld(false, GetMuttertag(), "Mutttertag", false));

      // The following entries count back in whole weeks from the fourth Advent: for 2024 (22
      // December) Volkstrauertag is 17 November, Totensonntag 24 November and the Advent Sundays
      // 1, 8, 15 and 22 December.
      DateTime fourthAdvent = Get4thAdvent();
      this._holidays.Add(new HolidayOld(false, fourthAdvent.AddDays(-35), "Volkstrauertag", false));
      this._holidays.Add(new HolidayOld(false, fourthAdvent.AddDays(-28), "Totensonntag", false));
      this._holidays.Add(new HolidayOld(false, fourthAdvent.AddDays(-21), "1. Advent", false));
      this._holidays.Add(new HolidayOld(false, fourthAdvent.AddDays(-14), "2. Advent", false));
      this._holidays.Add(new HolidayOld(false, fourthAdvent.AddDays(-7), "3. Advent", false));
      this._holidays.Add(new HolidayOld(false, fourthAdvent, "4. Advent", false));
      
      // The clock-change Sundays are computed, so they are stored with IsFix false.
      this._holidays.Add(new HolidayOld(false, GetDaylightSavingTimeBegin(), "Anfang Sommerzeit", false));
      this._holidays.Add(new HolidayOld(false, GetDaylightSavingTimeEnd(), "Ende Sommerzeit", false));

      /*
       * Die restlichen Feiertage des Landes werden angehaengt
       */
      switch (_stateIndex)
      {
        //Custom    
        case 0:
          // Each case adds the same six days on the same dates; the cases differ only in the last
          // argument, the free-day flag. Fronleichnam is Easter Sunday plus 60 days, 30 May in
          // 2024.
          _holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", true));
          _holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          _holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          _holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          _holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", true));
          // Buß- und Bettag is computed, so it is added with IsFix false and appears in
          // FlexHolidays.
          _holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;
        //
        //Baden-Württemberg
        case 1:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", true));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", true));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Bayern
        case 2:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Berlin
        case 3:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Brandenburg
        case 4:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Bremen
        case 5:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Hamburg
        case 6:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Hessen
        case 7:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Mecklenburg-Vorpommern
        case 8:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Niedersachsen
        case 9:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", true));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Nordrhein-Westfalen
        case 10:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", true));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Rheinland-Pfalz
        case 11:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", true));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Saarland
        case 12:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", true));
          break;

        //Sachsen
        case 13:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", true));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Sachsen-Anhalt
        case 14:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;

        //Schleswig-Holstein
        case 15:
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 1, 6), "Heilige Drei Könige", false));
          this._holidays.Add(new HolidayOld(false, osterSonntag.AddDays(60), "Fronleichnam", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 8, 15), "Mariä Himmelfahrt", false));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 10, 31), "Reformationstag", true));
          this._holidays.Add(new HolidayOld(true, new DateTime(pYear, 11, 1), "Allerheiligen ", false));
          this._holidays.Add(new HolidayOld(false, GetBussUndBettag(), "Buß- und Bettag", false));
          break;
      }//switch

      return;
    }

    /// <summary>
    /// Berechnet den Ostersonntag nach der Gauss'schen Formel
    /// </summary>
    private DateTime GetOsterSonntag()
    {
      // Gauss's Easter computation for the Gregorian calendar, using integer division throughout.
      // Traced for 2024: a = 10, c = 20, b = (20 - 5 - 6 + 190 + 15) % 30 = 4, f = 4 because b /
      // 28 is 0, d = (2024 + 506 + 4 + 2 - 20 + 5) % 7 = 1, e = 3.
      int a = this._year % 19;
      int b;
      int c = this._year / 100;
      b = (c - (c / 4) - ((8 * c + 13) / 25) + (19 * a) + 15) % 30;
      int d;
      int e;
      // f equals b except in two cases: b = 29 gives 28, and b = 28 with a greater than 10 gives
      // 27.
      int f = b - (b / 28) * (1 - (29 / (b + 1)) * ((21 - a) / 11));

      d = (_year + (_year / 4) + f + 2 - c + (c / 4)) % 7;
      e = f - d;

      // month is 3 while e + 40 stays below 44 (e at most 3), otherwise 4; day then subtracts 31
      // for April. With e = 3 for 2024: month 3, day 3 + 28 = 31, giving 31 March.
      int month = 3 + ((e + 40) / 44);
      int day = e + 28 - 31 * (month / 4);
      return new DateTime(_year, month, day);
    }

    /// <summary>
    /// Der Buß- und Bettag ist der letzte Mittwoch vor dem 23. November
    /// </summary>
    private DateTime GetBussUndBettag()
    {
      // Starting at 16 November and moving forward 0 to 6 days to the next Wednesday (DayOfWeek 3)
      // yields the Wednesday within 16 to 22 November. 2024: 16 November is a Saturday (6), (3 - 6
      // + 7) % 7 = 4, giving 20 November.
      DateTime dt = new DateTime(this._year, 11, 16);
      return dt.AddDays((3 - (int)dt.DayOfWeek + 7) % 7);
    }

    private DateTime Get4thAdvent()
    {
      DateTime christmasEveDate = new DateTime(this._year, 12, 24);
      // Going back DayOfWeek days (Sunday is 0) lands on the Sunday on or before 24 December,
      // which is 24 December itself when that is a Sunday. 2024: a Tuesday (2), so 22 December.
      return christmasEveDate.AddDays(-(int)christmasEveDate.DayOfWeek);
    }

    /// <summary>
    /// Der 2. Sonntag des Monats Mai
    /// </summary>
    private DateTime GetMuttertag()
    {
      DateTime first = new DateTime(this._year, 5, 1);
      // The modulo step reaches the first Sunday on or after 1 May, and the added 7 the second.
      // 2024: 1 May is a Wednesday (3), (0 - 3 + 7) % 7 = 4 gives 5 May, plus 7 gives 12 May.
      return first.AddDays((0 - (int)first.DayOfWeek + 7) % 7 + 7);
    }

    /// <summary>
    /// Zeitumstellung auf Sommerzeit, letzter Sonntag im März
    /// </summary>
    private DateTime GetDaylightSavingTimeBegin()
    {
      DateTime march31 = new DateTime(_year, 3, 31);
      // Subtracting DayOfWeek from 31 March gives the last Sunday of March; in 2024 31 March is
      // itself a Sunday, so the offset is 0.
      return march31.AddDays(-(int)march31.DayOfWeek);
    }

    private DateTime GetDaylightSavingTimeEnd()
    {
      DateTime oct31 = new DateTime(_year, 10, 31);
      // Same rule for the last Sunday of October: 31 October 2024 is a Thursday (4), giving 27
      // October.
      return oct31.AddDays(-(int)oct31.DayOfWeek);
    }

    #endregion
  }
}
