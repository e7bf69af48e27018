/*
 * Defines a task trigger that fires at user logon, either newly built or wrapping an existing
 * interop trigger.
 */
namespace TaskSchedulerXP {
    using System;

    public class OnLogonTrigger : Trigger {
        public OnLogonTrigger() : base() {
            taskTrigger.Type = TaskSchedulerInterop.TaskTriggerType.EVENT_TRIGGER_AT_LOGON;
        }

        internal OnLogonTrigger(TaskSchedulerInterop.ITaskTrigger iTrigger) : base(iTrigger) { }
    }
}
