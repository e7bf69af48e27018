/*
 * Static helpers for a calendar: message-box wrappers over PrivoVan.MsgBoxes, merging of
 * "Anfang"/"Ende" entry pairs into spanning entries, a full-moon test and search, and timed append
 * logging that writes nothing until LogInit supplies a path. Coding turns adapter address strings
 * into 64-bit numbers and offsets them to form display keys. TimeLog prints the milliseconds since
 * Start or since the previous Log call.
 */
using System;
using System.Collections.Generic;

namespace Kalender1.Utilities {
  public static class ApplUtil {
    /// <summary>
    /// Time of the last LogInit or Log call; Log reports the gap since this moment.
    /// </summary>
    private static DateTime _loglastTime;
    private static string _error;
    public static string Error {
      get => _error;
      private set => _error = value;
    }
    public static void InfoMsgBox(string pMsg, string pTitle) {
      PrivoVan.MsgBoxes.Info(pMsg);
    }
    public static void WarningMsgBox(string pMsg, string pTitle) {
      PrivoVan.MsgBoxes.Warning(pMsg, pTitle);
    }
    public static void ErrorMsgBox(string pMsg, string pTitle) {
      PrivoVan.MsgBoxes.Error(pMsg);
    }
    public static System.Windows.MessageBoxResult QuestionBox(string pQuestionStr, string pTitel) {
      return PrivoVan.MsgBoxes.Question(pQuestionStr, pTitel);
    }
    /// <summary>
    /// Returns Clone() copies of the group's entries in which each "Anfang X" is merged with the
    /// first later "Ende X". For example, "Anfang Urlaub" on day 3 and "Ende Urlaub" on day 7
    /// become one entry "Urlaub" with ToDate day 8. Each matched end entry is also passed to the
    /// group's RemoveEntryPlus, so the group is changed too.
    /// </summary>
    public static List<Kalender1.Entities.Entry> CompressEntriesForOutlook(Kalender1.Entities.Group pGroup) {
      List<Kalender1.Entities.Entry> result = new List<Kalender1.Entities.Entry>();
      Kalender1.Entities.Entry entry;
      int idx, guard;
      Kalender1.Entities.Entry startEntry;
      string startName, startKey;
      int searchIdx;
      bool found;
      Kalender1.Entities.Entry endEntry;
      string endName, endKey;
      Kalender1.Entities.Entry[] entries = pGroup.Entries;
      int entryIdx = 0;
      while (entryIdx < entries.Length) {
        entry = entries[entryIdx];
        result.Add(entry.Clone());
        entryIdx++;
      }
      idx = 0;
      // A single step budget shared by both loops; once it runs out, the remaining pairs stay
      // unmerged.
      guard = 10000;
      while (idx < result.Count - 1 && guard-- > 0) {
        startEntry = result[idx];
        startName = startEntry.Name.Trim();
        if (startName.StartsWith("Anfang")) {
          // Replace removes every occurrence, not just the prefix, before the key is trimmed.
          startKey = startName.Replace("Anfang", "").Trim();
          searchIdx = idx + 1;
          found = false;
          // Searches forward only, so an "Ende" placed before its "Anfang" is never paired.
          while (searchIdx < result.Count && !found && guard-- > 0) {
            endEntry = result[searchIdx];
            endName = endEntry.Name.Trim();
            if (endName.StartsWith("Ende")) {
              endKey = endName.Replace("Ende", "").Trim();
              if (endKey == startKey) {
                startEntry.Name = startKey;
                // ToDate is the day after the end entry, giving an exclusive end.
                startEntry.ToDate = endEntry.Date.AddDays(1);
                // Removing the entry shifts later items left; found = true makes continue end the
                // inner loop.
                result.Remove(endEntry);
                pGroup.RemoveEntryPlus(endEntry);
                found = true;
                continue;
              }
            }
            searchIdx++;
          }
        }
        idx++;
      }
      return result;
    }
    public static void CopyTbl(System.Windows.Controls.TextBlock pTbl1, System.Windows.Controls.TextBlock pTbl2) {
      pTbl2.FontSize = pTbl1.FontSize;
      pTbl2.Margin = pTbl1.Margin;
      pTbl2.TextWrapping = pTbl1.TextWrapping;
      System.Windows.Controls.DockPanel.SetDock(pTbl2, System.Windows.Controls.DockPanel.GetDock(pTbl1));
    }
    public static string CurDateTimeStr(DateTime pDT) {
      // DayOfWeek indexes DayShortNames with Sunday as 0, and MonthNames is zero-based, so 5 March
      // gives the March name at index 2.
      return Kalender1.Constants.Consts.DayShortNames[(int) pDT.DayOfWeek] + ", " + pDT.Day.ToString() + ". " + Kalender1.Constants.Consts.MonthNames[pDT.Month - 1] + " " + pDT.Year + "  " + PrivoVan.Util.HourMinuteStr(pDT.TimeOfDay);
    }
    /// <summary>
    /// Computes an integer Julian day, converts it to a moon age in days, and reports Full only for
    /// ages in a window around mid-cycle.
    /// </summary>
    public static MoonPhase GetMoonPhase(DateTime pDate) {
      MoonPhase result;
      // Shifts the year so it starts in March: January gives year - 1 and month 10, and March
      // gives month 0.
      int year = pDate.Year - (12 - pDate.Month) / 10;
      int month = pDate.Month + 9;
      if (!(month < 12)) {
        month -= 12;
      }
      int yearDays = (int)(365.25 * (year + 4712));
      int monthDays = (int)(30.6 * month + 0.5);
      int gregorianCorrection = (int)(((year / 100) + 49) * 0.75) - 38;
      int julianDay = yearDays + monthDays + pDate.Day + 59;
      // Only Julian days after the Gregorian calendar switch get the century correction.
      if (julianDay > 2299160) {
        julianDay -= gregorianCorrection;
      }
      // The number of synodic months since a reference new moon; the fractional part is the
      // position within the current cycle.
      double phase = (julianDay - 2451550.1) / 29.530588853;
      phase -= (int) phase;
      if (phase < 0) {
        phase++;
      }
      double moonAge = phase * 29.53;
      if (moonAge > 12.9196326231875 && moonAge <= 16.6109562298125) {
        result = MoonPhase.Full;
      } else {
        result = MoonPhase.No;
      }
      return result;
    }
    /// <summary>
    /// Steps from Consts.FirstFullMoonDT in whole synodic months and returns the first full moon at
    /// or after pCurDate, including one equal to it.
    /// </summary>
    public static DateTime NextFullMoonAfter(DateTime pCurDate) {
      DateTime result = Kalender1.Constants.Consts.FirstFullMoonDT;
      if (pCurDate > Kalender1.Constants.Consts.FirstFullMoonDT) {
        while (!(result >= pCurDate)) {
          result += Kalender1.Constants.Consts.SynodischerMonatTS;
        }
      } else {
        while (!(result <= pCurDate)) {
          result -= Kalender1.Constants.Consts.SynodischerMonatTS;
        }
        // The backward loop stops at or before pCurDate, so one step forward is added when it
        // stopped strictly before.
        if (result < pCurDate)
          result += Kalender1.Constants.Consts.SynodischerMonatTS;
      }
      return result;
    }
    public static void LogInit(string pLogFilePath) {
      _logFilePath = pLogFilePath;
      _loglastTime = DateTime.Now;
    }
    private static string _logFilePath = null;
    /// <summary>
    /// Appends a line with the seconds since the previous call, right-aligned in seven characters,
    /// so 1.5 s gives "  1.500".
    /// </summary>
    public static void Log(string pMsg) {
      if (string.IsNullOrEmpty(_logFilePath))
        return;
      DateTime now = DateTime.Now;
      string elapsedStr = string.Format("{0,7:F3}", (now - _loglastTime).TotalSeconds);
      _loglastTime = now;
      PrivoVan.Util.WriteToTextFile(_logFilePath, PrivoVan.Util.FileWriteMode.Append, System.Text.Encoding.Unicode, elapsedStr + "   " + pMsg + "\n");
    }
    public enum MoonPhase {
      No,
      New,
      Full
    }
  }
  public class Coding {
    /// <summary>
    /// Splits on ':', '.' and ',' and stores the groups in reverse order, so "00:11:22:33:44:55"
    /// places 0x55 in byte 0 and leaves the top two bytes zero. Other separators leave one part
    /// that does not parse, which yields zero.
    /// </summary>
    public static ulong MacAddrStrToULong(string pMacAdrStr) {
      ulong result = 0UL;
      try {
        byte[] bytes = new byte[8];
        int idx = 0;
        while (idx < bytes.Length) {
          bytes[idx] = 0;
          idx++;
        }

        string[] parts = pMacAdrStr.Split(new char[] { ':', '.', ','});
        int byteIdx = 0;
        idx = parts.Length - 1;
        while (idx >= 0) {
          // A part that fails to parse leaves its byte 0; more than eight parts overruns the
          // array, the exception is caught, and the method returns 0.
          bool parsed = byte.TryParse(parts[idx], System.Globalization.NumberStyles.HexNumber, null, out bytes[byteIdx++]);
          idx--;
        }

        result = BitConverter.ToUInt64(bytes, 0);
      } catch (Exception) {
      }
      return result;
    }
    public static string CreateKey() {
      // Formats with digit grouping using the current culture's separator.
      return CreateKeyULong().ToString("#,##0");
    }
    public static List<string> CreateKeys() {
      List<string> keys = new List<string>();
      List<ulong> keyValues = CreateKeysULong();
      foreach (ulong keyValue in keyValues) {
        keys.Add(keyValue.ToString("#,##0"));
      }

      return keys;
    }
    public static ulong CreateKeyULong() {
      string macAddress = PrivoVan.Util.GetMacAddress();
      ulong key = MacAddrStrToULong(macAddress);
      key = key + (ulong) new DateTime(60, 11, 10).Ticks;
      return key;
    }
    /// <summary>
    /// Produces one key per address from GetMacAddresses, in the same order, using the same offset
    /// as CreateKeyULong.
    /// </summary>
    public static List<ulong> CreateKeysULong() {
      List<ulong> keys = new List<ulong>();
      List<string> macAddresses = PrivoVan.Util.GetMacAddresses();
      ulong key;
      foreach (string macAddress in macAddresses) {
        key = MacAddrStrToULong(macAddress);
        key = key + (ulong) new DateTime(60, 11, 10).Ticks;
        keys.Add(key);
      }

      return keys;
    }
    /// <summary>
    /// Output byte i is input byte KeyKey[i], so the table must hold eight indices from 0 to 7.
    /// </summary>
    public static ulong EncodeKey(ulong pKey) {
      byte[] bytes = BitConverter.GetBytes(pKey);
      byte[] encoded = new byte[bytes.Length];
      for (int idx = 0; idx < bytes.Length; idx++) {
        encoded[idx] = bytes[(int)KeyKey[idx]];
      }

      return BitConverter.ToUInt64(encoded, 0);
    }
    private static byte[] KeyKey = new byte[] { 0, 1, 2, 3, 4, 5, 6, 7};
  }
}
namespace Kalender1 {
  public static class TimeLog {
    private static DateTime _lastDt;
    public static void Start(string pText) {
      _lastDt = DateTime.Now;
      System.Console.WriteLine(pText);
    }
    public static void Log(string pText) {
      DateTime now = DateTime.Now;
      // The label is padded to 20 characters, followed by the elapsed milliseconds.
      System.Console.WriteLine(pText.PadRight(20) + (now - _lastDt).TotalMilliseconds.ToString().PadRight(5));
      _lastDt = now;
    }
  }
}
