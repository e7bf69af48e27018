/*
 * Holds one TaskList created at construction and exposes it. TargetComputer is not stored here but
 * read from and written to that list, so setting it through either object has the same effect.
 */
using System.Management;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Printing;
using System.Xml.Serialization;


namespace TaskSchedulerXP
    {
    public class Scheduler
        {
        private readonly TaskList tasks = null;

        public Scheduler()
            {
            tasks = new TaskList();
            }
        public Scheduler(string computer)
            {
            tasks = new TaskList();
            TargetComputer = computer;
            }

        /// <summary>
        /// Delegates to the TaskList, which holds the value.
        /// </summary>
        public string TargetComputer
            {
            get { return tasks.TargetComputer; }
            set { tasks.TargetComputer = value; }
            }
        public TaskList Tasks
            {
            get { return tasks; }
            }
        }

    }
