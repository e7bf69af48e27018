using System;
using Kalender1.Entities;//Entryklasse
using Kalender1.Data;
using Kalender1.Utilities;

namespace Kalender1.Entities
{
  public class AlarmJob
  {
    #region FieldsAndEnums
    //-------------------
    /// <summary>
    /// Erkennungszeichen, dass wir eine TaskSchedEntry vor uns haben
    /// </summary>
    public static string IdStartString = TG.get("AlarmClock_TaskSchedEntry");
    /// <summary>
    /// Uhrzeit (Ticks) der zuletzt vergebenen ID
    /// </summary>
    private static long _lastIdTicks;
    /// <summary>
    /// Unterschiedliche Erinnerungstöne
    /// </summary>
    public enum RingToneEn
    {
      WindowsShort, WindowsLong, AlarmClock, None
    }

    public enum TimeChooseModeEn
    {
      Undef, Before, At, In
    }
    //-------------------
    #endregion

    #region Properties
    //-------------------
    public string ID { get; set; }
    //
    public string Text { get; set; }
    //
    public DateTime EventDT { get; set; }
    public DateTime RemindDT { get; set;  }
    //
    public Entry.IDStruct EntryId { get; set; }

    public RingToneEn RingTone { get; set; }
    //-------------------
    #endregion

    #region Construction
    //-------------------
    /// <summary>
    /// New instance of class
    /// </summary>
    /// <param name="pText">Inhalt der Meldung</param>
    /// <param name="pEventDT">Datum und Uhrzeit (DateTime) des Termins statt</param>
    /// <param name="pRemindDT">Datum und Uhrzeit (DateTime), wann die Meldung erinnert wird</param>
    public AlarmJob(string pText, DateTime pEventDT, DateTime pRemindDT)
    {
      ID = CreateReminderID();
      Text = pText; 
      EventDT = pEventDT;
      RemindDT = pRemindDT; 
      EntryId = new Entry.IDStruct(null);
      RingTone = Kalender1.Data.Global.BasicSetup.RingTone;
    }
    /// <summary>
    /// Erstellt ein Objekt mit Mitgliedern aus Parameterobjekt
    /// </summary>
    public AlarmJob(Entry pEn)
    {
      ID = CreateReminderID();
      Text = pEn.Name;
      EventDT = pEn.Date;
      RemindDT = EventDT;
      EntryId = new Entry.IDStruct(pEn);
      RingTone = Kalender1.Data.Global.BasicSetup.RingTone;
    }
    /// <summary>
    /// Leerer Konstruktor, Objektinitialisierer wird zum Setzen der Felder benutzt
    /// </summary>
    public AlarmJob()
    { 
    }
    //-------------------
    #endregion

    #region Methods
    //-------------------
    public override string ToString()
    {
      return "Meldung: " + this.Text + "> \n  Zeit: " + this.RemindDT.ToString("G");
    }
    /// <summary>
    /// Erzeugt eine ID Sting, der die Uhrzeit mit enthält; innerhalb eines Uhr-Takts zählt sie weiter.
    /// </summary>
    private static string CreateReminderID()
    {
      _lastIdTicks = Math.Max(DateTime.Now.Ticks, _lastIdTicks + 1);
      return IdStartString + _lastIdTicks.ToString() + "-";
    }
    //-------------------
    #endregion
  }
}
