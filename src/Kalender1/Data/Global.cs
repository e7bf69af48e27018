/*
 * Holds application-wide state in static members: start and run modes, language, setup objects,
 * file paths, the current date and the country list. The rest of the program reads and writes
 * these directly; MonthCalDataVM, for example, reads Today, ShowToday and BasicSetup. Three
 * loaders fill parts of this state: team shortcuts from a key=value text file, a sorted Countries
 * array from per-country files, and a user-picked special entry file stored in BasicSetup.
 * BasicSetup must be assigned before GetSpecialPrivateEntryFilePath runs, because that method uses
 * it without a check.
 */
using Kalender1.Entities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using Microsoft.Win32; // OpenFileDialog
using PrivoVan;
using Kalender1.Handler;

namespace Kalender1.Data
{
  public class Global
  {
    #region Enums

    public enum CallModeEn { Manually, AutoStart, Taskmanager } 
    public enum RunModeEn { Window, ReminderCheckOnly, AlarmClockPopup, ShutDown }

    #endregion

    public static Langs Lang = Langs.De;

    public static string ApplDir { get; set; } = null;

    public static string PublicGroupDefaultDirectory { get; set; } = null;

    public static string PublishGroupDefaultDirectory { get; set; } = null;

    /// <summary>
    /// A relative name, so File.Exists and ReadAllLines resolve it against the process's current
    /// working directory.
    /// </summary>
    public static string FILENAME_TT_TEAM_SHORTCUTS = "TT-Abkuerzungen.txt";

    /// <summary>
    /// Each code becomes a file name in LoadCountries, e.g. GER gives K1_Country_GER.txt; the order
    /// here does not matter because the result is sorted.
    /// </summary>
    public static string[] COUNTRY_SHORTNAMES = { "GER", "AUT", "SUI" };
    public static string[] LANGUAGES = { "en", "de" };

    public static Global.CallModeEn CallMode;
    public static Global.RunModeEn RunMode = Global.RunModeEn.Window;

    public static string _lastSpecialPrivateEntryDirPath = string.Empty;
    public static Kalender1.Entities.Country[] Countries;

    private static Dictionary<string, string> _ttTeamShortCuts = null;
    /// <summary>
    /// Stays null until LoadTtTeamShortCuts finds its file, so readers must allow for null.
    /// </summary>
    public static Dictionary<string, string> TtTeamShortCuts { get { return _ttTeamShortCuts; } }

    /// <summary>
    /// Evaluated once when the type is first used and holds only the date part, so it does not
    /// advance by itself if the process runs past midnight.
    /// </summary>
    public static DateTime Today = DateTime.Now.Date;

    public static CalendarOptions CalendarOptions = null;
    public static BasicSetup BasicSetup = null;
    public static ColorSetup ColorSetup = null;
    public static CalUserSetup CalUserStartSetup;

    public static PublicGroupFileInfos PublicGroupFileInfos = null;

    public static AlarmJobs AlarmJobs = null;
    public static StickerSetup StickerSetup = null;
    public static ViewSetups ViewSetups = null;

    public static bool ShowToday;

    #region Paths

    public static string ErrorText { get; set; } = null;

    public static string EntryFilePath { get; set; } = null;

    public static string UserSetupFilePath { get; set; } = null;

    public static string CountrySetupFilePath { get; set; } = null;

    public static string BasicSetupFilePath { get; set; } = null;

    public static string CalendarOptionsFilePath { get; set; } = null;

    public static string ColorSetupFilePath { get; set; } = null;

    public static string PublicGroupFileInfosFilePath { get; set; } = null;

    #endregion Paths

    public static bool OSisXP = Environment.OSVersion.ToString().Contains("NT 5.1.");

    public static WindowDataTable WindowDataTable = null;

    public static bool WorkingInternetConnection { get; set; } = false;

    /// <summary>
    /// Load a set of shortcuts
    /// that are internally in use for creating TT entries
    /// </summary>
    public static void LoadTtTeamShortCuts()
    {
      // Without the file the method returns early, and any previously loaded dictionary, or null,
      // is kept.
      if (!File.Exists(Global.FILENAME_TT_TEAM_SHORTCUTS))
        return;

      int loaded = 0;
      // A fresh dictionary replaces the old one, so a reload does not merge entries.
      _ttTeamShortCuts = new Dictionary<string, string>();
      string[] lines = File.ReadAllLines(Global.FILENAME_TT_TEAM_SHORTCUTS, Encoding.Unicode);
      foreach (string line in lines)
      {
        string trimmedLine = line.Trim();
        if (String.IsNullOrEmpty(trimmedLine))
          continue;
        if (IsCommentLineTeamShortcuts(trimmedLine))
          continue;
        if (trimmedLine.IndexOf('=') < 0)
          continue;

        // Splits on every '=', so a line with a second '=' yields three items and is dropped;
        // "Team A" = "TA" gives key Team A and value TA, and a repeated key keeps the last value.
        string[] items = trimmedLine.Split(new char[] { '=' });
        if (items.Length == 2)
        {
          string team_longname = items[0].Replace("\"", "").Trim();
          string team_shortcut = items[1].Replace("\"", "").Trim();
          _ttTeamShortCuts[team_longname] = team_shortcut;
          loaded++;
        }
      }
    }

    public static bool LoadCountries()
    {
      List<Country> loadedCountries = new List<Country>();
      foreach (var cs in COUNTRY_SHORTNAMES)
      {
        var fileName = "K1_Country_*.txt".Replace("*", cs);
        Kalender1.Handler.CountryFileParser.Prepare(fileName);
        if (!Kalender1.Handler.CountryFileParser.IsReady)
          continue;
        var countryName = Kalender1.Handler.CountryFileParser.GetCountryName();
        Country newCountry = new Country(countryName, fileName);
        newCountry.StateNames = Kalender1.Handler.CountryFileParser.GetStateNames();
        loadedCountries.Add(newCountry);
      }

      // Sorting uses Country's own comparison; files the parser does not report ready are left
      // out, so the array may be empty and the method then returns false.
      loadedCountries.Sort();
      Global.Countries = loadedCountries.ToArray();

      return (Global.Countries.Length > 0);
    }

    public static bool GetSpecialPrivateEntryFilePath()
    {
      bool bRet = false;
      string specialFilePath = null;

      OpenFileDialog openFileDialog = new OpenFileDialog();
      
      string initialDirectory = (!String.IsNullOrEmpty(Global.BasicSetup.SpecialEntryFilePath)) ? 
        Path.GetDirectoryName(Global.BasicSetup.SpecialEntryFilePath) 
        : "";
      openFileDialog.InitialDirectory = initialDirectory;
      // With multiselect off, FileNames holds at most one path, so the loop below runs once or not
      // at all; on cancel nothing changes and false is returned.
      openFileDialog.Multiselect = false;
      openFileDialog.Filter = "Kalender1-Dateien|*.txt";
      bool first = true;
      StringBuilder errors = new StringBuilder();

      if (openFileDialog.ShowDialog() == true)
      {
        foreach (string filePath in openFileDialog.FileNames)
        {
          if (first)
          {
            bRet = true;
            _lastSpecialPrivateEntryDirPath = Path.GetDirectoryName(filePath);
            first = false;
          }
          specialFilePath = filePath;
        }
      }

      // A picked path is stored in BasicSetup and saved at once, so the choice survives a restart.
      if (!String.IsNullOrEmpty(specialFilePath))
      {
        Global.BasicSetup.SpecialEntryFilePath = specialFilePath;
        BasicSetup.SaveToXML();
        bRet = true;
      }

      return bRet;
    }

    // =================================
    //          STATIC HELPERS
    // =================================

    // ======================
    // TeamCsv
    // ======================

    // Check one line for comment
    private static bool IsCommentLineTeamShortcuts(string lt)
    {
      // Checked on the trimmed line, so indented comment lines are skipped too.
      return lt.StartsWith("#") || lt.StartsWith("//") || lt.StartsWith("!");
    }
  }
}
