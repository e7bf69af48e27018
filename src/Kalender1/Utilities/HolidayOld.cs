using System;
namespace Kalender1.Utilities
{
  /// <summary>
  /// Entität: Ein Feiertag
  /// </summary>
  public class HolidayOld : IComparable<HolidayOld>
  {
    #region Fields
    //----------------
    private bool _isFix;
    //Flag, ist eine feste Datum. Datum ist errechnet.
    private DateTime _date;
    //Datum des Feiertags
    private string _name;
    //Name des Feiertags
    private bool _isFree;
    //Flag, ist ein freier Feiertag
    //----------------
    #endregion

    #region Construction
    //----------------
    public HolidayOld(bool isFix, DateTime datum, string name, bool isFree)
    {
      IsFix = isFix;
      Date = datum;
      Name = name;
      IsFree = isFree;
    }

    //----------------
    #endregion

    #region Properties (Fields)
    //----------------
    public string Name
    {
      get { return this._name; }
      set { this._name = value; }
    }

    public DateTime Date
    {
      get { return this._date; }
      set { this._date = value; }
    }

    public bool IsFix
    {
      get { return this._isFix; }
      set { this._isFix = value; }
    }

    public bool IsFree
    {
      get { return this._isFree; }
      set { this._isFree = value; }
    }
    //----------------
    #endregion

    #region CompareTo
    /// <summary>
    /// Implementation von IComparable in erster Linie um die Liste
    /// unserer Holidays sortieren zu können.
    /// </summary>
    public int CompareTo(HolidayOld other)
    {
      return this._date.Date.CompareTo(other._date.Date);
    }
    //----------------
    #endregion
  }//class

}
