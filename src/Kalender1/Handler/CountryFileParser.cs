/*
 * Loads a country holiday file as lines into static state and reads its tagged sections from those
 * lines. Prepare first tries to download the file from the application URL under Termine/Feiertage
 * and falls back to a text resource. The GetCountryName overload that takes a path calls Prepare
 * itself when the path changed or no lines are loaded. Each section reader scans the shared _lines
 * from the top: it skips comment and empty lines, starts after the line equal to its tag and stops
 * at the next line beginning with '#'. The line number, field index and error text of the last
 * scan stay in static fields for the caller to report.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Kalender1.Entities;
using PrivoVan;
using Kalender1.Utilities;

namespace Kalender1.Handler
{
  /// <summary>
  /// Liest die Feiertagsdatenbanken der Länder. Sie werden zuerst vom Server (Unterordner Termine/Feiertage) geladen,
  /// gelingt das nicht, aus den Resources.
  /// Die Datei ist in Abschnitte gegliedert, die jeweils mit einem Tag (z.B. "#country", "#states", "#holidays") beginnen.
  /// </summary>
  public static class CountryFileParser
  {
    /// <summary>
    /// Tags are compared with the trimmed, lower-cased line, so these constants must stay lower
    /// case while the file may write them in any case.
    /// </summary>
    public const string COUNTRY_NAME_TAG = "#country";
    public const string STATE_NAMES_TAG = "#states";
    public const string HOLIDAY_DESCR_TAG = "#holidays";
    public const string MONTH_NAMES_TAG = "#monthnames";
    public const string MONTH_SHORTNAMES_TAG = "#monthshortnames";
    public const string DAY_NAMES_TAG = "#daynames";
    public const string DAY_SHORTNAMES_TAG = "#dayshortnames";

    /// <summary>
    /// Filled by GetStateNames in the same order as the state names it returns, so index i in both
    /// belongs to one state; null until GetStateNames has run.
    /// </summary>
    static string[] _stateShortcuts;
    /// <summary>
    /// Counts every line of _lines read by the last scan, including skipped comment lines, so it is
    /// the 1-based position in _lines.
    /// </summary>
    static int _lineNbr;
    /// <summary>
    /// Index of the field ParseHolidayDescr was reading when it returned: 0 for the name up to 6
    /// for the states.
    /// </summary>
    static int _fieldIdx;
    static StringBuilder _errorSb;
    /// <summary>
    /// Reason for the last failed ParseHolidayDescr call; GetHolidayDescriptions adds it to
    /// _errorSb.
    /// </summary>
    static string _errorDetail;

    public static bool IsReady
    {
      get { return _lines != null && _lines.Length > 0; }
    }

    public static int LineNbr { get { return _lineNbr; } }
    public static int FieldIdx { get { return _fieldIdx; } }
    public static string ErrorText { get { return _errorSb.ToString(); } }
    public static bool HasError { get { return _errorSb.Length > 0; } }


    /// <summary>
    /// Resets the error text and the loaded lines, then fills _lines for pFilePath and returns
    /// whether at least one line is available.
    /// </summary>
    public static bool Prepare( string pFilePath )
    {
      _filePath = pFilePath;
      _errorSb = new StringBuilder();

      _lines = null;
      string url = string.Format( "{0}/Termine/Feiertage/{1}", TG.get( "Gen_ApplUrl" ), pFilePath );
      string content = Util.DownLoadStringPlus( url );
      if( !string.IsNullOrEmpty( content ) )
      {
        // Splitting on both '\r' and '\n' with RemoveEmptyEntries handles either line ending and
        // drops blank lines, so "a\r\n\r\nb" gives two lines.
        _lines = content.Split( new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries );
      }
      // An empty or failed download counts as missing, so the resource copy is used instead.
      if( _lines == null || _lines.Length == 0 )
      {
        _lines = Util.GetTextResource( "Resources/" + pFilePath );
      }
      // Util's error text is recorded only when the resource lookup gave null; an empty array
      // makes the method return false without a message.
      if( _lines == null )
        _errorSb.Append( Util.ErrorText );
      return _lines != null && _lines.Length > 0;
    }

    /// <summary>
    /// Gibt den Ländernamen zurück oder Null im Fehlerfall.
    /// Sollten für diese Datei noch keine Zeilen gelesen worden sein, wird Prepare aufgerufen.
    /// </summary>
    public static string GetCountryName( string pFilePath )
    {
      // Lines are reloaded only when another file is requested or nothing is loaded, so repeated
      // calls for the same path reuse _lines.
      if( _filePath != pFilePath || !CountryFileParser.IsReady )
        if( !CountryFileParser.Prepare( pFilePath ) )
          return null;

      string countryName = null;
      bool idFound = false;

      foreach( string l in _lines )
      {
        string lt = l.Trim();
        if( IsCommentLine(lt) || string.IsNullOrEmpty(lt) )
          continue;

        if( !idFound )
        {
          if( lt.ToLower() == CountryFileParser.COUNTRY_NAME_TAG )
          {
            idFound = true;
            continue;
          }
        }
        else
        {
          // The first non-comment line after the tag is taken whole, even if it starts with '#';
          // without the tag the result stays null.
          countryName = lt;
          break;
        }
      }
      return countryName;
    }

    /// <summary>
    /// Gibt den Ländernamen der zuletzt vorbereiteten Datei zurück oder Null, wenn keine Zeilen vorliegen.
    /// </summary>
    public static string GetCountryName()
    {
      // Rereads the name from the lines already loaded; because the path matches _filePath, no
      // reload happens.
      if( CountryFileParser.IsReady )
        return GetCountryName( _filePath );
      return null;
    }

    /// <summary>
    /// Gibt die Bundesländer zurück. Sie stehen ab der Zeile CountryFileParser.STATE_NAMES_TAG
    /// Zuerst steht der Kurzname, dann der Langtext.
    /// Die Kurznamen werden als Liste im Feld _stateShortcuts abgelegt.
    /// </summary>
    public static List<string> GetStateNames()
    {
      if( CountryFileParser.IsReady )
      {
        List<string> states = new List<string>();
        List<string> shortCuts = new List<string>();
        bool idFound = false;

        _lineNbr = 0;
        foreach( string l in _lines )
        {
          _lineNbr++;
          string lt = l.Trim();
          if( IsCommentLine( lt ) || string.IsNullOrEmpty(lt))
              continue;

          if( !idFound )
          {
            if( lt.ToLower() == CountryFileParser.STATE_NAMES_TAG )
            {
              idFound = true;
              continue;
            }
          }
          else if( !lt.StartsWith( "#" ) )
          {
            // A state line holds a short name and a long name separated by spaces, and only the
            // first two fields are used: "BY Bayern" gives "BY" and "Bayern". A line with a single
            // field is skipped.
            string[] fields = lt.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
            if( fields.Length > 1 )
            {
              shortCuts.Add( fields[0] );
              states.Add( fields[1] );
            }
          }
          else
            break;
        }
        // Stored even when the section is missing, in which case both lists are empty.
        _stateShortcuts = shortCuts.ToArray();
        return states;
      }
      return null;
    }

    public static string[] GetStateShortCuts()
    {
        return _stateShortcuts;
    }

    /// <summary>
    /// Gibt die Liste mit den Feiertagsbeschreibungen zurück. Beginnend mit der Zeile CountryFileParser.HOLIDAY_DESCR_TAG
    /// </summary>
    public static List<HolidayDescr> GetHolidayDescriptions()
    {
      if( CountryFileParser.IsReady )
      {
        List<HolidayDescr> hdList = new List<HolidayDescr>();
        bool idFound = false;

        _lineNbr = 0;
        // Clearing here drops any message left by Prepare, so ErrorText afterwards reports only
        // faulty holiday lines.
        _errorSb.Clear();
        string prefix = string.Empty;
        foreach( string l in _lines )
        {
          string lt;
          _lineNbr++;
          lt = l.Trim();
          if( IsCommentLine( lt ) || string.IsNullOrEmpty(lt))
          {
            continue;
          }
          else if( lt.EndsWith(">" ))
          {
            // A line ending in '>' is a prefix: each '>' becomes a space and the text is put in
            // front of the next non-comment line, so "A_B>" followed by "C D" is read as "A_B C
            // D". If two such lines follow each other, only the later one is kept.
            prefix = lt.Replace( ">", " " );
            continue;
          }

          // The prefix is applied before the tag check, so the next non-comment line always
          // consumes it, whatever that line holds.
          if( prefix.Length > 0 )
          {
            lt = prefix + lt;
            prefix = string.Empty;
          }
          if( !idFound )
          {
            if( lt.ToLower() == CountryFileParser.HOLIDAY_DESCR_TAG )
            {
              idFound = true;
              continue;
            }
          }
          else if( !lt.StartsWith( "#" ) )
          {
            // A faulty line is reported but does not stop the scan, so the list holds every valid
            // description and ErrorText names every bad line.
            HolidayDescr hd = ParseHolidayDescr( lt );
            if (hd != null)
            {
              hdList.Add( hd );
            }
            else
            {
              // The header with the file path is written once, before the first line error.
              if( _errorSb.Length == 0 )
                _errorSb.AppendLine( "  Länderdatei [" + _filePath + "]:" );
              _errorSb.AppendLine( "  Fehler in Zeile [" + _lineNbr.ToString() + "]: " + _errorDetail );
            }
          }
          else
            break;
        }
        // Returned even when some lines failed; HasError tells whether any were rejected.
        return hdList;
      }
      return null;
    }

    /// <summary>
    /// Gibt die globalen Texte zurück: Feiertagserläuterungen, Monatsnamen, etc.
    /// Gelesen werden die Zeilen nach dem Tag pTagName bis zum nächsten Tag.
    /// </summary>
    public static string[] GetTexts( string pTagName )
    {
      // Returns null only when no lines are loaded; a missing tag gives an empty array.
      if( !CountryFileParser.IsReady )
        return null;
      List<string> texts = new List<string>();
      bool idFound = false;

      _lineNbr = 0;
      foreach( string l in _lines )
      {
        string lt;
        _lineNbr++;
        lt = l.Trim();
        if( IsCommentLine( lt ) || string.IsNullOrEmpty(lt))
          continue;

        if( !idFound )
        {
          // pTagName is compared as given against the lower-cased line, so it must be lower case
          // like the tag constants.
          if( lt.ToLower() == pTagName )
          {
            idFound = true;
            continue;
          }
        }
        else if( !lt.StartsWith( "#" ) )
        {
          texts.Add( lt );
        }
        else
          break;
      }
      return texts.ToArray();
    }


    private static bool IsCommentLine( string lt )
    {
      // Lines starting with "//" or "!" are comments; callers pass trimmed lines, so indented
      // comments are recognised too.
      return lt.StartsWith( "//" ) || lt.StartsWith( "!" ) || string.IsNullOrEmpty( lt );
    }

    /// <summary>
    /// Die HolidayDescr-Notation ist sehr restriktiv. Wenn irgendwas nicht passt, wird Null zurückgegeben. Mit Hilfe
    /// von _errorDetail und _fieldIdx kann der Fehler genauer beschrieben werden.
    /// </summary>
    /// <returns>Null im Fehlerfall. Werte korrekt angegeben: HolidayDescr-Klasse mit Werten gefüllt</returns>
    private static HolidayDescr ParseHolidayDescr( string pL )
    {
      // Cleared first so a reason from an earlier line never carries over.
      _errorDetail = string.Empty;

      // Fields are separated by one or more spaces. Fields 0 to 5 have fixed meanings and
      // everything from field 6 on is the state list, so at least seven fields are required.
      string[] fields = pL.Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
      if( fields.Length < 7 ) // Anzahl Felder zu klein
      {
        _errorDetail = "Anzahl Felder zu klein.";
        return null;
      }

      _fieldIdx = 0;
      // Underscores in the name stand for spaces, because a space would split the name into
      // separate fields.
      string name = fields[_fieldIdx].Replace( "_", " " );
      
      _fieldIdx = 1;
      HolidayDescr.ModusEn mo;
      // The mode is upper-cased before the enum lookup, so its spelling in the file is
      // case-insensitive.
      bool success = Enum.TryParse( fields[_fieldIdx].ToUpper(), out mo );
      if( !success )
      {
        _errorDetail = string.Format( "{0}: Unzulässiger Modus oder Fehler im Namen ( '_' für Leerzeichen! ).", name );
        return null;
      }

      _fieldIdx = 2;
      int ta;
      // The day is only checked to be an integer, not for a range.
      success = int.TryParse( fields[_fieldIdx], out ta );
      if( !success )
      {
        _errorDetail = string.Format( "{0}: Tag ist keine Zahl.", name );
        return null;
      }

      _fieldIdx = 3;
      int mon;
      // Any month field starting with '-' sets month -1 without further parsing, so "-" and "-5"
      // behave the same; other values must be 1 to 12.
      if( fields[_fieldIdx].StartsWith( "-" ) ) // letzter im Monat ?
      {
        mon = -1;
      }
      else
      {
        success = int.TryParse( fields[_fieldIdx], out mon );
        if( !success || mon < 1 || mon > 12 )
        {
          _errorDetail = string.Format( "{0}: Monat falsch.", name );
          return null;
        }
      }

      _fieldIdx = 4;
      string freeStr = fields[_fieldIdx].ToUpper();
      // The field is upper-cased first, so "y", "j" and "f" also mark the date as work-free; any
      // other value means it is not free.
      bool isWorkFreeDate = freeStr == "Y" || freeStr == "J" || freeStr == "F" || freeStr == "f";

      _fieldIdx = 5;
      int prio;
      success = int.TryParse( fields[_fieldIdx], out prio );
      if( !success || prio < 1 || prio > 3 )
      {
        _errorDetail = string.Format( "{0}: Priorität muss zwischen 1 .. 3 liegen ", name );
        return null;
      }
      // Priority 1 to 3 in the file maps to enum values 0 to 2; for example, "2" becomes
      // (HolidayPriorityEn)1.
      HolidayPriorityEn hp = (HolidayPriorityEn)(prio - 1);

      _fieldIdx = 6;
      string states = fields[_fieldIdx];
      // The remaining fields are rejoined with single spaces, so fields "BW" and "BY" give "BW
      // BY".
      for( int i = _fieldIdx+1; i < fields.Length; i++ )
      {
        states += " " + fields[i];
      }


      return new HolidayDescr( name, mo, ta, mon, isWorkFreeDate, hp, states );
    }

    /// <summary>
    /// Path and lines from the last Prepare call, shared by all readers; null _lines means nothing
    /// is loaded.
    /// </summary>
    private static string _filePath = null;
    private static string[] _lines = null;
  }
}
