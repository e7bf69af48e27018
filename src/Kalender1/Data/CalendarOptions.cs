/*
 * Holds the general calendar options as properties with defaults, writes them to the options file
 * path in Global and reads them back. When nothing can be read, a default instance is created and
 * saved at once.
 */
using System;
using System.Xml.Serialization;

namespace Kalender1.Data
	{
	/// <summary>
	/// Allgemeine Optionen
	/// </summary>
	public class CalendarOptions
		{
		const string XMLFileName = "K1_Options";
		[NonSerialized]
		public string ErrorText;

		public bool AtComputerStart_DoStartCalendar { get; set; } = false;

		public bool AtComputerStart_DoRemind { get; set; } = true;

		public bool AtProgramStart_DoRemind { get; set; } = false;


		public bool Reminding_OnlyOnceADay { get; set; }= false;


		public bool Reminding_ShowEmptyMsgToo { get; set; } = true;


		public bool TimeRange_Flexible { get; set; } = true;
		public bool TimeRange_SemiFix { get; set; } = false;
		public bool TimeRange_Fix { get; set; } = false;


		public CalendarOptions()
			{
			}

		/// <summary>
		/// Exactly one of the three range flags ends up true: 0 or more months in the past selects
		/// Flexible, -1 selects SemiFix, and any lower value such as -5 selects Fix.
		/// </summary>
		public void SetTimeRange(int pCntMonthsInPast)
			{
			// All three flags are cleared first so no earlier selection survives next to the new
			// one.
			TimeRange_Fix = TimeRange_SemiFix = TimeRange_Flexible = false;
			if (pCntMonthsInPast >= 0)
				{
				TimeRange_Flexible = true;
				}
			else if (pCntMonthsInPast == -1)
				{
				TimeRange_SemiFix = true;	
				}
			else
				{
				TimeRange_Fix = true;
				}
			}

		/// <summary>
		/// Optionen sichern
		/// </summary>
		public bool SaveToXML()
			{
			bool OK = PrivoVan.Util.WriteToXML(this, Global.CalendarOptionsFilePath);
			// Callers read ErrorText after a false result; it combines the target path with the
			// utility's own error text.
			if (OK) ErrorText = string.Empty;
			else ErrorText = "Kann Kalendereinstellungen nicht auf <" + Global.CalendarOptionsFilePath +"> speichern !\n-------------------\n" + PrivoVan.Util.ErrorText;
			return OK;
			}

		/// <summary>
		/// Liest gesicherte Kalendereinstellungen
		/// Wenn noch keine gesicherten vorhanden sind, wird 
		/// der Default-Konstruktor mit Initialisierung aufgerufen.
		/// </summary>
		public static CalendarOptions LoadFromXML()
			{
			CalendarOptions CO = PrivoVan.Util.ReadFromXML<CalendarOptions>(Global.CalendarOptionsFilePath);
			// A null read result gets a default instance, which is saved immediately so the file
			// exists on the next load.
			if (CO == null)
				{
				CO = new CalendarOptions();
				CO.SaveToXML();
				}
			// ErrorText is reset in every case, so the returned instance carries no message from
			// that initial save.
			CO.ErrorText = null;
			return CO;
			}
		}
	}
