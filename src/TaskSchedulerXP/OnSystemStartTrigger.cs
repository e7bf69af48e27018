/*
 * Defines a task trigger that fires at system start, either newly built or wrapping an existing
 * interop trigger.
 */
namespace TaskSchedulerXP
{
    using System;

    public class OnSystemStartTrigger : Trigger
    {
        public OnSystemStartTrigger() : base()
        {
            taskTrigger.Type = TaskSchedulerInterop.TaskTriggerType.EVENT_TRIGGER_AT_SYSTEMSTART;
        }

        internal OnSystemStartTrigger(TaskSchedulerInterop.ITaskTrigger iTrigger): base(iTrigger) {}
    }
}
