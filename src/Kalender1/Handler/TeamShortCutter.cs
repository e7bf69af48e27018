/*
 * Maps long team names to shortcuts, using a dictionary built from a text file that is downloaded
 * from Consts.TT_TeamShortcutsUrl into a temporary file. Prepare fills the dictionary and the
 * error buffer. GetTeamShortcut calls Prepare lazily on first use, and again on each later call
 * while the dictionary is still null. A name with no entry is returned unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows;
using PrivoVan;
using Kalender1.Constants;

namespace Kalender1.Handler
{
  public static class TeamShortCutter {

    private static StringBuilder _errorSb;

    public static string ErrorText {
      get { return _errorSb.ToString(); }
    }

    public static bool HasError {
      get { return _errorSb.Length > 0; }
    }

    /// <summary>
    /// Each call starts a new error buffer. On a failed download the dictionary stays as it was,
    /// which is null before the first success.
    /// </summary>
    public static bool Prepare() {
      _errorSb = new StringBuilder();
      string tempFn = Path.GetTempFileName();
      Util.InternetResult ir = Util.DownLoadFilePlus(Consts.TT_TeamShortcutsUrl, tempFn);

      if (ir != Util.InternetResult.Ok) {
        _errorSb.AppendLine(Util.ErrorText);
        File.Delete(tempFn);
        return false;
      }
      System.Text.Encoding enc = Util.GetEncoding(tempFn);

      if (enc == null) return false;

      string[] ss = File.ReadAllLines(tempFn, enc);
      File.Delete(tempFn);
      
      string[] ms;
      char tsrChar = '=';
      _TT_TeamShortCuts = new Dictionary<string, string>();

      // Lines are trimmed, and empty or comment lines are skipped. "Long Name = SC" maps "Long
      // Name" to "SC", text after a second '=' is dropped, and a repeated key takes the value of
      // its last line.
      foreach (var s in ss) {
        string s1 = s.Trim();
        if (string.IsNullOrEmpty(s1) || Util.IsCommentLine(s1)) continue;

        ms = s1.Split(tsrChar);
        if (ms.Length > 1) {
          _TT_TeamShortCuts[ms[0].Trim()] = ms[1].Trim();
        }
      }

      // The result is true when the file had any lines, even when none of them held an entry.
      return ss != null && ss.Length > 0;
    }

    public static string GetTeamShortcut(string pTeamLongName) {
      if (_TT_TeamShortCuts == null) Prepare();
      if (_TT_TeamShortCuts == null) return pTeamLongName;


      string origTeamName = pTeamLongName;
      // Prüfe, ob und ggf. welche Altersklasse am Ende steht. Wenn ja, dann wird sie nachher wieder dran gehängt!
      string ak = null;
      // The last word is only tested when the space is neither the first nor the last character.
      // If RoemischToArabischeZiffern returns non-null, that word is removed before the lookup,
      // and the returned value is appended to the found shortcut.
      int lastSpacePos = pTeamLongName.LastIndexOf(' ');
      if (lastSpacePos > 0 && lastSpacePos < pTeamLongName.Length - 1) {  // enthält der Teamname Blank(s) andersw. liegt form. Schwachsinn vor
        ak = Util.RoemischToArabischeZiffern(pTeamLongName.Substring(lastSpacePos + 1));
        if (ak != null) {
          pTeamLongName = pTeamLongName.Substring(0, lastSpacePos);
        }
      }

      string s;
      // The lookup uses the default case-sensitive string comparer, so the name must match the
      // file's key exactly after trimming.
      bool found = _TT_TeamShortCuts.TryGetValue(pTeamLongName, out s);
      // Wenn eine Altersklasse am Ende im Teamnamen gefunden wurde, dann wird sie an den ShortCut drangehängt.
      if (found && ak != null) s += ak;

      return found ? s : origTeamName;
    }
    
  private static Dictionary<string, string> _TT_TeamShortCuts = null;
  }
}
