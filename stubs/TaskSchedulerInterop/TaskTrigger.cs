/*
 * Stand-in für die mstask-Interop-Typen der Aufgabenplaner-1.0-Bibliothek (Namensraum
 * TaskSchedulerInterop): die Auslöserstruktur TASK_TRIGGER mit ihrem Typ, die Schnittstelle
 * ITaskTrigger und PropSheetHeader für PropertySheetDisplay.
 */
namespace TaskSchedulerInterop
{
    internal interface ITaskTrigger
    {
        void GetTrigger(ref TaskTrigger pTrigger);

        void SetTrigger(ref TaskTrigger pTrigger);
    }

    internal struct TaskTrigger
    {
        public ushort BeginYear;
        public ushort BeginMonth;
        public ushort BeginDay;
        public ushort StartHour;
        public ushort StartMinute;
        public TaskTriggerType Type;
        public TriggerTypeData Data;
    }

    internal struct TriggerTypeData
    {
        public MonthlyDOW monthlyDOW;
    }

    internal struct MonthlyDOW
    {
        public ushort WhichWeek;
        public ushort DaysOfTheWeek;
        public ushort Months;
    }

    internal enum TaskTriggerType
    {
        TIME_TRIGGER_ONCE = 0,
        TIME_TRIGGER_MONTHLYDOW = 4,
        EVENT_TRIGGER_ON_IDLE = 5,
        EVENT_TRIGGER_AT_SYSTEMSTART = 6,
        EVENT_TRIGGER_AT_LOGON = 7
    }

    // Kein Aufrufer füllt den Kopf: PropertySheet wird nirgends aufgerufen
    internal struct PropSheetHeader
    {
    }
}
