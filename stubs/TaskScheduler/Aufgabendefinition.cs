/*
 * Stand-in für die Aufgabendefinition des Windows-Aufgabenplaners 2.0 (taskschd, Namensraum
 * TaskScheduler): Klassen zu ITaskDefinition und zu den Schnittstellen des ersten Commits
 * (IRegistrationInfo, ITaskSettings, ITriggerCollection, ITimeTrigger, IDailyTrigger,
 * IActionCollection) sowie zu IExecAction. Gespeichert wird die Definition vom Aufgabenordner.
 */
using System.Collections;
using System.Collections.Generic;

namespace TaskScheduler
{
    internal class Aufgabendefinition : ITaskDefinition
    {
        public IRegistrationInfo RegistrationInfo { get; } = new Registrierung();

        public ITaskSettings Settings { get; } = new Einstellungen();

        public ITriggerCollection Triggers { get; } = new AusloeserListe();

        public IActionCollection Actions { get; } = new AktionsListe();
    }

    internal class Registrierung : IRegistrationInfo
    {
        public string Description { get; set; }

        public string Author { get; set; }
    }

    internal class Einstellungen : ITaskSettings
    {
        public bool DisallowStartIfOnBatteries { get; set; } = true;

        public bool Enabled { get; set; } = true;
    }

    internal class AusloeserListe : ITriggerCollection
    {
        private readonly List<Ausloeser> _ausloeser = new List<Ausloeser>();

        public ITrigger Create(_TASK_TRIGGER_TYPE2 pType)
        {
            Ausloeser lAusloeser = new Ausloeser(pType);
            _ausloeser.Add(lAusloeser);
            return lAusloeser;
        }

        public IEnumerator GetEnumerator()
        {
            return _ausloeser.GetEnumerator();
        }
    }

    // Einmaliger und täglicher Auslöser unterscheiden sich nur im Typ
    internal class Ausloeser : ITimeTrigger, IDailyTrigger
    {
        internal Ausloeser(_TASK_TRIGGER_TYPE2 pTyp)
        {
            Typ = pTyp;
        }

        internal _TASK_TRIGGER_TYPE2 Typ { get; }

        public string StartBoundary { get; set; }

        public bool Enabled { get; set; } = true;
    }

    internal class AktionsListe : IActionCollection
    {
        private readonly List<Aktion> _aktionen = new List<Aktion>();

        /// <summary>
        /// pType is ignored and every created action is an exec action; the Task Scheduler creates
        /// an action of the requested type, such as a COM handler or e-mail action.
        /// </summary>
        public IAction Create(_TASK_ACTION_TYPE pType)
        {
            Aktion lAktion = new Aktion();
            _aktionen.Add(lAktion);
            return lAktion;
        }

        public IEnumerator GetEnumerator()
        {
            return _aktionen.GetEnumerator();
        }
    }

    internal class Aktion : IExecAction
    {
        public string Id { get; set; }

        public string Path { get; set; }

        public string Arguments { get; set; }

        public string WorkingDirectory { get; set; }
    }
}
