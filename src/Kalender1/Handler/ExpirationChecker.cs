/*
 * Testzeit und Key-Datei dieser (nicht freien) Ausgabe. Die Testzeit zählt ab dem ersten Start:
 * sein Datum steht in K1_Testbeginn.txt im Datenordner (Global.ApplDir). Fehlt die Datei, gilt der
 * Tag, an dem der Datenordner angelegt wurde, und ein späteres Datum in der Datei zählt nicht;
 * so verlängert weder Löschen noch Ändern die Testzeit. Bei zurückgestellter Uhr gilt als heute der
 * späteste Schreibtag einer Datei im Datenordner. Die Key-Datei enthält nur den Key dieses
 * Computers (Coding.CreateKey), den der Käufer in der Kauf-Mail nennt; sie ist keine Lizenz. Das
 * Lizenzverfahren ist nicht Teil des Programms: CheckKeyFile lehnt jede Key-Datei ab.
 */
using System;
using System.Globalization;
using System.IO;
using Microsoft.Win32; // OpenFileDialog
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Utilities;

namespace Kalender1.Handler {
	public static class ExpirationChecker {

		public enum ExpirationStatus { Testing, Expired, Freeware }

		/// <summary>
		/// Länge der Testzeit in Tagen ab dem ersten Start.
		/// </summary>
		public const int TESTPERIOD_DAYS = 30;
		/// <summary>
		/// Die freie Ausgabe erinnert nicht mehr, wenn nur noch so viele Tage übrig sind.
		/// </summary>
		public const int DaysLeftForStopReminding = 0;

		private const string TestStartFn = "K1_Testbeginn.txt";
		private const string KeyFn = "K1_Key.txt";
		private const string DateFormat = "yyyy-MM-dd";

		public static ExpirationStatus ExpireStatus {
			get {
				if (Consts.IsFreeware) return ExpirationStatus.Freeware;
				return IsExpired() ? ExpirationStatus.Expired : ExpirationStatus.Testing;
			}
		}

		public static int DaysLeft {
			get { return Math.Max(0, TESTPERIOD_DAYS - DaysUsed()); }
		}

		/// <summary>
		/// Wahr, sobald die Testzeit um ist, und auch, wenn die Uhr vor den ersten Start gestellt ist.
		/// </summary>
		public static bool IsExpired() {
			int used = DaysUsed();
			return used < 0 || used >= TESTPERIOD_DAYS;
		}

		private static int DaysUsed() {
			DateTime today = DateTime.Now.Date;
			if (Directory.Exists(Global.ApplDir))		// Uhr zurückgestellt: heute ist der späteste Schreibtag im Datenordner
				foreach (string file in Directory.GetFiles(Global.ApplDir))
					if (File.GetLastWriteTime(file).Date > today) today = File.GetLastWriteTime(file).Date;
			return (today - FirstStartDate()).Days;
		}

		/// <summary>
		/// Beim allerersten Start gibt es den Datenordner noch nicht: dann heute. Sonst das Datum aus
		/// K1_Testbeginn.txt, höchstens aber der Tag, an dem der Datenordner angelegt wurde; fehlt
		/// die Datei, wird dieser Tag eingetragen.
		/// </summary>
		private static DateTime FirstStartDate() {
			if (!Directory.Exists(Global.ApplDir)) return DateTime.Now.Date;

			DateTime dirDate = Directory.GetCreationTime(Global.ApplDir).Date;
			string path = Path.Combine(Global.ApplDir, TestStartFn);
			try {
				if (!File.Exists(path)) {
					File.WriteAllText(path, dirDate.ToString(DateFormat, CultureInfo.InvariantCulture));
					return dirDate;
				}
				DateTime fileDate;
				bool ok = DateTime.TryParseExact(File.ReadAllText(path).Trim(), DateFormat,
												 CultureInfo.InvariantCulture, DateTimeStyles.None, out fileDate);
				if (ok && fileDate < dirDate) return fileDate;
			}
			catch (Exception) {
			}
			return dirDate;
		}

		/// <summary>
		/// Löscht die Aufzeichnung des Testbeginns. Die Testzeit beginnt dadurch nicht neu: ohne
		/// Datei zählt sie ab der Anlage des Datenordners.
		/// </summary>
		public static void DeleteTestperiodExpirationFiles() {
			try {
				File.Delete(Path.Combine(Global.ApplDir, TestStartFn));
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Schreibt den Key dieses Computers in die Key-Datei im Datenordner.
		/// </summary>
		public static void CreateKeyFile() {
			Util.WriteToTextFile(Path.Combine(Global.ApplDir, KeyFn), Util.FileWriteMode.Overwrite,
								 System.Text.Encoding.Unicode, Coding.CreateKey());
		}

		public static void DeleteKeyFile() {
			try {
				File.Delete(Path.Combine(Global.ApplDir, KeyFn));
			}
			catch (Exception) {
			}
		}

		/// <summary>
		/// Lässt den Benutzer eine Key-Datei wählen und prüft sie mit CheckKeyFile.
		/// </summary>
		public static bool ImportKeyFile() {
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Multiselect = false;
			dlg.Filter = "Key-Dateien|*.txt|Alle Dateien|*.*";
			if (dlg.ShowDialog() != true) return false;

			bool ok = CheckKeyFile(dlg.FileName);
			if (!ok) MsgBoxes.Warning(TG.get("Expir_msg_KeyNotValid", Path.GetFileName(dlg.FileName)));
			return ok;
		}

		/// <summary>
		/// Prüft eine Key-Datei wie ein Lizenzserver. Das Lizenzverfahren ist nicht Teil des
		/// Programms, daher wird jeder Key abgelehnt.
		/// </summary>
		public static bool CheckKeyFile(string pKeyFilePath) {
			return false;
		}
	}
}
