/*
 * Ablage des Outlook-Stand-ins (statt Outlooks Datendatei): alle Termine des Kalenders und seiner
 * Unterkalender in einer XML-Datei. Ihr Ort kommt aus der Umgebungsvariablen K1_OUTLOOK_STUB_FILE,
 * sonst %LOCALAPPDATA%\Kalender1\OutlookKalender.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    internal static class OutlookAblage
    {
        internal static string Pfad
        {
            get
            {
                string lPfad = Environment.GetEnvironmentVariable("K1_OUTLOOK_STUB_FILE");
                if (string.IsNullOrEmpty(lPfad))
                    lPfad = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Kalender1", "OutlookKalender.xml");
                return Path.GetFullPath(lPfad);
            }
        }

        internal static List<AppointmentItem> Termine()
        {
            return Lesen().Root.Elements("Termin").Select(AppointmentItem.FromXml).ToList();
        }

        // Ersetzt den Termin mit dieser Kennung oder hängt ihn an
        internal static void Speichern(string pId, XElement pTermin)
        {
            XDocument lDoc = Lesen();
            lDoc.Root.Elements("Termin").Where(e => (string)e.Attribute("Id") == pId).Remove();
            lDoc.Root.Add(pTermin);
            Directory.CreateDirectory(Path.GetDirectoryName(Pfad));
            lDoc.Save(Pfad);
        }

        private static XDocument Lesen()
        {
            return File.Exists(Pfad) ? XDocument.Load(Pfad) : new XDocument(new XElement("Kalender"));
        }
    }
}
