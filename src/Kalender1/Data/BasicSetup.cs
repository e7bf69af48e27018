/*
 * Holds the program's user settings: language, country and state for holidays, holiday detail
 * level, moon phases, alarm defaults, proxy, Outlook import options and a special-entry file path.
 * It persists them as XML at Global.BasicSetupFilePath. The constructor fills in defaults.
 * LoadFromXML reads the file through Util.ReadFromXML, falls back to a freshly saved default
 * object when nothing comes back, forces the language and then applies the proxy. SaveToXML writes
 * the current instance and reports the outcome through the static ErrorText, which all instances
 * share. Clone and Equals walk the same property set, so a clone compares equal until one of its
 * properties changes.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using PrivoVan;
using Kalender1.Entities;
using Kalender1.Utilities;
using HolidayDetailLevelEn = Kalender1.Entities.HolidayDetailLevelEn;


namespace Kalender1.Data
{
   /// <summary>
   /// The public read/write properties are what System.Xml.Serialization writes and reads back. The
   /// XmlIgnore marks keep the TimeSpan views out of the file, so the tick fields carry those
   /// values.
   /// </summary>
   public class BasicSetup
   {
      // ----------------  public constants  ---------------
      public const int OutlookDaysBack_MIN = 0;
      /// <summary>
      /// These are the allowed ranges for the Outlook day window: 0 to 365 days back and 0 to 3650
      /// days forward. The OL_DaysBack and OL_DaysForw setters store any value without checking
      /// against them.
      /// </summary>
      public const int OutlookDaysBack_MAX = 365;
      public const int OutlookDaysForw_MIN = 0;
      public const int OutlookDaysForw_MAX = 10 * 365;

      // ----------------  private fields  ---------------
      private const bool OK    = true;
      private const bool ERROR = false;

      private string                 strLanguage;
      private string                 strCountryShort;
      private int                    intState;
      private HolidayDetailLevelEn   detailLevel;
      private bool                   showMoonPhases;

      private AlarmJob.RingToneEn        ringTune;
      private AlarmJob.TimeChooseModeEn  chooseMode;
      /// <summary>
      /// Reminder times are kept as raw TimeSpan ticks so they serialize as plain numbers. RemindAt
      /// and RemindIn convert to and from these fields.
      /// </summary>
      private long                       reminderAtTicks;
      private long                       reminderInTicks;

      private string proxyNodeName;
      /// <summary>
      /// The constructor sets an empty node name and port -1 as the default when no proxy is
      /// configured.
      /// </summary>
      private int    proxyPortNr;

      private string  shortTermText;

      private bool    outlookLoadMainCal;
      private bool    outlookLoadSubCalendars;
      private string  outlookSubCalendarsFilter;
      private int     outlookDaysBack;
      private int     outlookDaysForw;
      private string  outlookGroupName;
      private bool    outlookNoBirthdays;
      private bool    outlookBirthdaysOnly;
      private bool    outlookNoPivates;
      private bool    outlookPrivateOnly;
      private string  outlookCategories;
      private bool    outlookLoadAtProgramStart;

      private string  specialEntryFilePath;


      // ---------------  public properties  ------------------
      public string Language
      {
         get { return strLanguage; }
         set { strLanguage = value; }
      }

      public string CountryShortcut
      {
         get { return strCountryShort; }
         set { strCountryShort = value; }
      }

      public int StateIndex
      {
         get { return intState; }
         set { intState = value; }
      }

      public HolidayDetailLevelEn DetailLevel
      {
         get { return detailLevel; }
         set { detailLevel = value; }
      }

      public bool ShowMoonPhases
      {
         get { return showMoonPhases; }
         set { showMoonPhases = value; }
      }

      public AlarmJob.RingToneEn RingTone
      {
         get { return ringTune;}
         set { ringTune = value; }
      }

      public AlarmJob.TimeChooseModeEn TimeChooseMode
      {
         get { return chooseMode; }
         set { chooseMode = value; }
      }

      public long RemindAtTicks
      {
         get { return reminderAtTicks; }
         set { reminderAtTicks = value; }
      }

      /// <summary>
      /// This is not serialized. It rebuilds a TimeSpan from RemindAtTicks on each get, and its
      /// setter writes the ticks back, so both views always agree.
      /// </summary>
      [XmlIgnore]
      public TimeSpan RemindAt
      {
         get { return new TimeSpan(RemindAtTicks); }
         set { RemindAtTicks = value.Ticks; }
      }

      public long RemindInTicks
      {
         get { return reminderInTicks; }
         set { reminderInTicks = value; }
      }

      /// <summary>
      /// It mirrors RemindAt for the relative reminder delay and round-trips through RemindInTicks.
      /// </summary>
      [XmlIgnore]
      public TimeSpan RemindIn
      {
         get { return new TimeSpan(RemindInTicks); }
         set { RemindInTicks = value.Ticks; }
      }

      public string ProxyNodeName
      {
         get { return proxyNodeName; }
         set { proxyNodeName = value; }
      }

      public int ProxyPortNr
      {
         get { return proxyPortNr; }
         set { proxyPortNr = value; }
      }

      public string ShorttermReminderText
      {
         get { return shortTermText; }
         set { shortTermText = value; }
      }



      public bool OL_LoadMainCal
      {
         get { return outlookLoadMainCal; }
         set
         {
            outlookLoadMainCal = value;
         }
      }

      public bool OL_LoadSubCals
      {
         get { return outlookLoadSubCalendars; }
         set { outlookLoadSubCalendars = value; }
      }

      public string OL_SubCalsFilter
      {
         get { return outlookSubCalendarsFilter; }
         set { outlookSubCalendarsFilter = value; }
      }

      public int OL_DaysBack
      {
         get { return outlookDaysBack;  }
         set { outlookDaysBack = value; }
      }

      public int OL_DaysForw
      {
         get { return outlookDaysForw; }
         set { outlookDaysForw = value; }
      }

      public string OL_GroupName
      {
         get { return outlookGroupName; }
         set { outlookGroupName = value; }
      }

      public bool OL_BirthdaysOnly
      {
         get { return outlookBirthdaysOnly; }
         set { outlookBirthdaysOnly = value; }
      }

      public bool OL_NoBirthdays
      {
         get { return outlookNoBirthdays; }
         set { outlookNoBirthdays = value; }
      }

      public bool OL_PrivateOnly
      {
         get { return outlookPrivateOnly; }
         set { outlookPrivateOnly = value; }
      }

      public bool OL_NoPivates
      {
         get { return outlookNoPivates; }
         set { outlookNoPivates = value; }
      }

      public string OL_Categories
      {
         get { return outlookCategories; }
         set { outlookCategories = value; }
      }


      public bool OL_LoadAtProgramStart
      {
         get { return outlookLoadAtProgramStart; }
         set { outlookLoadAtProgramStart = value; }
      }

      public string SpecialEntryFilePath
      {
         get { return specialEntryFilePath; }
         set { specialEntryFilePath = value; }
      }

      /// <summary>
      /// This is static, so it holds the text of the most recent SaveToXML on any instance. It is
      /// empty after a successful save.
      /// </summary>
      public static string ErrorText { get; set; }



      // -------------  Constructor  -------------
      public BasicSetup()
      {
         const string defaultLanguage = "de";
     
         // "de" is used when Global.LANGUAGES contains it; otherwise the first configured language
         // is used.
         Language              = Global.LANGUAGES.Contains(defaultLanguage) ? defaultLanguage : Global.LANGUAGES[0];
         // The holiday region defaults to the first country short name and that country's state
         // index 0.
         CountryShortcut       = Global.COUNTRY_SHORTNAMES[0];
         StateIndex            = 0;
         DetailLevel           = HolidayDetailLevelEn.High;
         ShowMoonPhases        = true;

         proxyNodeName         = "";
         proxyPortNr           = -1;

         // outlook
         outlookLoadSubCalendars = outlookLoadMainCal = true;
         outlookSubCalendarsFilter = null;
         outlookLoadAtProgramStart = false;
         outlookDaysBack           = 31;
         // The default Outlook window spans 31 days back and 365 days forward, the latter taken
         // from OutlookDaysBack_MAX.
         outlookDaysForw           = OutlookDaysBack_MAX;
         outlookGroupName          = "Outlook";
         outlookCategories         = null;
         outlookNoBirthdays = outlookBirthdaysOnly = outlookNoPivates  = outlookPrivateOnly  = false;

         SpecialEntryFilePath = string.Empty;

         // AlarmJob
         RingTone = AlarmJob.RingToneEn.AlarmClock;
         // 12:00 is stored as 12 × 3,600 × 10,000,000 = 432,000,000,000 ticks, and the 30-minute
         // delay below as 18,000,000,000 ticks.
         RemindAt = new TimeSpan(12, 0, 0);
         RemindIn = new TimeSpan(0, 30, 0);
         TimeChooseMode = AlarmJob.TimeChooseModeEn.At;
         // The default short-term reminder message is looked up through TG under the key
         // AlarmJobNew_DefaultMessage.
         ShorttermReminderText = TG.get("AlarmJobNew_DefaultMessage");
      }


      // ---------------  public methods  ------------------
      public bool SaveToXML()
      {
         // It writes this whole instance. On failure, ErrorText combines the target path with
         // Util.ErrorText so the caller can show one message.
         bool isOK = Util.WriteToXML(this, Global.BasicSetupFilePath);
         if (isOK)
            ErrorText = string.Empty;
         else
            ErrorText = "Kann BasicSetup nicht auf <" + Global.BasicSetupFilePath +
                        "> speichern !\n-------------------\n" + Util.ErrorText;
         return isOK;
      }


      public static BasicSetup LoadFromXML()
      {
         // A null result stands for any read that produced no object; the code does not tell a
         // missing file apart from a broken one.
         BasicSetup localSetup = Util.ReadFromXML<BasicSetup>(Global.BasicSetupFilePath);
         if (localSetup == null)
         {
            localSetup = new BasicSetup();
            // The fresh defaults are written at once so the file exists next time. The return
            // value is ignored here, leaving any failure only in ErrorText.
            localSetup.SaveToXML();
         }

         // The language is set to "de" on every load, whatever value the file or the constructor
         // produced.
         localSetup.Language = "de";

         // The stored proxy is applied process-wide through Util.SetProxy as part of loading,
         // including the default empty node and port -1.
         Util.SetProxy(localSetup.ProxyNodeName, localSetup.ProxyPortNr);

         return localSetup;
      }


      /// <summary>
      /// Object-initializer syntax runs the constructor first, so every default, including the TG
      /// lookup, is computed and then overwritten. RemindAt and RemindIn are copied through their
      /// TimeSpan views, which carry the same ticks.
      /// </summary>
      public BasicSetup Clone()
      {
         // Felder von 'this' in 'result' kopieren
         BasicSetup result = new BasicSetup
            {ProxyNodeName = ProxyNodeName, ProxyPortNr = ProxyPortNr,
 
             OL_LoadMainCal= OL_LoadMainCal, OL_LoadSubCals = OL_LoadSubCals,
             OL_SubCalsFilter = OL_SubCalsFilter, OL_LoadAtProgramStart = OL_LoadAtProgramStart,
             OL_DaysBack = OL_DaysBack, OL_DaysForw = OL_DaysForw, OL_GroupName = OL_GroupName,
             OL_BirthdaysOnly = OL_BirthdaysOnly,
             OL_NoBirthdays = OL_NoBirthdays, OL_PrivateOnly = OL_PrivateOnly,
             OL_NoPivates = OL_NoPivates, OL_Categories = OL_Categories,

             CountryShortcut = CountryShortcut, StateIndex = StateIndex, DetailLevel = DetailLevel,
             ShowMoonPhases = ShowMoonPhases, SpecialEntryFilePath = SpecialEntryFilePath, Language = Language,
             ShorttermReminderText = ShorttermReminderText,

             RingTone = RingTone, RemindAt = RemindAt, RemindIn = RemindIn, TimeChooseMode = TimeChooseMode
            };
         return result;
      }


      /// <summary>
      /// This compares the same properties that Clone copies, with strings compared by value. It is
      /// an overload taking BasicSetup and does not override object.Equals or GetHashCode.
      /// </summary>
      public bool Equals(BasicSetup other)
      {
         return other.ProxyNodeName == ProxyNodeName && other.ProxyPortNr == ProxyPortNr &&
                other.OL_LoadMainCal == OL_LoadMainCal && other.OL_LoadSubCals == OL_LoadSubCals &&
                other.OL_SubCalsFilter == OL_SubCalsFilter && other.OL_LoadAtProgramStart == OL_LoadAtProgramStart &&
                other.OL_DaysForw == OL_DaysForw && other.OL_DaysBack == OL_DaysBack &&
                other.OL_GroupName == OL_GroupName && other.OL_BirthdaysOnly == OL_BirthdaysOnly &&
                other.OL_NoBirthdays == OL_NoBirthdays && other.OL_PrivateOnly == OL_PrivateOnly &&
                other.OL_NoPivates == OL_NoPivates && other.OL_Categories == OL_Categories &&

                other.CountryShortcut == CountryShortcut && other.StateIndex == StateIndex &&
                other.DetailLevel == DetailLevel && other.ShowMoonPhases == ShowMoonPhases &&
                other.SpecialEntryFilePath == SpecialEntryFilePath && other.Language == Language &&
                other.ShorttermReminderText == ShorttermReminderText &&

                other.RingTone == RingTone && other.RemindAt == RemindAt &&
                other.RemindIn == RemindIn && other.TimeChooseMode == TimeChooseMode;
      }


      /// <summary>
      /// It stores the new proxy and saves the complete setup, not only the proxy fields.
      /// Util.SetProxy is not called here, so the new values take effect through LoadFromXML.
      /// </summary>
      public void StoreProxyData(string pServName, int pPortNr)
      {
         ProxyNodeName = pServName;
         ProxyPortNr   = pPortNr;
         bool ok = SaveToXML();   //sichert das BasicSetup
         if (ok == false)
         {
            // The save failure is reported with a message box that includes the detail from
            // ErrorText.
            MsgBoxes.Error("Fehler beim Speichern der Einstellungen !\n\n" + ErrorText);
         }
      }
   }
}
