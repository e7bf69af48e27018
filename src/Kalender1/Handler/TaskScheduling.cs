/*
 * Registers and removes one-time Windows scheduled tasks that relaunch this executable with
 * SHORTTERMREMINDER and an alarm's ID at the alarm's time. CreateScheduledTasksEntry chooses
 * between the Task Scheduler 2.0 COM route and the ScheduledTasks wrapper based on Global.OSisXP,
 * and DeleteScheduledTasksEntry branches the same way. The alarm ID is the task name, which is
 * what lets deletion find the task that creation made. Exceptions are caught, turned into false
 * and leave their message in the shared static ErrorText. Successful calls do not clear ErrorText,
 * so it keeps the last failure.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

using PrivoVan;

using Kalender1.Entities;
using Kalender1.Data;
using Kalender1.Utilities;

using TaskScheduler;
using TaskSchedulerXP;

namespace Kalender1.Handler
{
    /// <summary>
    /// Handles the Windows task scheduler
    /// </summary>
    public static class TaskScheduling
    {
        //----------------------------------
        // Properties
        //----------------------------------
        public static string ErrorText { get; private set; }

        //----------------------------------
        // Methods concering the Windows TaskScheduler
        //----------------------------------
        public static bool CreateScheduledTasksEntry(AlarmJob pShortTermReminder)
        {
            bool lSucceeded;

            if (!Global.OSisXP)
                lSucceeded = CreateScheduledTasksEntryW7(pShortTermReminder);
            else
                lSucceeded = CreateScheduledTasksEntryXP(pShortTermReminder);

            return lSucceeded;
        }

        public static bool CreateScheduledTasksEntryW7(AlarmJob pShortTermReminder)
        {
            bool lSucceeded = false;

            try
            {
                TaskScheduler.TaskScheduler lTS = new TaskScheduler.TaskScheduler();
                // Null arguments connect to the local scheduler under the current user.
                lTS.Connect(null, null, null, null);

                ITaskDefinition lTaskDef = lTS.NewTask(0);

                // RegistrationInfo Author und Description wird beim Editieren im TaskScheduler gezeigt
                lTaskDef.RegistrationInfo.Author = "K1";
                lTaskDef.RegistrationInfo.Description = pShortTermReminder.Text;

                lTaskDef.Settings.Enabled = true;
                lTaskDef.Settings.DisallowStartIfOnBatteries = false;

                ITimeTrigger lTaskTrigger = (ITimeTrigger)lTaskDef.Triggers.Create(_TASK_TRIGGER_TYPE2.TASK_TRIGGER_TIME);
                DateTime lDt = pShortTermReminder.RemindDT;
                // Builds yyyy-MM-ddTHH:mm:ss by hand with zero padding, so month 3 becomes 03 and
                // minute 9 becomes 09. No time-zone suffix is added, so the scheduler reads the
                // value as local time.
                lTaskTrigger.StartBoundary = lDt.Year.ToString("0000") + "-" + lDt.Month.ToString("00") + "-" + lDt.Day.ToString("00") + "T" + lDt.Hour.ToString("00") + ":" + lDt.Minute.ToString("00") + ":" + lDt.Second.ToString("00");
                lTaskTrigger.Enabled = true;

                // Programmaufruf: cmd /c start kalender1.exe SHORTTERMREMINDER <ID>
                IExecAction lTaskAction = (IExecAction)lTaskDef.Actions.Create(_TASK_ACTION_TYPE.TASK_ACTION_EXEC);
                lTaskAction.Id = "Action-ID: " + pShortTermReminder.ID;
                Assembly lAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                FileInfo lAssemblyFileInfo = new FileInfo(lAssembly.Location);
                lTaskAction.Path = "%windir%\\System32\\cmd.exe";
                // Only the bare file name is passed to start, so the working directory set next
                // must be the assembly's folder for the program to be found.
                lTaskAction.Arguments = "/c start " + lAssemblyFileInfo.Name + " SHORTTERMREMINDER " + pShortTermReminder.ID;
                lTaskAction.WorkingDirectory = lAssemblyFileInfo.DirectoryName;

                ITaskFolder lRootFolder = lTS.GetFolder(@"\");
                // TASK_CREATE_OR_UPDATE makes registering an alarm ID again replace its task
                // instead of failing. The interactive-token logon runs the action in the logged-on
                // user's session.
                IRegisteredTask lNewTask = lRootFolder.RegisterTaskDefinition(pShortTermReminder.ID, lTaskDef, (int)_TASK_CREATION.TASK_CREATE_OR_UPDATE, null, null,
                                                                            _TASK_LOGON_TYPE.TASK_LOGON_INTERACTIVE_TOKEN, "");

                lSucceeded = true;

            }
            catch (Exception lEx)
            {
                lSucceeded = false;
                ErrorText = TG.get("Reminding_Err_RegistrationTaskScheduler") + "\n------------------------------------\n" + lEx.Message + ")";
            }

            return lSucceeded;
        }

        public static bool CreateScheduledTasksEntryXP(AlarmJob pShortTermReminder)
        {
            bool lSucceeded = true;

            try
            {
                // Each create replaces the cached wrapper; the delete path reuses whatever
                // instance is stored here.
                _scheduledTasksXP = new ScheduledTasks();

                Task lTask = _scheduledTasksXP.CreateTask(pShortTermReminder.ID);

                Assembly lAssembly = System.Reflection.Assembly.GetExecutingAssembly();
                FileInfo lAssemblyFileInfo = new FileInfo(lAssembly.Location);

                lTask.ApplicationName = "%WINDIR%\\System32\\cmd.exe";
                // The full path is quoted, and the empty quoted string is taken by start as the
                // window title, so a path containing spaces is not mistaken for the title.
                lTask.Parameters = "/c start \"\" \"" + lAssemblyFileInfo.FullName + "\" SHORTTERMREMINDER " + pShortTermReminder.ID;
                lTask.Comment = pShortTermReminder.Text;
                lTask.Creator = "K1";
                lTask.WorkingDirectory = string.Empty;
                lTask.Flags = TaskFlags.RunOnlyIfLoggedOn;
                lTask.SetAccountInformation(Environment.UserName, (string)null);
                lTask.IdleWaitDeadlineMinutes = 600;
                lTask.IdleWaitMinutes = 0;
                lTask.MaxRunTime = new TimeSpan(1, 0, 0);
                lTask.Priority = ProcessPriorityClass.High;

                lTask.Triggers.Add(new RunOnceTrigger(Util.DTMinute(pShortTermReminder.RemindDT)));
                // DeleteWhenDone lets the scheduler remove the task after its single run. None of
                // these settings are stored until Save is called.
                lTask.Flags |= TaskFlags.DeleteWhenDone;
                lTask.Save();

                lSucceeded = true;
            }
            catch (Exception lEx)
            {
                lSucceeded = false;
                ErrorText = lEx.Message;

            }

            return lSucceeded;
        }

        public static bool DeleteScheduledTasksEntry(AlarmJob pShortTermReminder)
        {
            bool lSucceeded = true;

            try
            {
                if (!Global.OSisXP)
                {
                    TaskScheduler.TaskScheduler lTS = new TaskScheduler.TaskScheduler();
                    lTS.Connect(null, null, null, null);

                    ITaskFolder lRootFolder = lTS.GetFolder(@"\");
                    // Looks the task up by the alarm ID, the same name used when it was
                    // registered.
                    lRootFolder.DeleteTask(pShortTermReminder.ID, 0);
                }
                else
                {
                    // Creates the wrapper on demand when no create call has run yet in this
                    // process.
                    if (_scheduledTasksXP == null) _scheduledTasksXP = new ScheduledTasks();

                    _scheduledTasksXP.DeleteTask(pShortTermReminder.ID);
                }
            }
            catch (Exception lEx)
            {
                ErrorText = lEx.Message;
                lSucceeded = false;
            }

            return lSucceeded;
        }

        /// <summary>
        /// Shared by the create and delete paths of the XP branch; null until first needed.
        /// </summary>
        private static ScheduledTasks _scheduledTasksXP = null;
    }
}
