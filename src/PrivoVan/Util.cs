/*
 * Static helpers used across the application: WPF message boxes and validated text-box input,
 * date, time and colour arithmetic, byte and encoding helpers, file, XML and resource I/O,
 * proxy-aware web downloads, HTML fixture-table parsing and Outlook calendar queries. Many I/O
 * methods catch their exceptions, return null, a default or a status value, and leave the message
 * in the shared static ErrorText property, so callers test the return value first and then read
 * ErrorText. Proxy settings live in static fields shared by SetProxy, the ProxyServer/ProxyPortNr
 * properties and the download methods. The download methods may replace those settings through a
 * one-time dialog and report a successful change through ProxyChanged. The two HTML parsers
 * download through DownLoadStringPlus and walk a one-tag-per-line array with NextTableRow,
 * NextTableCol and HtmlElementContent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Runtime.Serialization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.TextFormatting;
using System.Windows.Resources;
using System.Xml;
using System.Xml.Serialization;
using Kalender1.Data;
using Kalender1.Handler;
using Kalender1.Utilities;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace PrivoVan
{
   #region Definitions

   public static class Util
   {
      private const bool OK = true;
      private const bool ERROR = false;

      #region Methods


      public static int Max(int pVal1, int pVal2)
      {
         return pVal1 > pVal2 ? pVal1 : pVal2;
      }

      public static int Min(int pVal1, int pVal2)
      {
         return pVal1 < pVal2 ? pVal1 : pVal2;
      }

      /// <summary>
      /// Relies on DayOfWeekGerman using the same numbering as System.DayOfWeek (Sunday = 0), so
      /// the cast picks the matching two-letter German abbreviation.
      /// </summary>
      public static string DayOfWeekStrGerman(DateTime d)
      {
         DayOfWeekGerman dow = (DayOfWeekGerman)d.DayOfWeek;
         return dow.ToString();
      }

      public static void InfoMsgBox(string pMsg, string pTitle)
      {
         MessageBox.Show(pMsg, pTitle, MessageBoxButton.OK, MessageBoxImage.Information);
      }

      /// <summary>
      /// Convenience overload whose title comes from TG.get("Gen_Info"); the error and warning
      /// overloads below do the same with their own keys.
      /// </summary>
      public static void InfoMsgBox(string pMsg)
      {
         InfoMsgBox(pMsg, TG.get("Gen_Info"));
      }

      public static void ErrorMsgBox(string pMsg, string pTitle)
      {
         MessageBox.Show(pMsg, pTitle, MessageBoxButton.OK, MessageBoxImage.Error);
      }

      public static void ErrorMsgBox(string pMsg)
      {
         ErrorMsgBox(pMsg, TG.get("Gen_Error"));
      }

      public static void WarningMsgBox(string pMsg, string pTitle)
      {
         MessageBox.Show(pMsg, pTitle, MessageBoxButton.OK, MessageBoxImage.Exclamation);
      }

      public static void WarningMsgBox(string pMsg)
      {
         WarningMsgBox(pMsg, TG.get("Gen_Warning"));
      }

      /// <summary>
      /// Rebuilds the value from its parts, so milliseconds are dropped and Kind becomes
      /// Unspecified even for a Local input; 10:15:42.500 becomes 10:15:42.
      /// </summary>
      public static DateTime DTSec(DateTime pDT)
      {
         return new DateTime(pDT.Year, pDT.Month, pDT.Day, pDT.Hour, pDT.Minute, pDT.Second,DateTimeKind.Unspecified);
      }

      /// <summary>
      /// Extension method; like DTSec, but it also zeroes the seconds, so 10:15:42 becomes
      /// 10:15:00.
      /// </summary>
      public static DateTime DTMinute(this DateTime pDT)
      {
         return new DateTime(pDT.Year, pDT.Month, pDT.Day, pDT.Hour, pDT.Minute, 0, DateTimeKind.Unspecified);
      }

      public static DateTime NowSec()
      {
         return DTSec(DateTime.Now);
      }

      public static DateTime NowMinute()
      {
         return DTMinute(DateTime.Now);
      }

      /// <summary>
      /// Builds a date that may be invalid in the given year. A 29 February in a non-leap year
      /// moves to 1 March, so birthdays on that day still fall in the year. Any other invalid
      /// combination returns DateTime.MinValue instead of throwing.
      /// </summary>
      public static DateTime DateTime2902(int pYear, int pMonth, int pDay)
      {
         try
         {
            return new DateTime(pYear, pMonth, pDay);   
         }
         catch (Exception)
         {
            if (pDay == 29 && pMonth == 2)
            {
               return new DateTime(pYear, 3, 1);
            }
            else
            {
               return DateTime.MinValue;
            }
         }
      }

      /// <summary>
      /// Picks the occurrence of the birthday nearest to today: this year's date, the next year's
      /// if this year's lies more than 182 days in the past, or the previous year's if it lies more
      /// than 183 days ahead. For example, a January birthday seen in December is about 330 days
      /// past, so next year's is returned. Only month and day of bd are used.
      /// </summary>
      public static DateTime BirthdayNearToday(DateTime bd, DateTime today)
      {
         DateTime bOI = DateTime2902(today.Year, bd.Month, bd.Day);    // birthday of interest
         DateTime ret;
         if ((today - bOI).TotalDays > 182.0) 
         {
            ret = bOI.AddYears(1);
         }
         else if ((bOI - today).TotalDays > 183.0)
         {
            ret = bOI.AddYears(-1);
         }
         else ret = bOI;
         return ret;
      }

      /// <summary>
      /// Formats only the Hours and Minutes components, so whole days are dropped: 1 day 2 h 5 min
      /// gives "02:05".
      /// </summary>
      public static string HourMinuteStr(TimeSpan pTs)
      {
         return string.Format("{0:00}:{1:00}", pTs.Hours, pTs.Minutes);
      }

      /// <summary>
      /// The "t" short-time pattern of the current culture may give a single-digit hour such as
      /// "9:05". A leading space is added then, so times line up in a column with "10:05".
      /// </summary>
      public static string ShortTimeStringLZ(DateTime pDT)
      {
         string s = pDT.ToString("t");
         if (s.Length > 2)
         {
            if (s[1] == ':') s = " " + s;
         }
         return s;
      }

      public static string HourMinSecStr(TimeSpan pTs)
      {
         return string.Format("{0:00}:{1:00}:{2:00}", pTs.Hours, pTs.Minutes,pTs.Seconds);
      }

      /// <summary>
      /// When the span has whole days, they are written as a count plus a singular or plural word,
      /// and only the remainder under one day is passed to the "T" format. Spans under one day are
      /// formatted directly. Both forms end in " h".
      /// </summary>
      public static string TimeSpanString(TimeSpan pTs)
      {
         string s = string.Empty;
         int nrDays = pTs.Days;
         if (nrDays > 0) 
         {
            s = nrDays.ToString() + (nrDays == 1 ? " " + TG.get("Gen_Day") + " " : " " + TG.get("Gen_Days") + " ");
            return s + (pTs - new TimeSpan(nrDays, 0, 0, 0)).ToString("T") + " h";
         }
         else 
         { 
            return pTs.ToString("T") + " h";
         }
      }

      /// <summary>
      /// Measures the rendered width of pText with the control's font family, style, weight,
      /// stretch and size in the current culture. The result is in device-independent units and can
      /// be used to size columns or controls to their content.
      /// </summary>
      public static double GetTextWidth(string pText, Control pControl)
      {
         FormattedText ft = new FormattedText(pText,
                                               CultureInfo.CurrentCulture,
                                               FlowDirection.LeftToRight,
                                               new Typeface(pControl.FontFamily, pControl.FontStyle, pControl.FontWeight, pControl.FontStretch),
                                               pControl.FontSize,
                                               pControl.Foreground);
         // Here's the actual text length ...
         return ft.Width;
      }

      /// <summary>
      /// Returns MessageBoxResult.Yes or No; closing the box is reported by WPF as No for a YesNo
      /// box.
      /// </summary>
      public static MessageBoxResult QuestionBox(string pQuestionStr, string pTitle)
      {
         return MessageBox.Show(pQuestionStr, pTitle, MessageBoxButton.YesNo, MessageBoxImage.Question);
      }

      /// <summary>
      /// On a parse failure it shows an error, puts focus and selection back in the box for
      /// correction and returns int.MinValue as the failure marker, which callers must test for.
      /// </summary>
      public static int TextBoxToInt(TextBox tbx)
      {
         int v;
         if (!int.TryParse(tbx.Text, out v))
         { 
            ErrorMsgBox(TG.get("Msg_NotANumber", tbx.Text), TG.get("Gen_Info"));
            tbx.Focus();
            tbx.SelectAll();
            v = int.MinValue;
         }
         return v;
      }

      /// <summary>
      /// Range-checked variant. The first failing check decides the message: not a number, below
      /// pMin, then above pMax. For example, with range 1..10 and text "12", the message names the
      /// maximum 10 and the result is int.MinValue.
      /// </summary>
      public static int TextBoxToInt(TextBox tbx, int pMin, int pMax)
      {
         int v;
         string msg = string.Empty;
         if (!int.TryParse(tbx.Text, out v))
         {
            msg = TG.get("Msg_NotANumber", tbx.Text);
         }
         else if (v < pMin)
         {
            msg = TG.get("Gen_MinValue") + ": " + pMin.ToString();
         }
         else if (v > pMax)
         {
            msg = TG.get("Gen_MaxValue") + ": " + pMax.ToString();
         }
         if (msg != string.Empty)
         {
            ErrorMsgBox(msg, TG.get("Gen_Hint") + " ...");
            tbx.Focus();
            tbx.SelectAll();
            v = int.MinValue;
         }
         return v;
      }

      /// <summary>
      /// Same flow as the integer version, with double.MinValue as the failure marker.
      /// double.TryParse uses the current culture, so the decimal separator accepted depends on the
      /// culture set for the thread.
      /// </summary>
      public static double TextBoxToDouble(TextBox tbx, double pMin, double pMax)
      {
         double v;
         string msg = string.Empty;
         if (!double.TryParse(tbx.Text, out v))
         {
            msg = TG.get("Msg_NotANumber", tbx.Text);
         }
         else if (v < pMin)
         {
            msg = TG.get("Gen_MinValue") + ": " + pMin.ToString();
         }
         else if (v > pMax)
         {
            msg = TG.get("Gen_MaxValue") + ": " + pMax.ToString();
         }
         if (msg != string.Empty)
         {
            ErrorMsgBox(msg, TG.get("Gen_Hint") + " ...");
            tbx.Focus();
            tbx.SelectAll();
            v = double.MinValue;
         }
         return v;
      }

      /// <summary>
      /// Guesses a file's encoding from its first four bytes. Bytes not read from a file shorter
      /// than four bytes stay zero, so an empty file falls through to Encoding.Default. A missing
      /// or locked file sets ErrorText and returns null.
      /// </summary>
      public static Encoding GetEncoding(string pFilePath)
      {
         Encoding enc;
         try
         {
            using (var reader = new FileStream(pFilePath, FileMode.Open))
            {
               var bom = new byte[4];
               reader.Read(bom, 0, 4);

               // The test on bytes 2 and 3 keeps FF FE 00 00 for the UTF-32 branch below; this
               // branch must stay ahead of it, or a UTF-16 file starting with FF FE would never
               // reach its own case.
               if (bom[0] == 0xff && bom[1] == 0xfe && (bom[2] != 0 || bom[3] != 0)) // FF FE 00 00 ist UTF-32 LE (unten)
               {
                  enc = Encoding.Unicode;
               }
               else if (bom[0] == 0xfe && bom[1] == 0xff)
               {
                  enc = Encoding.BigEndianUnicode;
               }
               else if (bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) //UTF-8 with BOM
               {
                  enc = Encoding.UTF8;
               }
               else if (bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0 && bom[3] == 0)
               {
                  enc = Encoding.UTF32;
               }
               else if (bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff)
               {
                  enc = Encoding.UTF32;
               }
               else if (bom[0] == 0x2b && bom[1] == 0x2f && bom[2] == 0x76 && (bom[3] == 0x38 || bom[3] == 0x39 || bom[3] == 0x2b || bom[3] == 0x2f))
               {
                  enc = Encoding.UTF7;
               }
               else if (bom[0] > 0 && bom[1] == 0)
               {
                  enc = Encoding.Unicode;
               }
               else if (bom[0] == 0 && bom[1] > 0)
               {
                  enc = Encoding.BigEndianUnicode;
               }
               else
               {
                  enc = Encoding.Default; //this is the lovely guess
               }
            }
         }
         catch (Exception ex)
         {
            ErrorText = ex.Message;
            return null;
         }
         return enc;
      }

      /// <summary>
      /// Writes the value least-significant byte first: 0x0102 gives 02 01 00 00 00 00 00 00.
      /// Exactly 8 bytes are taken, so the sign-extending shift of a negative value does no harm.
      /// </summary>
      public static byte[] LongToBytes(long pL)
      {
         byte[] result = new byte[8];
         for (int i = 0; i < 8; i++)
         {
            result[i] = (byte)(pL & 0xff);
            pL >>= 8;
         }
         return result;
      }

      public static byte[] ULongToBytes(ulong pL)
      {
         byte[] result = new byte[8];

         for (int i = 0; i < 8; i++)
         {
            result[i] = (byte)(pL & 0xff);
            pL >>= 8;
         }
         return result;
      }

      /// <summary>
      /// Inverse of LongToBytes: starts at bs[7] and shifts each lower byte in, so the array must
      /// hold at least 8 bytes. Bytes beyond index 7 are ignored.
      /// </summary>
      public static long BytesToLong(byte[] bs)
      {
         long result = 0;
         for (int i = 7; i >= 0; i--)
         {
            result <<= 8;
            result |= bs[i];
         }
         return result;
      }

      public static ulong BytesToULong(byte[] bs)
      {
         ulong result = 0;
         for (int i = 7; i >= 0; i--)
         {
            result <<= 8;
            result |= bs[i];
         }
         return result;
      }

      /// <summary>
      /// Asks WMI for all Win32_NetworkAdapter instances and returns the first non-empty MAC
      /// address string. Any WMI failure is swallowed and yields an empty string.
      /// </summary>
      public static string GetMacAddress()
      {
         string macAddr = string.Empty;
         try
         {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection moc = mc.GetInstances();
            
            foreach (ManagementObject mo in moc)
            {
               if (mo != null)
               {
                  if (mo["MacAddress"] != null)
                  {
                     macAddr = mo["MACAddress"].ToString();
                     if (macAddr != string.Empty)
                     {
                        break;
                     }
                  }
               }
            }
         }
         catch (Exception)
         {
         }
         return macAddr;
      }

      /// <summary>
      /// Same WMI query, collecting the address of every adapter that reports one; failures leave
      /// the list as far as it got, possibly empty.
      /// </summary>
      public static List<string> GetMacAddresses()
      {
         List<string> list = new List<string>();
         try
         {
            ManagementClass mc = new ManagementClass("Win32_NetworkAdapter");
            ManagementObjectCollection moc = mc.GetInstances();

            foreach (ManagementObject mo in moc)
            {
               if (mo != null)
               {
                  if (mo["MacAddress"] != null)
                  {
                     list.Add(mo["MACAddress"].ToString());
                  }
               }
            }
         }
         catch (Exception)
         {
         }
         return list;
      }


      /// <summary>
      /// Reads the major part of the runtime version, e.g. 4 from "4.0.30319.42000". A failed parse
      /// leaves 0 from TryParse, so the result is then false.
      /// </summary>
      public static bool CheckFramework4()
      {
         string s = Environment.Version.ToString();
         string[] vs = s.Split('.');
         int mv = -1;
         if (vs.Length > 0) 
         {
            bool ok = int.TryParse(vs[0],out mv);
         }
         return mv >= 4;
      }
      
      /// <summary>
      /// Deep copy by a DataContractSerializer round trip through a memory stream.
      /// preserveObjectReferences is true, so shared references and cycles inside the object graph
      /// are kept in the copy.
      /// </summary>
      public static T Clone<T>(T source)
      {
         // The Serializable check runs before the null test, so a non-serializable T throws even
         // for a null source.
         if (!typeof(T).IsSerializable)
         {
            throw new ArgumentException("The type must be serializable.", "source");
         }

         DataContractSerializer serializer;
         Stream stream; 
         // Don't serialize a null object, simply return the default for that object
         if (Object.ReferenceEquals(source, null))
         {
            return default(T);
         }

         serializer = new DataContractSerializer(typeof(T), null, int.MaxValue, false, true, null);
         stream = new MemoryStream();
         using (stream)
         {
            serializer.WriteObject(stream, source);
            stream.Seek(0, SeekOrigin.Begin);
            return (T)serializer.ReadObject(stream);
         }
      }

      /// <summary>
      /// Sets the proxy used by the download methods; an empty server name means they connect
      /// without a proxy.
      /// </summary>
      public static void SetProxy(string pProxyServerName, int pPortNr)
      {
         _proxyServer = pProxyServerName;
         _proxyPortNr = pPortNr;
      }


      /// <summary>
      /// Downloads pUrl to a file and classifies failures into InternetResult values. With no
      /// destination it downloads into a temp file and deletes it again, so the call only checks
      /// that the download works. ErrorText and ProxyChanged are reset on each call.
      /// </summary>
      public static InternetResult DownLoadFilePlus(string pUrl, string pDestinationPath)
      {
         InternetResult result = InternetResult.Ok;
         ErrorText = string.Empty;
         bool tempIsUsed = false;
         ProxyChanged = false;  // true erst nach neuer Proxy-Eingabe und erfolgreichem Download
         WebClient client = null;
         string dest = pDestinationPath;
         if (string.IsNullOrEmpty(dest)) 
         {
            tempIsUsed = true;
            dest = Path.GetTempFileName();
         }
         try
         {
            client = new WebClient();
            
            if (!string.IsNullOrEmpty(_proxyServer))
            {
               WebProxy proxy = new WebProxy(_proxyServer, _proxyPortNr);
               proxy.Credentials = CredentialCache.DefaultCredentials;
               client.Proxy = proxy;
            }

            // An existing destination file is removed before the download.
            if (File.Exists(dest)) File.Delete(dest);
            client.DownloadFile(pUrl, dest);
            result = InternetResult.Ok;
            if (tempIsUsed) File.Delete(dest);
         }
         catch (Exception ex)
         {
            // The exception text is lower-cased and tested in a fixed order: proxy, host name
            // resolution, no connection, URL not found, otherwise Unknown. The first test that
            // matches decides the result.
            string msg = ex.Message.ToLower();
            if (ProxyProb(msg))
            {
               result = InternetResult.ProxyAuthentificatonRsequired;
               // The proxy dialog opens at most once per process. Because the flag is set before
               // the retry, the recursive call cannot open it again, so recursion stays one level
               // deep.
               if (!_proxyOneTimeOpened)
               {
                  ProxyDlg dlg = new ProxyDlg(_proxyServer, _proxyPortNr);
                  dlg.ShowDialog();
                  _proxyOneTimeOpened = true; // nur einmal nachfragen 
                  if (dlg.InputDone)
                  {
                     _proxyServer = dlg.ServerName;
                     _proxyPortNr = dlg.PortNr;
                     result = DownLoadFilePlus(pUrl, pDestinationPath);
                     // ProxyChanged is set only after the recursive call, which resets it at its
                     // start, has succeeded with the new settings.
                     if (result == InternetResult.Ok) ProxyChanged = true; 
                  }
               } // no new request for proxy input
            }
            else if (HostNameResolveProb(msg))
            {
               result = InternetResult.HostNameResolveProblem;    
            }
            else if (NoInternetConnection(msg))
            {
               result = InternetResult.NoInternetConnection;
               // The no-connection message box likewise appears only once per process; later calls
               // just return the code.
               if (!_errorDlgOneTimeOpend) 
               {
                  MsgBoxes.Error(TG.get("Msg_NoInternetConnection") + "\n\n" + ex.Message);
                  _errorDlgOneTimeOpend = true;
               }
            }
            else if (UrlNotFound(msg))
            {
               result = InternetResult.UrlNotFound;
            }
            else 
            {
               result = InternetResult.Unknown;
            }
            // After a failed proxy retry, this overwrites the retry's ErrorText with the first
            // exception's message.
            if (result != InternetResult.Ok) 
            {
               ErrorText = ex.Message;
            } 
         }
         return result;
      }

      /// <summary>
      /// Matches either the word "proxy" or HTTP status 407 (proxy authentication required) in the
      /// lower-cased exception text.
      /// </summary>
      private static bool ProxyProb(string pMsg)
      {
         return pMsg.Contains("proxy") || pMsg.Contains("407");
      }

      /// <summary>
      /// The search text comes from TG.get, so the match works only if that text occurs,
      /// lower-cased, in the exception message.
      /// </summary>
      private static bool HostNameResolveProb(string pMsg)
      {
         return pMsg.Contains(TG.get("MsgPart_NotSolved"));
      }

      private static bool UrlNotFound(string pMsg)
      {
         return pMsg.Contains(TG.get("MsgPart_NotFound")) || pMsg.Contains("404");
      }

      private static bool NoInternetConnection(string pMsg)
      {
         // Needs both the fragment "remotename" and the TG.get("Gen_ApplUrlShort") text in the
         // message before a failure counts as no connection.
         return pMsg.Contains("remotename") && pMsg.Contains(TG.get("Gen_ApplUrlShort"));
      }

      /// <summary>
      /// Downloads a text page as UTF-8, using the shared proxy if one is set. On failure it
      /// returns null with ErrorText set, and it may show the same one-time proxy dialog and retry
      /// once as DownLoadFilePlus.
      /// </summary>
      public static string DownLoadStringPlus(string pUrl)
      {
         string s = null;
         ErrorText = string.Empty;
         ProxyChanged = false;  // true erst nach neuer Proxy-Eingabe und erfolgreichem Download
         WebClient client = null;
         try
         {
            client = new WebClient();
            client.Headers.Clear();
            client.Encoding = Encoding.UTF8;
            if (!string.IsNullOrEmpty(_proxyServer))
            {
               WebProxy proxy = new WebProxy(_proxyServer, _proxyPortNr);
               proxy.Credentials = CredentialCache.DefaultCredentials;
               client.Proxy = proxy;
            }
            s = client.DownloadString (pUrl);
         }
         catch (Exception ex)
         {
            s = null;
            ErrorText = TG.get("Msg_ErrorLoadingContentFile",pUrl) + "\n\n " + ex.Message; 
            string msg = ex.Message.ToLower();
            if (ProxyProb(msg) && !_proxyOneTimeOpened)
            {
               ProxyDlg dlg = new ProxyDlg(_proxyServer, _proxyPortNr);
               dlg.ShowDialog();
               _proxyOneTimeOpened = true; // nur einmal nachfragen 
               if (dlg.InputDone)
               {
                  _proxyServer = dlg.ServerName;
                  _proxyPortNr = dlg.PortNr;
                  s = DownLoadStringPlus(pUrl);
                  // The recursive call resets ErrorText first, so after a successful retry
                  // ErrorText is empty and only the retry's outcome counts.
                  if (!string.IsNullOrEmpty(s)) ProxyChanged = true;
               }
            }
         }
         // An empty body with no exception also counts as a failure for the caller: ErrorText
         // receives a generic message and "" is returned.
         if (string.IsNullOrEmpty(s) && string.IsNullOrEmpty(ErrorText))
         {
            ErrorText = string.Format("Unbekannter Fehler beim Download von <{0}>",pUrl);
         }
         return s;
      }

      /// <summary>
      /// Plain download without proxy or encoding settings. ErrorText is written only on failure,
      /// so callers should test for null rather than an empty ErrorText.
      /// </summary>
      public static string DownLoadString(string pUrl)
      {
         string s = null;
         try
         {
            WebClient client = new WebClient();
            s = client.DownloadString(pUrl);
         }
         catch (Exception ex)
         {
            ErrorText = ex.Message;
         }
         return s;
      }

      /// <summary>
      /// Turns a downloaded HTML fixture table into lines of the form "date time team1 - team2
      /// (comment)". Returns null when the download fails or no header cell containing "datum" is
      /// found; ErrorText tells which.
      /// </summary>
      public static string[] ParseHtmlClickTTtoEntryfile(string pHtmlUrl)
      {
         List<string> contLines = new List<string>();
         string html = DownLoadStringPlus(pHtmlUrl);
         if (html == null) return null;
         // Removing line breaks and then putting one before every '<' leaves one tag per array
         // entry, followed by that tag's text, which is what the row and column walkers and
         // HtmlElementContent expect.
         html = html.Replace("\n", "");
         html = html.Replace("<", "\n<"); // for later splitting
         string[] lines = html.Split(new char[]{'\n'},StringSplitOptions.RemoveEmptyEntries);
         int idx = 0;
         bool ok = false;

         for (; idx < lines.Length; idx++)
         {
            string l = lines[idx].TrimStart();
            // Locates the table by its header cell whose text contains "datum" in any letter case;
            // the row search starts from that header.
            if (l.StartsWith("<th") && l.ToLower().Contains("datum"))  
            {
               ok = true;
               break;
            }
         }
         if (!ok)
         {
            ErrorText = "TableHeader nicht gefunden.";
            return null;
         }
         TeamShortCutter.Prepare(); // Teambezeichnungen kürzen ?
         StringBuilder sbf = new StringBuilder();  // File-Content, der erzeugt werden muss 
         int column;
         string dateSt = "";
         string timeSt = "";
         string tm1St = "";
         string tm2St = "";
         string ctrSt = "";  // Comment

         while (NextTableRow(ref idx, lines))   
         {
            column = 0;
            // Columns are counted per row; the loop stops once seven have been read, and a row
            // adds an output line only when it reached column 7.
            while (NextTableCol(ref idx, lines))
            {
               if (column == 7) break; 
               column++;
               switch (column)
               {
                  case 1: break; // empty
                  case 2: 
                     string s2 = HtmlElementContent(lines[idx]);
                     // Rows with an empty date cell reuse the date of the row above, as several
                     // matches can share one date.
                     if (!string.IsNullOrEmpty(s2)) dateSt = s2;  // neues Datum nur, wenn eines da ist
                     break;
                  case 3: 
                     string ds = HtmlElementContent(lines[idx]);
                     // The first five characters are taken as the time and the rest as a comment:
                     // "19:30 v" gives time "19:30" and comment "v". A cell of five characters or
                     // less clears the comment, so no brackets are written.
                     if (ds.Length <= 5)
                     {
                        timeSt = ds;
                        ctrSt = null;
                     }
                     else
                     {
                        timeSt = ds.Substring(0, 5);
                        ctrSt = ds.Substring(5).Trim();
                     }
                     break;
                  case 4: break; // empty
                  case 5: break; // empty
                  case 6: tm1St = TeamShortCutter.GetTeamShortcut(HtmlElementContent(lines[idx])); break;
                  case 7: tm2St = TeamShortCutter.GetTeamShortcut(HtmlElementContent(lines[idx])); break;
               }
            }
            if (column == 7) contLines.Add(string.Format("{0} {1} {2} - {3}{4}", dateSt, timeSt, tm1St, tm2St,ctrSt == null ? "" : string.Format(" ({0})", ctrSt)));
         } 
         return contLines.ToArray();
      }
      /// <summary>
      /// Same parsing as the method above; the only difference is that an empty download returns an
      /// empty array here, where the method above would fail the header search and return null.
      /// </summary>
      public static string[] ParseHtmlMyTischtennisToEntryfile(string pHtmlUrl)
      {
         List<string> contLines = new List<string>();
         string html = DownLoadStringPlus(pHtmlUrl);
         if (html == null) return null;
         if (string.IsNullOrEmpty(html)) return contLines.ToArray(); // 07.08.2018
         html = html.Replace("\n", "");
         html = html.Replace("<", "\n<"); // for later splitting
         string[] lines = html.Split(new char[]{'\n'},StringSplitOptions.RemoveEmptyEntries);
         int idx = 0;
         bool ok = false;
         for (; idx < lines.Length; idx++)
         {
            string l = lines[idx].TrimStart();
            if (l.StartsWith("<th") && l.ToLower().Contains("datum"))  
            {
               ok = true;
               break;
            }
         }
         if (!ok)
         {
            ErrorText = "TableHeader nicht gefunden.";
            return null;
         }
         TeamShortCutter.Prepare(); // Teambezeichnungen kürzen ?
         StringBuilder sbf = new StringBuilder();  // File-Content, der erzeugt werden muss 
         int column;
         string dateSt = "";
         string timeSt = "";
         string tm1St = "";
         string tm2St = "";
         string ctrSt = "";  // Comment

         while (NextTableRow(ref idx, lines))   
         {
            column = 0;
            while (NextTableCol(ref idx, lines))
            {
               if (column == 7) break; 
               column++;
               switch (column)
               {
                  case 1: break; // empty
                  case 2: 
                     string s2 = HtmlElementContent(lines[idx]);
                     if (!string.IsNullOrEmpty(s2)) dateSt = s2;  // neues Datum nur, wenn eines da ist
                     break;
                  case 3: 
                     string ds = HtmlElementContent(lines[idx]);
                     if (ds.Length <= 5)
                     {
                        timeSt = ds;
                        ctrSt = null;
                     }
                     else
                     {
                        timeSt = ds.Substring(0, 5);
                        ctrSt = ds.Substring(5).Trim();
                     }
                     break;
                  case 4: break; // empty
                  case 5: break; // empty
                  case 6: tm1St = TeamShortCutter.GetTeamShortcut(HtmlElementContent(lines[idx])); break;
                  case 7: tm2St = TeamShortCutter.GetTeamShortcut(HtmlElementContent(lines[idx])); break;
               }
            }
            if (column == 7) contLines.Add(string.Format("{0} {1} {2} - {3}{4}", dateSt, timeSt, tm1St, tm2St,ctrSt == null ? "" : string.Format(" ({0})", ctrSt)));
         } 
         return contLines.ToArray();
      }

      /// <summary>
      /// Moves past the current entry to the next entry starting with "&lt;tr". Returns false when
      /// it meets "&lt;/table" first or runs off the end; the assignment inside the condition
      /// records the "&lt;/table" case.
      /// </summary>
      private static bool NextTableRow(ref int pIdx, string[] pLines)
      {
         pIdx++;
         bool end = false;
         while (pIdx < pLines.Length && !pLines[pIdx].TrimStart().StartsWith("<tr") && !(end = pLines[pIdx].TrimStart().StartsWith("</table")))
         {
            pIdx++;
         }
         return !end && pIdx < pLines.Length;
      }

      /// <summary>
      /// Moves to the next "&lt;td" or "&lt;/tr" entry and returns true when one was found. A
      /// "&lt;/tr" also returns true, so callers count it as a column.
      /// </summary>
      private static bool NextTableCol(ref int pIdx, string[] pLines)
      {
         pIdx++;
         while (pIdx < pLines.Length && !pLines[pIdx].TrimStart().StartsWith("<td") && !pLines[pIdx].TrimStart().StartsWith("</tr") )
            pIdx++;
         return pIdx < pLines.Length;
      }

      /// <summary>
      /// Returns the text after the first '&gt;', with "&amp;nbsp;" removed and trimmed:
      /// "&lt;td&gt;Team A&amp;nbsp;" gives "Team A". A line without '&gt;' is returned whole, and
      /// one ending in '&gt;' gives "".
      /// </summary>
      private static string HtmlElementContent(string pHtmlLine)
      {
         int idx = pHtmlLine.IndexOf(">") + 1;
         return idx < pHtmlLine.Length ? pHtmlLine.Substring(idx).Replace("&nbsp;","").Trim() : "";
      }

      /// <summary>
      /// Reads a URL through an explicit proxy with default credentials and decodes it as UTF-8 in
      /// 256-character chunks. Returns "" on failure with ErrorText set, or the part already read
      /// if the failure came mid-stream.
      /// </summary>
      public static string DownLoadStringViaWebRequest(string pUrl, string pProxyNode, int pPortNr)
      {
         string content = "";
         HttpWebResponse webResponse = null;
         try
         {
            WebProxy wp = new WebProxy(pProxyNode, pPortNr);
            wp.Credentials = CredentialCache.DefaultCredentials;
            WebRequest request = WebRequest.Create(pUrl);
            request.Proxy = wp;

            webResponse = (HttpWebResponse)request.GetResponse();
            Stream objStream = webResponse.GetResponseStream();

            Encoding enc = System.Text.Encoding.GetEncoding("utf-8");
            StreamReader sr = new StreamReader(objStream, enc);

            // Read out the buffer - read up to 256 characters at a time
            char[] readBuffer = new char[256];
            int bytesRead = sr.Read(readBuffer, 0, 256);
            while (bytesRead > 0)
            {
               String currString = new String(readBuffer, 0, bytesRead);
               content += currString;
               bytesRead = sr.Read(readBuffer, 0, 256);
            }

            // Cleanup
            webResponse.Close();
            objStream.Close();
            sr.Close();
         }
         catch (Exception ex)
         {
            ErrorText = TG.get("Msg_ErrorReadingFromUrlViaProxy", pUrl, pProxyNode) + "\n\n" + ex.Message;
         } 
         finally
         {
            if (webResponse != null) webResponse.Close(); // schließt auch Stream und Verbindung nach einem Fehler
         }
         return content;
      }


      /// <summary>
      /// Appends to or replaces the file depending on pFileWriteMode, with the given encoding.
      /// Returns Result.Ok or Result.Error with ErrorText set; this method never returns Warning.
      /// </summary>
      public static Result WriteToTextFile(string pFileName, FileWriteMode pFileWriteMode, Encoding pEncoding, string pText)
      {
         Result res;
         StreamWriter sw = null;
         try
         {
            bool append = pFileWriteMode == FileWriteMode.Append ? true : false;
            sw = new StreamWriter(pFileName, append, pEncoding);
            sw.Write(pText);
            sw.Close();
            res = Result.Ok;
         }
         catch (Exception ex)
         {
            if (sw != null) sw.Close();
            ErrorText = "Fehler beim Schreiben auf Textdatei [" + pFileName + "] !\n" + ex.Message;
            res = Result.Error;
         }
         return res;
      }

      /// <summary>
      /// Serializes pObject as XML with XmlSerializer. Returns false only when the target folder is
      /// missing; a bare file name gives an empty folder path, which also counts as missing.
      /// Serialization exceptions are not caught and reach the caller after the writer is closed.
      /// </summary>
      public static bool WriteToXML<T>(T pObject, string pDstFilePath)
      {
         bool ok = false;
         string directoryPath = Path.GetDirectoryName(pDstFilePath);
         if (!Directory.Exists(directoryPath))
         {
            ErrorText = "Ziel-Verzeichnis [" + directoryPath + "] existiert nicht";
            return false;
         }
         StreamWriter sw = null;
         try
         {
            XmlSerializer serializer = new XmlSerializer(typeof(T));
            sw = new StreamWriter(pDstFilePath);
            serializer.Serialize(sw, pObject);
            ok = true;
         }
         finally 
         { 
            if (sw != null) 
            {
               sw.Close(); 
               sw.Dispose(); 
            }
         }
         return ok;
      }

      /// <summary>
      /// Deserializes T from an XML file and returns default(T) with ErrorText set on any failure.
      /// </summary>
      public static T ReadFromXML<T>(string pSrcFilePath)
      {
         T res;
         res = default(T);
         StreamReader sr = null;
         try
         {
            XmlSerializer ser = new XmlSerializer(typeof(T));
            sr = new StreamReader(pSrcFilePath);
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are rejected and no XmlResolver is set, so the reader fetches no external
            // entities while reading the file.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            res = (T)ser.Deserialize(XmlReader.Create(sr, settings));
         }
         catch (Exception ex)
         {
            ErrorText = "Fehler in ReadFromXML\n-----------------\n " + ex.Message;
         }
         finally
         {
            if (sr != null) 
            { 
               sr.Close(); 
               sr.Dispose(); 
            }
         }
         return res;
      }

      /// <summary>
      /// Reads a text resource embedded in the WPF application, addressed by a relative URI with a
      /// leading '/'. It returns its lines, or null with ErrorText set. An existing but empty
      /// resource gives an empty array, not null.
      /// </summary>
      public static string[] GetTextResource(string pFilePath)
      {
         List<string> lines = null;
         try
         {
            StreamResourceInfo sri = System.Windows.Application.GetResourceStream(new Uri("/"+pFilePath, UriKind.Relative));
            if (sri != null) 
            {
               lines = new List<string>();
               using (StreamReader sr = new StreamReader(sri.Stream))
               {
                  string line;
                  while ((line = sr.ReadLine()) != null)
                  {
                     lines.Add(line);
                  }
               } 
            }
            else 
            {
               ErrorText = TG.get("Msg_ResourceNotFound", pFilePath);
            }
         }
         catch (Exception ex)
         {
            ErrorText = TG.get("Msg_ErrorReadingResource", pFilePath) + "\n------------------------------\n" + ex.Message;
         }
         return  lines != null ? lines.ToArray() :  null;
      }

      /// <summary>
      /// DNS lookup of a host name; returns null with ErrorText set when resolution fails.
      /// </summary>
      public static System.Net.IPAddress[] NameToAddress(string pHostName)
      {
         System.Net.IPAddress[] addr = null;
         try
         {
            System.Net.IPHostEntry hostEnt = System.Net.Dns.GetHostEntry(pHostName);
            addr = hostEnt.AddressList;
         }
         catch (Exception ex)
         {
            ErrorText = "  " + ex.Message;
         }
         return addr;
      }

      /// <summary>
      /// True when the lookup returned at least one address of any address family.
      /// </summary>
      public static bool HostExists(string pHostName)
      {
         System.Net.IPAddress[] ipv4s = NameToAddress(pHostName);
         return ipv4s != null && ipv4s.Length > 0;
      }

      /// <summary>
      /// Liefert Dateiname ohne Extension (die letzte nach Punkt im Pfad)
      /// </summary>
      /// <param name="pPath"></param>
      /// <returns></returns>
      public static string RemoveExt(string pPath)
      {
         // Path.GetExtension includes the dot, so "a/b.txt" loses ".txt" (4 characters) and
         // becomes "a/b"; a path without an extension comes back unchanged.
         string e = Path.GetExtension(pPath);
         int l = e != null ? e.Length : 0;
         return pPath.Substring(0, pPath.Length - l);
      }

      /// <summary>
      /// Whole-word search: a match counts only if the characters on both sides are string
      /// boundaries or IsLimiter characters. In "1.Herren II", "Herren" matches because '.' and ' '
      /// surround it, while "Herr" does not, since 'e' follows. Later occurrences are checked until
      /// one qualifies.
      /// </summary>
      public static bool ContainsWord(string pText, string pSearchStr)
      {
         bool dabei = false;
         if (!string.IsNullOrEmpty(pSearchStr))
         {
            int pos1 = pText.IndexOf(pSearchStr);
            int pos2 = pos1 + pSearchStr.Length;
            while (!dabei && pos1 >= 0)
            {
               if ((pos1 == 0 || IsLimiter(pText, pos1 - 1)) && (pos2 >= pText.Length || IsLimiter(pText, pos2)))
               {
                  dabei = true;
               }
               pos1 = pText.IndexOf(pSearchStr, pos1 + 1); // auch spätere Vorkommen prüfen
               pos2 = pos1 + pSearchStr.Length;
            }
         }
         return dabei;
      }

      /// <summary>
      /// Teilstring, der von Buchstaben oder Ziffern (und dadurch löst nicht begrenzt wird, z.B. der Punkt in "1.Herren")
      /// </summary>
      /// <param name="pText"></param>
      /// <param name="pIdx"></param>
      /// <returns></returns>
      private static bool IsLimiter(string pText, int pIdx)
      {
         // Any character that is neither a letter nor a digit separates words, including
         // punctuation such as the '.' in "1.Herren".
         return !char.IsLetter(pText,pIdx) && !char.IsDigit(pText,pIdx);
      }

      /// <summary>
      /// Unpacks the Outlook filter options from the setup object into the full overload.
      /// </summary>
      public static List<Outlook.AppointmentItem> GetOutlookCalendarEntries(DateTime pFrom, DateTime pTo, BasicSetup pSetup)
      {
         return GetOutlookCalendarEntries(pFrom, pTo, 
                                          pSetup.OL_LoadMainCal, pSetup.OL_LoadSubCals, pSetup.OL_SubCalsFilter,
                                          pSetup.OL_BirthdaysOnly,pSetup.OL_NoBirthdays,
                                          pSetup.OL_PrivateOnly,pSetup.OL_NoPivates, 
                                          pSetup.OL_Categories);      
      }

      /// <summary>
      /// Writes one diagnostic console line per appointment with subject padded to 30 characters,
      /// start, end and recurrence flag.
      /// </summary>
      private static void WriteOe(Outlook.AppointmentItem oe)
      {
         Console.WriteLine("  IN : Subject: " + oe.Subject.PadRight(30) +
                           "  from " + oe.Start.ToString("G") +
                           "  to " + oe.End.ToString("G") + 
                           "  isRec.: " + oe.IsRecurring);
      }

      /// <summary>
      /// Gathers appointments from the default Outlook calendar and/or its direct subfolders
      /// through COM, then filters them by time range, birthday rule, sensitivity and categories.
      /// Returns null with ErrorText set if anything fails, for example when Outlook cannot be
      /// started.
      /// </summary>
      public static List<Outlook.AppointmentItem> GetOutlookCalendarEntries(DateTime pFrom, DateTime pTo, 
                                                                    bool pLoadMainCalEntries, bool pLoadSubCalsEntries, string pSubCalsFilter, 
                                                                    bool pBirthdaysOnly, bool pNoBirthdays, 
                                                                    bool pPrivatesOnly, bool pNoPrivates, 
                                                                    string pCategories)
      {
         List<Outlook.AppointmentItem> li;
         try
         {
            li = new List<Outlook.AppointmentItem>();

            Outlook.Application app = new Outlook.Application();
            Outlook.NameSpace ns = app.GetNamespace("MAPI");
            Outlook.MAPIFolder calfolder = ns.GetDefaultFolder(Outlook.OlDefaultFolders.olFolderCalendar);

            List<Outlook.AppointmentItem> allItems = new List<Outlook.AppointmentItem>();
            Outlook.Items outItems;
            string[] dirFilter;
            bool invers;
            if (pLoadMainCalEntries)
            {
               outItems = calfolder.Items;
               outItems.IncludeRecurrences = false; 
               foreach (var it in calfolder.Items)
               {
                  allItems.Add(it as Outlook.AppointmentItem);
               }
            }
            if (pLoadSubCalsEntries)
            {
               // A leading '!' turns the comma-separated subfolder filter into an exclusion list;
               // the filter is lower-cased so it can be compared with lower-cased folder names.
               if (!string.IsNullOrEmpty(pSubCalsFilter))
               {
                  int startIdx;
                  if (!pSubCalsFilter.StartsWith("!")) 
                  {
                     startIdx = 0;
                     invers = false;
                  }
                  else 
                  {
                     startIdx = 1;
                     invers = true;
                  }
                  string fs = pSubCalsFilter.Substring(startIdx).Trim().ToLower();
                  dirFilter = fs.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
               }
               else 
               {
                  dirFilter = null;
                  invers = false;
               }
               foreach (Outlook.MAPIFolder sf in calfolder.Folders)
               {
                  bool accept = true;
                  if (dirFilter != null)
                  {
                     string folderName = sf.Name.ToLower();
                     accept = false;
                     // Substring match on the folder name: with filter "!sport" a folder
                     // "Sportverein" contains "sport" and so is accepted, then the inversion
                     // rejects it.
                     foreach (string subStr in dirFilter)
                     {
                        /*                                       Name                   Filter  Invert  Accept?
                         * --------------------------------------------------------------------------------------
                         * 1) 'Sport,Lande' oder                 Immer im Filter        false   false   true
                         *    ' Sport , Lande '                             
                         * Ordner "Kalender/Sport/Schwimmen"  -> darin                                        
                         * Ordner "Kalender/Lande/Schweden"   -> darin                    false   false   true
                         * Ordner "Kalender/Verein/Pokalspiel"-> nicht drin               false   false   false
                         * 
                         * 2) '!Sport,Lande' oder               Jetzt via Invert         true    true
                         *    '!Sport,Lande' oder                          
                         * Ordner "Kalender/Sport/Schwimmen"  -> jetzt via Invert         false   true    false
                         * Ordner "Kalender/Lande/Schweden"   -> jetzt via Invert         false   true    false    
                         * Ordner "Kalender/Verein/Pokalspiel"-> jetzt via Invert         false   true    true
                         * 
                         */
                        if (folderName.Contains(subStr))
                        {
                           accept = true;
                           break;
                        }
                     }
                     if (invers) accept = !accept;
                  }
                  if (accept)
                  {
                     // IncludeRecurrences is off, so a recurring series is read as a single item
                     // and its recurrence pattern is inspected later.
                     outItems = sf.Items;
                     outItems.IncludeRecurrences = false;
                     foreach (var it in outItems)
                     {
                        allItems.Add(it as Outlook.AppointmentItem);
                     }
                  }
               }
            }
            string[] catKey1Filter;
            if (!string.IsNullOrEmpty(pCategories)) catKey1Filter = pCategories.Split(new char[]{','},StringSplitOptions.RemoveEmptyEntries);
            else catKey1Filter = null;
            UInt64 cnt = 0;
            foreach (var oe in allItems)
            {
               // Entries that are not appointments (the 'as' cast gave null) are skipped.
               if (oe == null) continue; 
               cnt++;
               // 1:: Erforderliche zeitliche Größen prüfen
               if (!oe.IsRecurring && oe.Start < pFrom || oe.Start > pTo) 
               {
                  continue;
               } 
               // A yearly recurring series counts as a birthday. BirthdaysOnly is checked first,
               // so NoBirthdays has no effect when both are set.
               if (pBirthdaysOnly)
               {
                  if (!oe.IsRecurring)
                  {
                     continue;
                  }
                  else
                  {
                     var rp = oe.GetRecurrencePattern();
                     if (rp.RecurrenceType != Outlook.OlRecurrenceType.olRecursYearly)
                     {
                        continue;
                     }
                  }
               }
               else if (pNoBirthdays)
               {
                  if (oe.IsRecurring)
                  {
                     var rp = oe.GetRecurrencePattern();
                     if (rp.RecurrenceType == Outlook.OlRecurrenceType.olRecursYearly) 
                     {
                        continue;
                     }
                  }
               }
               // 2:: Keywords prüfen
               if (OeIsValid(oe, pPrivatesOnly, pNoPrivates, catKey1Filter)) li.Add(oe);
            } // foreach

         }
         catch (Exception ex)
         {
            ErrorText = ex.Message;
            li = null;
         }
         return li;
      }

      /// <summary>
      /// Adds the signed offset to each channel and clamps it to 0..255: R 250 + 10 gives 255, G 5
      /// - 10 gives 0. FromRgb makes the result fully opaque.
      /// </summary>
      public static Color ColorOffs(Color pC, sbyte pOffs)
      {
         return Color.FromRgb((byte)Max(0, Min(255, pC.R + pOffs)), (byte)Max(0, Min(255, pC.G + pOffs)), (byte)Max(0, Min(255, pC.B + pOffs)));
      }

      public static SolidColorBrush ScbhOffs(Color pC, sbyte pOffs)
      {
         return new SolidColorBrush(ColorOffs(pC, pOffs));
      }

      /// <summary>
      /// Gregorian Easter computation from the year alone. f is the day offset from March 28: f = 3
      /// gives month 3 + (43 / 44) = 3 and day 3 + 28 = 31, while f = 10 gives month 3 + (50 / 44)
      /// = 4 and day 10 + 28 - 31 = 7.
      /// </summary>
      public static DateTime GetEasterSunday(int pYear)
      {
        	int a;
        	a = pYear % 19;

         int b, c;
         b = pYear / 100;
         c = (b - (b / 4) - (((8 * b) + 13) / 25) + (19 * a) + 15) % 30;
       
         int e;
         int d;
         d = (c - (c / 28) * (1 - ((29 / (c + 1)) * ((21 - a) / 11))));
         e = (pYear + (pYear / 4) + d + 2 - b + (b / 4)) % 7; // Korrektur auf dem Wochentag
       
         int f;
         f = d - e;
       
         int ostMonat = 3 + ((f + 40) / 44);  // Tag von Ostern, Monat evtl. ins nächste schieben
         int ostTag = f + 28 - 31 * (ostMonat / 4);
         
         return new DateTime(pYear, ostMonat, ostTag);
      }

      /// <summary>
      /// Umlaute ersetzen:   Ä,ä -> Ae
      ///                     Ö,ö -> Oe
      ///                     Ü,ü -> Ue
      /// </summary>
      /// <param name="pText"></param>
      /// <returns></returns>
      public static string ReplaceUmlaute(string pText)
      {
         // A null input returns null; only these six characters are replaced.
         return pText == null ? null :
                pText.Replace(@"Ä",@"Ae").Replace(@"ä",@"ae").Replace(@"Ö",@"Oe").Replace(@"ö",@"oe").Replace(@"Ü",@"Ue").Replace(@"ü",@"ue");
      }

      /// <summary>
      /// Sets the thread's culture and UI culture to en-IN and makes WPF elements format with it by
      /// overriding the default of FrameworkElement.Language. It should run once, before any
      /// windows are created; overriding the metadata a second time for the same type throws.
      /// </summary>
      public static void InitializeCultures()
      {
         System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.GetCultureInfo("en-IN");
         System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.GetCultureInfo("en-IN");
         
         FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
            new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(System.Globalization.CultureInfo.CurrentCulture.IetfLanguageTag)));
      }

      public static bool IsCommentLine(string pLine)
      {
         // A null line counts as a comment, as does a line whose first character is '#' or '!';
         // leading spaces are not skipped.
         return pLine == null || pLine.StartsWith(@"#") || pLine.StartsWith("!");
      }

      /// <summary>
      /// Hilfsfunktion, baut römische Zahlen zu Zahlen von I - X um
      /// </summary>
      /// <param name="pRoemStr"></param>
      /// <returns></returns>
      public static string RoemischToArabischeZiffern(string pRoemStr)
      {
         return pRoemStr == "I" ? "1" :
                pRoemStr == "II" ? "2" :
                pRoemStr == "III" ? "3" :
                pRoemStr == "IV" ? "4" :
                pRoemStr == "V" ? "5" :
                pRoemStr == "VI" ? "6" :
                pRoemStr == "VII" ? "7" :
                pRoemStr == "VIII" ? "8" :
                pRoemStr == "IX" ? "9" :
                pRoemStr == "X" ? "10" : null;
      }

      /// <summary>
      /// Liefert Teil rechts von Trennzeichen = plus 1 nach Trennzeichen und dann getrimmt
      /// </summary>
      /// <param name="pParseStr"></param>
      /// <param name="pTrz"></param>
      /// <returns></returns>
      public static string RightSide(string pParseStr,char pTrz)
      {
         // Separator at position 0, missing or last gives an empty string: "Port = 8080" gives
         // "8080", "=x" gives "".
         int pos = pParseStr.IndexOf(pTrz);
         return pos > 0 && pos < pParseStr.Length - 1 ? pParseStr.Substring(pos + 1).Trim() : string.Empty;
      }

      /// <summary>
      /// Liefert Teil rechts von '='
      /// </summary>
      /// <param name="pParseStr"></param>
      /// <returns></returns>
      public static string RightSide(string pParseStr)
      {
         return RightSide(pParseStr, '=');
      }

      /// <summary>
      /// Liefert Zeichenkette links von einer Zahl, die Zahl selber, rechts von einer Zahl
      /// </summary>
      /// <param name="pInpStr"></param>
      /// <param name="pLeftStr"></param>
      /// <param name="pNbr"></param>
      /// <param name="pRightStr"></param>
      public static void ExtractNumber(string pInpStr,out string pLeftStr,out int pNbr,out string pRightStr)
      {
         // Splits on the last run of digits: "Herren 2 Nord" gives left "Herren ", number 2, right
         // " Nord". Without digits the left part is the whole input, the number -1 and the right
         // part "". A digit run too long for int leaves the number 0 from TryParse.
         pLeftStr = pInpStr;
         pRightStr = string.Empty;
         pNbr = -1;
         if (string.IsNullOrEmpty(pInpStr)) return;
         int numEnd = -1;
         int numStart = -1;
         int idx = pInpStr.Length - 1;
         while (idx >= 0 && !char.IsDigit(pInpStr[idx])) idx--;
         if (idx >= 0)
         {
            numEnd = idx;
            idx--;
            while (idx >= 0 && char.IsDigit(pInpStr[idx])) idx--;
            numStart = idx + 1;
            pLeftStr = pInpStr.Substring(0, numStart);
            bool ok = int.TryParse(pInpStr.Substring(numStart, numEnd - numStart + 1),out pNbr);
            pRightStr = pInpStr.Substring(numEnd + 1);
         }
      }

      /// <summary>
      /// Getter/Setter
      /// </summary>
      public static bool ProxyChanged { get; private set; }

      /// <summary>
      /// Getter/Setter
      /// </summary>
      public static string ErrorText { get; private set; }

      /// <summary>
      /// Shares its backing field with SetProxy and the download methods, so a proxy entered in the
      /// dialog is visible here.
      /// </summary>
      public static string ProxyServer
      {
         get { return _proxyServer; }
         set { _proxyServer = value; }
      }

      public static int ProxyPortNr
      {
         get { return _proxyPortNr; }
         set { _proxyPortNr = value; }
      }
      #endregion

      #region private types
      /// <summary>
      /// Values follow System.DayOfWeek numbering, Sunday = 0, which DayOfWeekStrGerman relies on
      /// for its cast.
      /// </summary>
      private enum DayOfWeekGerman
      {
         So = 0,
         Mo = 1,
         Di = 2,
         Mi = 3, 
         Do = 4,
         Fr = 5, 
         Sa = 6
      }
      #endregion

      #region public types
      public enum FileWriteMode
      {
         Append = 0,
         Overwrite = 1
      }

      public enum InternetResult
      {
         Ok = 0,
         HostNameResolveProblem = 1,
         ProxyAuthentificatonRsequired = 2,
         UrlNotFound = 3,
         NoInternetConnection = 4,
         DoItLater = 5,
         Unknown = 6
      }

      public enum Result
      {
         Ok = 0,
         Error = 1,
         Warning = 2
      }
      #endregion

      #region Privates

      /// <summary>
      /// Empty means the downloads connect without a proxy; the port is used only together with a
      /// server name.
      /// </summary>
      private static string _proxyServer = string.Empty;  
      private static int _proxyPortNr = -1;
      /// <summary>
      /// Once-per-process flags: set after the proxy dialog or the no-connection message has been
      /// shown, and never reset here.
      /// </summary>
      private static bool _proxyOneTimeOpened = false;
      private static bool _errorDlgOneTimeOpend = false;


      /// <summary>
      /// Applies the sensitivity and category filters to one appointment. PrivOnly rejects normal
      /// items, and NoPriv rejects any item that is not normal.
      /// </summary>
      private static bool OeIsValid(Outlook.AppointmentItem pOe, bool pPrivOnly, bool pNoPriv, string[] pK1Cats)
      {
         if (pPrivOnly &&  pOe.Sensitivity == Outlook.OlSensitivity.olNormal) return false;
         if (pNoPriv && pOe.Sensitivity != Outlook.OlSensitivity.olNormal) return false;
         // Kategorien
         bool ok = true;
         if (pK1Cats != null && pK1Cats.Length > 0)
         {
            if (!string.IsNullOrEmpty(pOe.Categories))
            {
               //   A-Filter                     B-Filter                       A     B    A-Accept              B - Accept
               //------------------------------------------------------------------------------------
               // 1) personalrelevant            nicht hr                       false false
               // 2) personalrelevant            personalrelevant               true  true true
               // 3) personalrelevant            (leer)                         true  true
               // 4) (leer)                      personalrelevant               true  false
               // 5) (leer)                      nicht personalrelevant         true  true           

               string[] ocl = pOe.Categories.ToLower().Split(new char[] { ';', ' ' }, StringSplitOptions.RemoveEmptyEntries);
               List<string> ecl = new List<string>(ocl);
               List<string> f = new List<string>(pK1Cats);
               bool aOk = false;
               bool bOk = true;
               bool aEmpty = true;
               // Filter entries without '!' form the include list, where one match is enough.
               // Entries with '!' form the exclude list, where one match rejects the item.
               foreach (string s in f)
               {
                  if (!s.StartsWith("!"))
                  {
                     aEmpty = false;
                     if (ecl.Contains(s.ToLower())) 
                     {
                        aOk = true;
                     }
                  }
                  else
                  {
                     if (ecl.Contains(s.Substring(1).ToLower()))    
                     {
                        bOk = false;
                        break;
                     }
                  }
               }
               // With filter "work,!hr" and categories "Work; HR", the include part matches but
               // "hr" is excluded, so the item is rejected. An item is also rejected when include
               // entries exist and none matched.
               ok = !aEmpty && !aOk ? false : bOk;
            }
            else
            {
               // An appointment without categories passes only when every filter entry is an
               // exclusion, since no include entry can match it.
               List<string> f = new List<string>(pK1Cats);
               int nrSec = f.Where(r => r.StartsWith("!")).ToList().Count;
               
               if (nrSec == f.Count) ok = true; 
               else ok = false;
            }
         }
         return ok;
      }

      #endregion
   }


   #endregion
}
