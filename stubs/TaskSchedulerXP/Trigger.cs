/*
 * Stand-in für die Auslöser der Aufgabenplaner-1.0-Bibliothek (Namensraum TaskSchedulerXP): die
 * Basisklassen Trigger und StartableTrigger der Auslöser des ersten Commits, RunOnceTrigger und die
 * Aufzählungen DaysOfTheWeek, WhichWeek und MonthsOfTheYear.
 */
using System;

namespace TaskSchedulerXP
{
    public abstract class Trigger
    {
        // Der native Auslöser, wenn der Trigger einen vorhandenen abbildet, sonst null
        private readonly TaskSchedulerInterop.ITaskTrigger _iTaskTrigger;
        internal TaskSchedulerInterop.TaskTrigger taskTrigger;

        internal Trigger()
        {
        }

        internal Trigger(TaskSchedulerInterop.ITaskTrigger pITaskTrigger)
        {
            _iTaskTrigger = pITaskTrigger;
            _iTaskTrigger.GetTrigger(ref taskTrigger);
        }

        // Überträgt die geänderte Struktur auf den nativen Auslöser
        internal void SyncTrigger()
        {
            if (_iTaskTrigger != null) _iTaskTrigger.SetTrigger(ref taskTrigger);
        }
    }

    public abstract class StartableTrigger : Trigger
    {
        internal StartableTrigger()
        {
        }

        internal StartableTrigger(TaskSchedulerInterop.ITaskTrigger pITaskTrigger) : base(pITaskTrigger)
        {
        }

        internal void SetStartTime(ushort pHour, ushort pMinute)
        {
            taskTrigger.StartHour = pHour;
            taskTrigger.StartMinute = pMinute;
            SyncTrigger();
        }
    }

    public class RunOnceTrigger : StartableTrigger
    {
        public RunOnceTrigger(DateTime pRunDateTime)
        {
            taskTrigger.BeginYear = (ushort)pRunDateTime.Year;
            taskTrigger.BeginMonth = (ushort)pRunDateTime.Month;
            taskTrigger.BeginDay = (ushort)pRunDateTime.Day;
            SetStartTime((ushort)pRunDateTime.Hour, (ushort)pRunDateTime.Minute);
            taskTrigger.Type = TaskSchedulerInterop.TaskTriggerType.TIME_TRIGGER_ONCE;
        }
    }

    // Bitmasken; einzelne Tage und Wochen benennt kein Aufrufer
    [Flags]
    public enum DaysOfTheWeek : short
    {
    }

    [Flags]
    public enum WhichWeek : short
    {
    }

    [Flags]
    public enum MonthsOfTheYear : short
    {
        AllMonths = 0xFFF
    }
}
