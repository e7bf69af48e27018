/*
 * Stand-in für Outlooks Application (Microsoft.Office.Interop.Outlook, COM-Server "Outlook.Application"),
 * für NameSpace und für die Aufzählungen OlDefaultFolders und OlItemType. Statt Outlook zu starten,
 * arbeitet es auf der Kalenderdatei der OutlookAblage.
 */
using System;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    [ComImport, Guid("00063001-0000-0000-C000-000000000046")]
    public interface _Application
    {
        Application Application { get; }

        NameSpace GetNamespace(string Type);

        object CreateItem(OlItemType ItemType);

        void Quit();
    }

    // Wie in Outlooks Interop-Typen: mit new erzeugbar über die CoClass
    [ComImport, Guid("00063001-0000-0000-C000-000000000046"), CoClass(typeof(ApplicationClass))]
    public interface Application : _Application
    {
    }

    internal class ApplicationClass : Application
    {
        public Application Application { get { return this; } }

        public NameSpace GetNamespace(string pType)
        {
            // Outlook kennt nur den Namensraum "MAPI"
            if (pType != "MAPI") throw new ArgumentException("Unbekannter Namensraum: " + pType);
            return new NameSpace();
        }

        public object CreateItem(OlItemType pItemType)
        {
            return new AppointmentItem();
        }

        public void Quit()
        {
            // Kein Prozess zu beenden: jeder Termin ist mit Save bereits in der Ablage
        }
    }

    public class NameSpace
    {
        internal NameSpace()
        {
        }

        public MAPIFolder GetDefaultFolder(OlDefaultFolders pFolderType)
        {
            return new Kalenderordner("Kalender", string.Empty);
        }
    }

    public enum OlDefaultFolders
    {
        olFolderCalendar = 9
    }

    public enum OlItemType
    {
        olAppointmentItem = 1
    }
}
