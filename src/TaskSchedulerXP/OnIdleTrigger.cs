/*
 * Defines a task trigger that fires when the computer becomes idle, either newly built or wrapping
 * an existing interop trigger.
 */
namespace TaskSchedulerXP
{
    using System;

    public class OnIdleTrigger : Trigger
    {
        public OnIdleTrigger() : base()
        {
            taskTrigger.Type = TaskSchedulerInterop.TaskTriggerType.EVENT_TRIGGER_ON_IDLE;
        }

        internal OnIdleTrigger(TaskSchedulerInterop.ITaskTrigger iTrigger): base(iTrigger) {}
    }
}
