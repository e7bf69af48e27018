/*
 * Holds a fixed block of '#'-prefixed comment lines that shows, by example, how a calendar entry
 * file is laid out.
 */
namespace Kalender1.Constants
{
    public class HeaderText
    {
        /// <summary>
        /// Shows two kinds of group: a dashed header followed by date lines with an optional time
        /// and a text, and a header marked 'G:' followed by lines giving a name, then a birthdate.
        /// </summary>
        public static string[] Lines = 
		{
				"##########################################################################",
                "# Datei für KalenderEinträge",
				"#########################################################################",
                "# Beispiel für Termin-Gruppe:",
                "# ",
                "# --------------- Aktuell ------",
                "# ",
                "# 10.12.2011 17:00 Zahnazt ",
                "# 13.12.2011     Auto zum Tüv",
                "# ",
                "# Beispiel für Geburtstags-Gruppe:",
                "# ",
                "# ------------ G: Fußballverein -----",
                "# Schnuppi           17.5.1986    ",
                "# Jonas Gerda Schulze  3.5.77     ",
                "# ",
                "# "
		};

        public HeaderText() { }
    }
}
