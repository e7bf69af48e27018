/*
 * Stand-in für den Windows-Aufgabenplaner 2.0 (COM-Typbibliothek taskschd, Namensraum TaskScheduler):
 * die mit new erzeugbare Klasse TaskScheduler über ITaskService, der Aufgabenordner und die fehlenden
 * Schnittstellen und Aufzählungen. Eine registrierte Aufgabe wird als XML-Datei im Verzeichnis aus
 * der Umgebungsvariablen K1_TASKS_STUB_DIR gehalten, sonst %LOCALAPPDATA%\Kalender1\Aufgaben.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace TaskScheduler
{
    [ComImport, Guid("F5BC8FC5-536D-4F77-B852-FBC1356FDEB6")]
    public interface ITaskDefinition
    {
        IRegistrationInfo RegistrationInfo { get; }

        ITaskSettings Settings { get; }

        ITriggerCollection Triggers { get; }

        IActionCollection Actions { get; }
    }

    [ComImport, Guid("8CFAC062-A080-4C15-9A88-AA7C2AF80DFC")]
    public interface ITaskFolder
    {
        IRegisteredTask RegisterTaskDefinition(string pPath, ITaskDefinition pDefinition, int pFlags, object pUserId, object pPassword, _TASK_LOGON_TYPE pLogonType, object pSddl);

        void DeleteTask(string pName, int pFlags);
    }

    [ComImport, Guid("9C86F320-DEE3-4DD1-B972-A303F26B061E")]
    public interface IRegisteredTask
    {
    }

    [ComImport, Guid("09941815-EA89-4B5B-89E0-2A773801FAC3")]
    public interface ITrigger
    {
    }

    [ComImport, Guid("BAE54997-48B1-4CBE-9965-D6BE263EBEA4")]
    public interface IAction
    {
    }

    [ComImport, Guid("4C3D624D-FD6B-49A3-B9B7-09CB3CD3F047")]
    public interface IExecAction : IAction
    {
        string Id { get; set; }

        string Path { get; set; }

        string Arguments { get; set; }

        string WorkingDirectory { get; set; }
    }

    public enum _TASK_TRIGGER_TYPE2
    {
        TASK_TRIGGER_TIME = 1,
        TASK_TRIGGER_DAILY = 2
    }

    public enum _TASK_ACTION_TYPE
    {
        TASK_ACTION_EXEC = 0
    }

    public enum _TASK_CREATION
    {
        TASK_CREATE_OR_UPDATE = 6
    }

    public enum _TASK_LOGON_TYPE
    {
        TASK_LOGON_INTERACTIVE_TOKEN = 3
    }

    public class TaskScheduler : ITaskService
    {
        private string _verzeichnis;

        // Nur der lokale Rechner: verbunden wird mit dem Ablageverzeichnis
        public void Connect(object pServerName, object pUser, object pDomain, object pPassword)
        {
            _verzeichnis = Environment.GetEnvironmentVariable("K1_TASKS_STUB_DIR");
            if (string.IsNullOrEmpty(_verzeichnis))
                _verzeichnis = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Kalender1", "Aufgaben");
            Directory.CreateDirectory(_verzeichnis);
        }

        public ITaskFolder GetFolder(string pPath)
        {
            // No folder is looked up or checked: any path gives a folder over the matching
            // subdirectory, whereas the Task Scheduler's GetFolder fails for a folder that does
            // not exist.
            return new Aufgabenordner(System.IO.Path.Combine(_verzeichnis, pPath.Trim('\\')));
        }

        public ITaskDefinition NewTask(uint pFlags)
        {
            return new Aufgabendefinition();
        }
    }

    internal class Aufgabenordner : ITaskFolder
    {
        private readonly string _verzeichnis;

        internal Aufgabenordner(string pVerzeichnis)
        {
            _verzeichnis = pVerzeichnis;
        }

        // Eine Aufgabe gleichen Namens wird ersetzt
        public IRegisteredTask RegisterTaskDefinition(string pPath, ITaskDefinition pDefinition, int pFlags, object pUserId, object pPassword, _TASK_LOGON_TYPE pLogonType, object pSddl)
        {
            // pFlags, pPassword, pLogonType and pSddl are ignored and the file is always written;
            // the Task Scheduler honours them, so there a create-only flag fails for an existing
            // task.
            XElement lAufgabe = new XElement("Aufgabe",
                new XElement("Name", pPath), new XElement("Autor", pDefinition.RegistrationInfo.Author),
                new XElement("Beschreibung", pDefinition.RegistrationInfo.Description), new XElement("Konto", pUserId),
                new XElement("Aktiviert", pDefinition.Settings.Enabled));
            foreach (Ausloeser lAusloeser in pDefinition.Triggers)
                lAufgabe.Add(new XElement("Ausloeser", new XElement("Typ", lAusloeser.Typ),
                    new XElement("Start", lAusloeser.StartBoundary), new XElement("Aktiviert", lAusloeser.Enabled)));
            foreach (Aktion lAktion in pDefinition.Actions)
                lAufgabe.Add(new XElement("Aktion", new XElement("Pfad", lAktion.Path),
                    new XElement("Argumente", lAktion.Arguments), new XElement("Arbeitsverzeichnis", lAktion.WorkingDirectory)));
            Directory.CreateDirectory(_verzeichnis);
            lAufgabe.Save(Datei(pPath));
            return new RegistrierteAufgabe();
        }

        public void DeleteTask(string pName, int pFlags)
        {
            if (!File.Exists(Datei(pName))) throw new FileNotFoundException("Aufgabe nicht vorhanden: " + pName);
            File.Delete(Datei(pName));
        }

        private string Datei(string pName)
        {
            return System.IO.Path.Combine(_verzeichnis, Uri.EscapeDataString(pName) + ".xml");
        }
    }

    internal class RegistrierteAufgabe : IRegisteredTask
    {
    }
}
