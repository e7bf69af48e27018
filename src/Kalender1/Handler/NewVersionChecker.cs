/*
 * Decides whether a newer program version exists by downloading a versions web page to a temporary
 * HTML file and reading the first version cell of its table. DoCheck limits this to once every
 * seven days, keeping the date of the last check and an optionally refused version in a Unicode
 * text file in the application folder. On request, the same pass marks and colours each table row
 * as the installed, a missing or an already present version, drops the rest of the page after the
 * table and rewrites the file for display. All state is static and shared, so the properties
 * report the results of the last call.
 */
using System;
using System.Reflection;
using System.IO;
using Kalender1.Constants;
using PrivoVan;
using Kalender1.Data;

namespace Kalender1.Handler {
	class NewVersionChecker {

		private const string LastNewVersionCheckFn = "K1_LastNewVersionCheck.txt";
		/// <summary>
		/// Minimum number of days between two online checks.
		/// </summary>
		private const int CHECK_INTERVAL = 7;

		/// <summary>
		/// Null until GetVersions runs; DeleteVersionShowFile also uses this path.
		/// </summary>
		private static string _k1VersionTempFn = null;

		private static Version _localVersion = null;
		private static Version _currentVersion = null;
		/// <summary>
		/// Read back by ReadLastNewVersionCheckDate; DoCheck only reports versions newer than this
		/// one.
		/// </summary>
		private static Version _refusedVersion = null;
		private static String _error;

		public static Version RunningVersion {
			get { return _localVersion; }
		}
		public static Version CurrentVersion {
			get { return _currentVersion; }
		}
		public static string K1VersionShowFn {
			get { return _k1VersionTempFn; }
		}
		
		public static string Error {
			get { return _error; }
			set { _error = value; }
		}

		/// <summary>
		/// Reads the running assembly version and downloads the page. On a failed download it sets
		/// Error, clears CurrentVersion and returns false. When pWriteVersionShowFile is true, the
		/// running version text is passed on so the file is marked and trimmed for display.
		/// Otherwise it returns true only if a version could be parsed.
		/// </summary>
		public static bool GetVersions(bool pWriteVersionShowFile) {
			Assembly asm = Assembly.GetExecutingAssembly();
			FileInfo fi = new FileInfo(asm.Location);
			_localVersion = asm.GetName().Version;
			_k1VersionTempFn = Path.Combine(Path.GetTempPath(), "Versionen.html");
			Util.InternetResult res = Util.DownLoadFilePlus(Consts.VersionsUrl, _k1VersionTempFn);
			if(res != Util.InternetResult.Ok) {
				_error = "Url [" + Consts.VersionsUrl + "] nicht gefunden !";
				_currentVersion = null;
				return false;
			} else
				_currentVersion = GetVersionFromK1VersionFile(_k1VersionTempFn, pWriteVersionShowFile ? RunningVersion.ToString() : null);
			return _currentVersion != null;
		}

		public static bool RunningIsCurrent() {
			if(_localVersion == null)
				GetVersions(false);
			return _currentVersion != null && _localVersion != null &&
				!(_localVersion.CompareTo(_currentVersion) < 0);
		}

		public static Version GetVersionFromK1VersionFile(string pPath, string pRunningVersionText) {
			string[] lines = null;
			bool running = !String.IsNullOrEmpty(pRunningVersionText);
			System.Text.Encoding encoding = null;
			try {
				encoding = Util.GetEncoding(pPath);
				if(encoding == null) {
					_error = "Unbekannte Kodierung der Datei [" + pPath + "]";
					return null;
				}
				lines = File.ReadAllLines(pPath, encoding);
			} catch(Exception ex) {
				_error = ex.Message;
				return null;
			}

			bool isNext = false;
			bool found = false;
			// An empty file skips the loop, leaving the result null and the file untouched.
			bool eof = lines == null || lines.Length == 0;
			bool versionStarted = false;
			int z = 0;
			string aktText = null;
			string newVersText = null;
			bool rowStarted = false;
			bool newVersion = true;
			// Each loop pass consumes one line, header skipping included, so at most the first
			// 1000 lines are examined.
			int loopGuard = 1000;
			// Without a running version, the loop stops right after the first cell is read; with
			// one, it walks on to mark every row.
			while(!eof && (running || !isNext) && loopGuard-- > 0) {
				string lineOrg = lines[z];
				string line = lineOrg.Trim();
				// Everything up to and including the first line starting with "<th" is skipped as
				// preamble.
				if(!versionStarted) {
					if(line.StartsWith("<th"))
						versionStarted = true;
					z++;
					eof = z >= lines.Length;
					continue;
				}
				// A row start arms the flag, so only the first cell of each row is read as its
				// version.
				if(line.StartsWith("<tr")) {
					rowStarted = true;
					z++;
					eof = z >= lines.Length;
					continue;
				}
				if(line.StartsWith("<td") && rowStarted) {
					rowStarted = false;
					int p = line.IndexOf('>') + 1;
					int q = line.LastIndexOf('<');
					int len = (q >= p ? q : line.Length) - p;	// without a closing tag, up to the line end
					aktText = line.Substring(p, len).Trim();
					// Only the first row read supplies the reported version.
					if(newVersion) {
						newVersion = false;
						isNext = true;
						newVersText = aktText;
					}
					// The marking rewrites the line just before the cell, so it takes effect only
					// where a bare "<tr>" stands alone on that line. Rows above the match become
					// "FEHLT", the match is marked installed, and rows below it become
					// "Vorhanden".
					if(aktText == pRunningVersionText) {
						found = true;
						lines[z - 1] = lines[z - 1].Trim().Replace("<tr>", "<tr title=\"Installierte Version\" style=\" background-color:#C8FFC8\">");
					} else if(!found) {
						lines[z - 1] = lines[z - 1].Trim().Replace("<tr>", "<tr title=\"FEHLT\" style=\" background-color:#FFF0F0\">");
					} else {
						lines[z - 1] = lines[z - 1].Trim().Replace("<tr>", "<tr title=\"Vorhanden\" style=\" background-color:#F0FFF0\">");
					}
				}
				z++;
				eof = z >= lines.Length;
			}

			Version version = null;
			if(isNext) {
				// On unparsable text TryParse leaves the version null.
				Version.TryParse(newVersText, out version);
			}
			// The file is rewritten only when the running version was found in the table.
			if(running && found) {
				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				int tableEnds = 0;
				bool tableEnd;
				foreach(string line in lines) {
					tableEnd = line.Contains("/table");
					if(tableEnd)
						tableEnds++;
					// Lines are kept up to the second line containing "/table"; after that, only
					// lines with closing table, body or html tags are kept.
					if(tableEnds < 2) {
						sb.AppendLine(line);
						continue;
					}
					if(tableEnd || line.Contains("/body") || line.Contains("/html"))
						sb.AppendLine(line);

				}
				// Overwrites the downloaded file in UTF-16, replacing its original encoding.
				Util.WriteToTextFile(pPath, Util.FileWriteMode.Overwrite,
				  System.Text.Encoding.Unicode, sb.ToString());
			}
			return version;
		}

		/// <summary>
		/// Errors are ignored, including a path that is still null because GetVersions never ran.
		/// </summary>
		public static void DeleteVersionShowFile() {
			try {
				File.Delete(_k1VersionTempFn);
			} catch(Exception) {
			}
		}

		/// <summary>
		/// On the first run, with no stored date, it only records today, so the first online check
		/// comes a week later. With a last check on the 1st and today the 8th, 7 days have passed
		/// and it checks. The date is rewritten whatever the outcome.
		/// </summary>
		public static bool DoCheck() {
			DateTime today = DateTime.Now.Date;
			DateTime lastNewVersionCheck = ReadLastNewVersionCheckDate();
			if(lastNewVersionCheck == DateTime.MinValue) {
				WriteLastNewVersionCheckDate(DateTime.Now.Date);
				return false;
			} else if((today - lastNewVersionCheck).TotalDays < CHECK_INTERVAL)
				return false;

			bool isOk = GetVersions(false);
			WriteLastNewVersionCheckDate(today);
			// A true isOk means a version was parsed, so _currentVersion is not null here. The
			// result is true only for a version newer than the running one and, when one is
			// stored, newer than the refused one.
			return isOk && (_currentVersion.CompareTo(_localVersion) > 0 &&
				(_refusedVersion != null ? _currentVersion.CompareTo(_refusedVersion) > 0 : true));
		}

		/// <summary>
		/// The first non-empty line that parses as a date becomes the date. Every later non-empty
		/// line is parsed as the refused version, so the last one wins and an unparsable one clears
		/// it. A missing file, no parsable date or a read error all yield MinValue, which DoCheck
		/// treats as a first run.
		/// </summary>
		private static DateTime ReadLastNewVersionCheckDate() {
			string newVersionCheckFs = Path.Combine(Global.ApplDir, LastNewVersionCheckFn);
			DateTime date = DateTime.MinValue;
			_refusedVersion = null;
			bool dateFound = false;
			if(File.Exists(newVersionCheckFs)) {
				try {
					string[] lines = File.ReadAllLines(newVersionCheckFs, System.Text.Encoding.Unicode);
					string trimmed;
					foreach(string line in lines) {
						trimmed = line.Trim();
						if(String.IsNullOrEmpty(trimmed))
							continue;

						if(!dateFound) {
							dateFound = DateTime.TryParse(trimmed, out date);
						} else {
							Version.TryParse(trimmed, out _refusedVersion);
						}
					}
				} catch(Exception) {
					date = DateTime.MinValue;
				}
			}
			return date;
		}

		public static bool WriteLastNewVersionCheckDate(DateTime pDate) {
			string newVersionCheckFs = Path.Combine(Global.ApplDir, LastNewVersionCheckFn);
			// Writes a leading newline, the date in the current culture's short format, and an
			// optional refused-version line, each indented; reading trims them again. Reading also
			// parses with the current culture, so both sides must run under the same culture.
			string text = "\n  " +
			  pDate.ToString("d") + (_refusedVersion != null ? "\n  " + _refusedVersion.ToString() : "") + "\n";
			Util.Result res = Util.WriteToTextFile(newVersionCheckFs, Util.FileWriteMode.Overwrite,
			  System.Text.Encoding.Unicode, text);
			return res == Util.Result.Ok;
		}

		/// <summary>
		/// Writes the given refused version but leaves the _refusedVersion field unchanged; DoCheck
		/// still picks the new value up because it re-reads the file before writing.
		/// </summary>
		public static bool WriteRefusedVersionCheckDate(DateTime pDate, Version pRefusedVersion) {
			string newVersionCheckFs = Path.Combine(Global.ApplDir, LastNewVersionCheckFn);
			string text = "\n  " + pDate.ToString("d") +
			  (pRefusedVersion != null ? "\n  " + pRefusedVersion.ToString() : "") + "\n";
			Util.Result res = Util.WriteToTextFile(newVersionCheckFs, Util.FileWriteMode.Overwrite,
			  System.Text.Encoding.Unicode, text);
			return res == Util.Result.Ok;
		}

	}
}
