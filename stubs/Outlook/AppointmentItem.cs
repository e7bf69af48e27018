/*
 * Stand-in für Outlooks AppointmentItem (Microsoft.Office.Interop.Outlook): ein Termin mit den
 * Feldern, die Kalender1 liest und setzt. Save schreibt ihn in die Kalenderdatei der OutlookAblage,
 * aus der die Ordner ihn wieder lesen. Dazu Serienmuster, die Klasse zur Schnittstelle
 * RecurrencePattern des ersten Commits.
 */
using System;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    public class AppointmentItem
    {
        // Kennung in der Ablage, null bis zum ersten Save
        private string _id;
        // Unterkalender, leer für den Hauptkalender
        private string _ordner = string.Empty;
        private RecurrencePattern _muster;

        internal AppointmentItem()
        {
        }

        /// <summary>
        /// Subject, Categories and Body stay null until they are set, and become empty strings only
        /// after a save and a reload through the XML file; Outlook returns an empty string for an
        /// unset text property.
        /// </summary>
        public string Subject { get; set; }

        public DateTime Start { get; set; }

        public DateTime End { get; set; }

        public bool AllDayEvent { get; set; }

        public OlImportance Importance { get; set; } = OlImportance.olImportanceNormal;

        public OlSensitivity Sensitivity { get; set; }

        public string Categories { get; set; }

        public string Body { get; set; }

        public bool IsRecurring { get { return _muster != null; } }

        internal string Ordner { get { return _ordner; } }

        // Wie Outlook: das erste Holen macht den Termin zur (wöchentlichen) Serie
        public RecurrencePattern GetRecurrencePattern()
        {
            if (_muster == null)
                _muster = new Serienmuster { PatternStartDate = Start.Date, RecurrenceType = OlRecurrenceType.olRecursWeekly, Interval = 1, NoEndDate = true };
            return _muster;
        }

        public void ClearRecurrencePattern()
        {
            _muster = null;
        }

        public void Save()
        {
            if (_id == null) _id = Guid.NewGuid().ToString();
            OutlookAblage.Speichern(_id, ToXml());
        }

        internal XElement ToXml()
        {
            XElement lXml = new XElement("Termin",
                new XAttribute("Id", _id), new XAttribute("Ordner", _ordner),
                new XAttribute("Betreff", Subject ?? string.Empty), new XAttribute("Beginn", Start), new XAttribute("Ende", End),
                new XAttribute("Ganztaegig", AllDayEvent), new XAttribute("Wichtigkeit", Importance), new XAttribute("Vertraulichkeit", Sensitivity),
                new XAttribute("Kategorien", Categories ?? string.Empty), new XElement("Text", Body ?? string.Empty));
            if (_muster != null)
                lXml.Add(new XElement("Serie",
                    new XAttribute("Typ", _muster.RecurrenceType), new XAttribute("Intervall", _muster.Interval),
                    new XAttribute("Von", _muster.PatternStartDate), new XAttribute("Bis", _muster.PatternEndDate), new XAttribute("OhneEnde", _muster.NoEndDate)));
            return lXml;
        }

        internal static AppointmentItem FromXml(XElement pXml)
        {
            AppointmentItem lItem = new AppointmentItem
            {
                _id = (string)pXml.Attribute("Id"),
                _ordner = (string)pXml.Attribute("Ordner"),
                Subject = (string)pXml.Attribute("Betreff"),
                Start = (DateTime)pXml.Attribute("Beginn"),
                End = (DateTime)pXml.Attribute("Ende"),
                AllDayEvent = (bool)pXml.Attribute("Ganztaegig"),
                Importance = (OlImportance)Enum.Parse(typeof(OlImportance), (string)pXml.Attribute("Wichtigkeit")),
                Sensitivity = (OlSensitivity)Enum.Parse(typeof(OlSensitivity), (string)pXml.Attribute("Vertraulichkeit")),
                Categories = (string)pXml.Attribute("Kategorien"),
                Body = (string)pXml.Element("Text")
            };
            XElement lSerie = pXml.Element("Serie");
            if (lSerie != null)
                lItem._muster = new Serienmuster
                {
                    RecurrenceType = (OlRecurrenceType)Enum.Parse(typeof(OlRecurrenceType), (string)lSerie.Attribute("Typ")),
                    Interval = (int)lSerie.Attribute("Intervall"),
                    PatternStartDate = (DateTime)lSerie.Attribute("Von"),
                    PatternEndDate = (DateTime)lSerie.Attribute("Bis"),
                    NoEndDate = (bool)lSerie.Attribute("OhneEnde")
                };
            return lItem;
        }
    }

    internal class Serienmuster : RecurrencePattern
    {
        public int Interval { get; set; }

        public bool NoEndDate { get; set; }

        public DateTime PatternEndDate { get; set; }

        public DateTime PatternStartDate { get; set; }

        public OlRecurrenceType RecurrenceType { get; set; }
    }
}
