/*
 * Reads a local HTML file line by line and takes the text of the first table cell as a version
 * number. GetFromHtmlFile finds the file encoding through Util.GetEncoding and reads all lines.
 * After skipping the very first line, it cuts out the text between the first '>' and the last '<'
 * (or the line end, when the cell closes on a later line) of the first line starting with "<td",
 * then parses it with System.Version.TryParse. On an
 * unknown encoding or a read exception it returns null and the reason is kept in ErrorStr.
 */
using System;
using System.Text;
using System.IO;
using PrivoVan;

namespace Kalender1.Utilities
{
  #region class VersionX
  // --------------------------------------------------------------------------------------------------
  // Versionsnummer aus einer html-Datei fischen
  // (z.B. öffentliche Doku von VS bzw. SQL-Server auf lokaler Platte)
  // --------------------------------------------------------------------------------------------------
  public class VersionX
  {
    #region private / internal fields ===========================

    System.Text.StringBuilder _errorSB;
    public string ErrorStr { get { return _errorSB.ToString(); } }

    private string[] _lines;        // Array mit allen Zeilen der Datei

    #endregion
    // --------------------------------------------------
    #region Properties and methods=========================

    // ------------------------------------------------------------------------
    public System.Version GetFromHtmlFile(string pPath)
    {
      // The error buffer and line cache are reset on every call, so ErrorStr only reports problems
      // of the latest call.
      _errorSB = new System.Text.StringBuilder();
      _lines = null;
      System.Text.Encoding fileEncoding;

      try
      {
        fileEncoding = Util.GetEncoding(pPath);
        if (fileEncoding == null)
        {
          _errorSB.AppendLine("Unbekannte Kodierung der Datei [" + pPath + "]");
          return null;
        }
        else
          _lines = System.IO.File.ReadAllLines(pPath, fileEncoding);
      }
      catch (Exception ex)
      {
        _errorSB.AppendLine(ex.Message);
        return null;
      }

      bool found = false;
      bool eof = _lines == null || _lines.Length == 0;
      bool dataline = false;
      int n = 0;
      string cellText = null;
      while (!found && !eof)
      {
        string line = _lines[n].Trim();

        // The first line of the file is never examined, because the flag only becomes true after
        // it; a <td on line one is skipped.
        if (!dataline)
        {
          dataline = true;
        }
        else
        {
          if (line.StartsWith("<td"))
          {
            int p1 = line.IndexOf('>') + 1;
            int p4 = line.LastIndexOf('<');
            int len = (p4 >= p1 ? p4 : line.Length) - p1; // schließendes Tag erst auf einer späteren Zeile
            cellText = line.Substring(p1, len);
          }
        }

        if (cellText != null)
          found = true;
        else
        {
          n++;
          eof = n >= _lines.Length;
        }
      }


      System.Version vers = null;
      if (found)
      {
        // The search stops at the first cell. If its text is not a valid version, vers stays null
        // and null is returned without any entry in ErrorStr.
        bool retv = System.Version.TryParse(cellText, out vers);
        Console.WriteLine("### version gefuden <" + cellText + ">");
      }
      return vers;
    }

    #endregion
  }
  #endregion
}
