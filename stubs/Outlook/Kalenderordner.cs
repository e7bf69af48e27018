/*
 * Stand-in für Outlooks Kalenderordner (Microsoft.Office.Interop.Outlook): Kalenderordner ist die
 * Klasse zur Schnittstelle MAPIFolder des ersten Commits, Folders und Items ihre Sammlungen. Der
 * Hauptkalender hält die Termine ohne Ordnernamen, jeder Ordnername in der Ablage ist ein
 * Unterkalender.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Office.Interop.Outlook
{
    internal class Kalenderordner : MAPIFolder
    {
        // Ordnername der Termine in der Ablage, leer für den Hauptkalender
        private readonly string _ordner;

        internal Kalenderordner(string pName, string pOrdner)
        {
            Name = pName;
            _ordner = pOrdner;
        }

        public string Name { get; set; }

        public Folders Folders
        {
            get
            {
                IEnumerable<string> lOrdner = _ordner.Length == 0 ? OutlookAblage.Termine().Select(t => t.Ordner).Where(o => o.Length > 0).Distinct() : Enumerable.Empty<string>();
                return new Folders(lOrdner.Select(o => (MAPIFolder)new Kalenderordner(o, o)).ToList());
            }
        }

        public Items Items
        {
            get { return new Items(OutlookAblage.Termine().Where(t => t.Ordner == _ordner).ToList()); }
        }
    }

    public class Folders : IEnumerable
    {
        private readonly List<MAPIFolder> _ordner;

        internal Folders(List<MAPIFolder> pOrdner)
        {
            _ordner = pOrdner;
        }

        public IEnumerator GetEnumerator()
        {
            return _ordner.GetEnumerator();
        }
    }

    public class Items : IEnumerable
    {
        private readonly List<AppointmentItem> _termine;

        internal Items(List<AppointmentItem> pTermine)
        {
            _termine = pTermine;
        }

        // Serien bleiben je ein Eintrag; Kalender1 setzt nur false
        public bool IncludeRecurrences { get; set; }

        public IEnumerator GetEnumerator()
        {
            return _termine.GetEnumerator();
        }
    }
}
