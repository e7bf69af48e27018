/*
 * Wraps a Task Scheduler trigger of the monthly day-of-week type, storing the weeks, weekdays and
 * months it fires in inside the taskTrigger structure inherited from StartableTrigger. The public
 * constructors set the start time, mark the trigger type and copy the three enum values, and the
 * four-argument form passes MonthsOfTheYear.AllMonths. The internal constructor instead adopts an
 * existing native ITaskTrigger through the base class. The properties read straight from the
 * structure, and every setter writes it and then calls SyncTrigger.
 */
namespace TaskSchedulerXP
{
    /// <summary>
    ///    Trigger fires on a monthly basis on one or more 
    ///    days of selected weeks within selected months
    /// </summary>
    public class MonthlyDOWTrigger : StartableTrigger
    {
        /// <summary>
        ///   Constructor to create a new MonthlyTrigger with all values defined
        /// </summary>
        /// <param name="hour">Hour to run task on</param>
        /// <param name="minutes">Minute to run task on</param>
        /// <param name="daysOfTheWeek">Days that task should run</param>
        /// <param name="whichWeeks">Weeks that task should run</param>
        /// <param name="months">Months that task should run</param>
        public MonthlyDOWTrigger(short hour, short minutes,
            DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks, MonthsOfTheYear months)
        {
            SetStartTime((ushort)hour, (ushort)minutes);
            // This type selects the monthly day-of-week data that the three properties below read
            // and write.
            taskTrigger.Type = TaskSchedulerInterop.TaskTriggerType.TIME_TRIGGER_MONTHLYDOW;
            // Each enum goes through short before ushort, so a flag combination keeps its bit
            // pattern in the 16-bit native fields.
            taskTrigger.Data.monthlyDOW.WhichWeek = (ushort)(short)whichWeeks;
            taskTrigger.Data.monthlyDOW.DaysOfTheWeek = (ushort)(short)daysOfTheWeek;
            taskTrigger.Data.monthlyDOW.Months = (ushort)(short)months;
        }

        /// <summary>
        ///   Constructor to create a new MonthlyTrigger without defining the months to 
        ///   trigger task on. 
        /// </summary>
        /// <param name="hour">Hour of day to run task</param>
        /// <param name="minutes">Minute of day to run task</param>
        /// <param name="daysOfTheWeek">Days to run task</param>
        /// <param name="whichWeeks">Weeks to run task</param>
        public MonthlyDOWTrigger(short hour, short minutes, 
            DaysOfTheWeek daysOfTheWeek, WhichWeek whichWeeks )
            :this(hour,minutes,daysOfTheWeek,whichWeeks,MonthsOfTheYear.AllMonths)
        {
        }       


        /// <summary>
        ///    Used to create a new Trigger Object when using  native (i.e. Windows Interop) methods
        /// </summary>
        /// <param name="iTrigger">Interface ITask object from Windows Interop methods</param>
        internal MonthlyDOWTrigger(TaskSchedulerInterop.ITaskTrigger iTrigger)
            : base(iTrigger)
        { }

        /// <summary>
        ///    Which of the monhly week(s) task is scheduled to run. i.e. 1st week, 2nd week, 
        ///    third week, etc or  Days: first, second, third 
        ///    
        ///    Maps to MonthlyDOW Element of Trigger Structure TASK_TRIGGER_REGISTRATION
        /// </summary>
        public short WhichWeeks
        {
            get
            {
                // WhichWeeks is returned as a raw short rather than a WhichWeek value, although
                // the constructor takes the enum, so callers work with the numeric flags here.
                return (short)taskTrigger.Data.monthlyDOW.WhichWeek;
            }
            set
            {
                taskTrigger.Data.monthlyDOW.WhichWeek = (ushort)value;
                // SyncTrigger follows every write, in the same way for all three properties.
                this.SyncTrigger();
            }
        }
        /// <summary>
        ///    Which Lweek day(s) the task is scheduled to run on. 
        ///     i.e. Monday, Tuesday, etc  or 1, 2, 3 ....
        ///    
        ///    Maps to MonthlyDOW Element of Trigger Structure TASK_TRIGGER_REGISTRATION
        /// </summary>
        public DaysOfTheWeek WeekDays
        {
            get
            {
                // The stored ushort goes back through short into the enum, mirroring the cast used
                // when writing.
                return (DaysOfTheWeek)(short)taskTrigger.Data.monthlyDOW.DaysOfTheWeek;
            }
            set
            {
                taskTrigger.Data.monthlyDOW.DaysOfTheWeek = (ushort)(short)value;
                this.SyncTrigger();
            }
        }
        /// <summary>
        ///    Which Month(s) the task is scheduled to run in. i.e. January, September, etc
        ///    
        ///    Maps to MonthlyDOW Element of Trigger Structure TASK_TRIGGER_REGISTRATION
        /// </summary>
        public MonthsOfTheYear Months
        {
            get
            {
                // Same reverse cast as for WeekDays, so a value written through the setter or the
                // constructor reads back unchanged.
                return (MonthsOfTheYear)(short)taskTrigger.Data.monthlyDOW.Months;
            }
            set
            {
                taskTrigger.Data.monthlyDOW.Months = (ushort)(short)value;
                this.SyncTrigger();
            }
        }


    }
}
