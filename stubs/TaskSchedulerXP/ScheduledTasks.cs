/*
 * Stand-in für die Aufgabenplaner-1.0-Bibliothek (mstask, Namensraum TaskSchedulerXP): ScheduledTasks,
 * Task, TaskFlags und TaskList. Task.Save legt die Aufgabe über den Stand-in des Aufgabenplaners 2.0
 * in dessen Ablageverzeichnis (K1_TASKS_STUB_DIR) ab, DeleteTask entfernt sie dort.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Collections.Generic;
using TaskScheduler;

namespace TaskSchedulerXP
{
    public class ScheduledTasks
    {
        public Task CreateTask(string pName)
        {
            return new Task(pName);
        }

        public void DeleteTask(string pName)
        {
            Task.Stammordner().DeleteTask(pName, 0);
        }
    }

    public class Task
    {
        private readonly string _name;
        private string _konto;

        internal Task(string pName)
        {
            _name = pName;
        }

        public string ApplicationName { get; set; }

        public string Parameters { get; set; }

        public string Comment { get; set; }

        public string Creator { get; set; }

        public string WorkingDirectory { get; set; }

        public TaskFlags Flags { get; set; }

        public int IdleWaitDeadlineMinutes { get; set; }

        public int IdleWaitMinutes { get; set; }

        public TimeSpan MaxRunTime { get; set; }

        public ProcessPriorityClass Priority { get; set; }

        public List<Trigger> Triggers { get; } = new List<Trigger>();

        /// <summary>
        /// The password is dropped and only the account name is passed on at Save, whereas Task
        /// Scheduler 1.0 stores the credentials to run the task under that account.
        /// </summary>
        public void SetAccountInformation(string pAccountName, string pPassword)
        {
            _konto = pAccountName;
        }

        /// <summary>
        /// Flags, idle waits, MaxRunTime and Priority are kept in memory only and never written,
        /// unlike Task Scheduler 1.0, where they become part of the saved task.
        /// </summary>
        public void Save()
        {
            TaskScheduler.TaskScheduler lTS = new TaskScheduler.TaskScheduler();
            ITaskDefinition lTaskDef = lTS.NewTask(0);
            lTaskDef.RegistrationInfo.Author = Creator;
            lTaskDef.RegistrationInfo.Description = Comment;
            foreach (Trigger lTrigger in Triggers)
            {
                // Nur einmalige Auslöser (RunOnceTrigger) haben im Stand-in eine Entsprechung
                if (lTrigger.taskTrigger.Type != TaskSchedulerInterop.TaskTriggerType.TIME_TRIGGER_ONCE)
                    throw new NotSupportedException("Auslöser " + lTrigger.taskTrigger.Type + " wird nicht unterstützt");
                TaskSchedulerInterop.TaskTrigger lT = lTrigger.taskTrigger;
                ITimeTrigger lZeit = (ITimeTrigger)lTaskDef.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_TIME);
                lZeit.StartBoundary = new DateTime(lT.BeginYear, lT.BeginMonth, lT.BeginDay, lT.StartHour, lT.StartMinute, 0).ToString("yyyy-MM-dd'T'HH:mm:ss", CultureInfo.InvariantCulture);
            }
            IExecAction lAktion = (IExecAction)lTaskDef.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC);
            lAktion.Path = ApplicationName;
            lAktion.Arguments = Parameters;
            lAktion.WorkingDirectory = WorkingDirectory;
            Stammordner().RegisterTaskDefinition(_name, lTaskDef, (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, _konto, null, _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN, "");
        }

        internal static ITaskFolder Stammordner()
        {
            TaskScheduler.TaskScheduler lTS = new TaskScheduler.TaskScheduler();
            lTS.Connect(null, null, null, null);
            return lTS.GetFolder(@"\");
        }
    }

    [Flags]
    public enum TaskFlags
    {
        DeleteWhenDone = 0x2,
        RunOnlyIfLoggedOn = 0x2000
    }

    // Aufgabenliste eines Rechners; der Stand-in kennt nur den lokalen
    public class TaskList
    {
        public string TargetComputer { get; set; }
    }
}
