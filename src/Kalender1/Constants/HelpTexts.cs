/*
 * Static read-only properties that return fixed German texts: tooltip help for the calendar import
 * options and for the entry edit fields, a hint for the download button, and message templates for
 * purchase and second-key requests. Each getter only concatenates literals, so the class holds no
 * state and its members can be called in any order. The two mail templates carry bracketed
 * placeholders that this class leaves unfilled, and use "%0a" as an encoded line break instead of
 * "\n".
 */
using System;

namespace Kalender1.Constants {
    internal static class HelpTexts {

        /// <summary>
        /// Tooltip for the target group name; the text warns that an existing group of that name
        /// has all its entries deleted before the transfer.
        /// </summary>
        public static string OutlookDestGroupNameTTT {
            get {
                return "Der Name der (privaten) Gruppe für die Outlokk-Einträge.\n" +
                     "Achtung: Existiert die Gruppe bereits, werden vor der Übertragung " +
                     "alle darin enthaltenen Einträge gelöscht !";
            }
        }
        public static string OutlookCategoriesTTT {
            get {
                // The text sets the filter rules users will type: categories are matched
                // case-insensitively, separated by commas, and a leading "!" inverts a category.
                return "Es werden nur die Outlokk-Einträge mit der entspr. Kategorie importiert. \n" +
                         "Groß-/Kleinschreibung ist egal.\n" +
                         "Mehrere Kategorien - durch Komma getrennt - sind möglich. \n" +
                         "Ein \"!\" vor der Kategorie kehrt die Wirkung um.";
            }
        }
        public static string OutlookPrivatesOnlyTTT {
            get {
                // This option and the next one are opposites, and so are the two birthday options
                // further down.
                return "Es werden nur die als \"privat\" markierten Outlokk-Einträge importiert.";
            }
        }
        public static string OutlookNoPrivatesTTT {
            get {
                return "Die als \"privat\" markierten Outlokk-Einträge werden vom Import ausgeschlossen.";
            }
        }
        public static string OutlookBirthdaysOnlyTTT {
            get {
                // The text warns that without this option birthdays are imported as plain
                // appointments and lose their age information.
                return "Es werden nur Geburtstage bzw. Jahrestage importiert.\n" +
                            "Hinweis: Ist diese Option nicht gesetzt, werden Geburtstage wie" +
                            " Termine behandelt,\nd.h. die Altersinformation geht verloren";
            }
        }
        public static string OutlookNoBirthdaysTTT {
            get {
                return "Geburtstage bzw. Jahrestage werden vom Import ausgeschlossen.";
            }
        }

        public static string GroupTTT {
            get {
                return "Die Gruppe des Eintrages";
            }
        }
        public static string NameTTT {
            get {
                // The text promises that an empty name takes the group name and a leading "+"
                // appends the input to it, except for birthdays, which need a name of their own.
                return "Der Name des Eintrages. Bleibt er leer, wird der Gruppenname übernommen.\nBeginn er mit \"+\","
                            + " wird die Eingabe an den Gruppennamen angehängt.\n"
                            + "Dies gilt nicht für Geburtstage. In diesem Fall muss ein Name eingegeben werden.";
            }
        }
        public static string DateTimeTTT {
            get {
                // The examples give the accepted formats: date with optional time, a "from - to"
                // period with two-digit years, and a single birth date with one-digit day or
                // month.
                return "Für einfachen Termine: Datum und optional eine Uhrzeit."
                         + "\nFür Zeitraum: Datum von - Datum bis"
                         + "\nFür Geburtstag: Das Geburtsdatum."
                         + "\n\nBeispiele für gültige Einträge:"
                         + "\n 17.10.2013 16:30"
                         + "\n 24.06.13 - 12.07.13"
                         + "\n 23.7.1976";
            }
        }
        public static string CommentTTT {
            get {
                return "Kommentar, Bemerkung oder Notiz zum Termin bzw. Geburtstag";
            }
        }

        public static string ColorSetupCancelTTT {
            get {
                return "Beenden und ursprüngliche Farbeinstellung wiederherstellen";
            }
        }

        // Download
        public static string DownloadBtnTTT {
            // Button tooltip saying the program closes to send the user to a download page, and
            // that entries, settings and any key file carry over to the new version.
            get {
                return "Das Programm wird beendet und auf www.termine-app.example weitergeleitet."
                        + " Dort bitte den Download-Button drücken\n"
                        + "Hinweis zum Downlaod:\n"
                        + "Die Kalendereinträge und -Einstellungen sowie die Key-Datei (falls vorhanden)"
                        + " werden für die neue Version übernommen.";
            }
        }

        // mails
        public static string PreBuyMailHint {
            get {
                // Starts with "\n" so that it can be appended as a new line after other text.
                return "\nBei Erfolg wird sich der Kalender1-Autor mit dir in Verbindung setzen";
            }
        }

        public static string PublicBuyMailContent {
            get {
                // Mail body with the placeholders [Receiver], [eMailBuyer], [KeyKey] and [Sender];
                // lines end in "%0a", the URL-encoded line feed used in mail links, not "\n".
                return "Hallo [Receiver],%0a" +
                          "Bitte sende die Zahlungsinformation für den Kauf von Kalender1 an folgende EMail-Adresse:" +
                                 "  [eMailBuyer].%0a" +
                          "Der Kalender1-Key für diesen Computer:  [KeyKey]%0a" +
                          "%0a" +
                          "Viele Grüße%0a" +
                          "[Sender]%0a";
            }
        }

        public static string FreeSecondKeyRequestContent {
            get {
                // Same placeholders and "%0a" line breaks as the purchase template, but asks for a
                // free second key for a user who is already registered.
                return "Hallo [Receiver],%0a" +
                          "Bin Bereits registriert und benötige kostenlosen Zweit-Key%0a" +
                          "Meine EMail-Adresse:  [eMailBuyer]%0a" +
                          "Der Kalender1-Key für diesen Computer:  [KeyKey]%0a" +
                          "%0a" +
                          "Viele Grüße%0a" +
                          "[Sender]%0a";
            }
        }
    }
}
