/*
 * Runs the Outlook export and the scheduled-task code against paths under one temporary directory,
 * passed in through the environment variables K1_OUTLOOK_STUB_FILE and K1_TASKS_STUB_DIR. The
 * constructor sets both variables before a test body runs, and Dispose deletes the directory with
 * everything written into it. One test exports a birthday group and reads it back through the
 * import path. The other creates a task entry for an alarm job, inspects the XML file written for
 * it and deletes it again.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Handler;

namespace Kalender1.Tests
{
    // Both tests are in one class so that they do not run in parallel (the environment variables are process-wide)
    public class OutsideStandInTests : IDisposable
    {
        /// <summary>
        /// Unique directory with the prefix k1stubs, created at once.
        /// </summary>
        private readonly string _dir = Directory.CreateTempSubdirectory("k1stubs").FullName;

        public OutsideStandInTests()
        {
            Environment.SetEnvironmentVariable("K1_OUTLOOK_STUB_FILE", Path.Combine(_dir, "outlook.xml"));
            Environment.SetEnvironmentVariable("K1_TASKS_STUB_DIR", Path.Combine(_dir, "tasks"));
        }

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void ExportGroupToOutlook_ThenImport_GivesBirthdaysAsYearlySeries()
        {
            var group = new Group("Geburtstage", Group.Kinds.Birthday);
            group.AddEntry(new Entry(group, new DateTime(1980, 5, 17), DateTime.MinValue, "Anna", ""));
            group.AddEntry(new Entry(group, new DateTime(1975, 1, 2), DateTime.MinValue, "Bert", ""));

            Assert.True(new CalEntryData().ExportGroupToOutLook(group));

            // Import path below LoadOutlookEntries: main calendar, birthdays only
            var items = PrivoVan.Util.GetOutlookCalendarEntries(DateTime.Today.AddDays(-31), DateTime.Today.AddDays(365),
                                                                true, false, null, true, false, false, false, null);
            // Sorting makes the check independent of the order in which the import returns the
            // items.
            Assert.Equal(new[] { "Geburtstag von Anna", "Geburtstag von Bert" }, items.Select(i => i.Subject).OrderBy(s => s));
            // RecurrencePattern ist ein eingebetteter Interop-Typ des Programms: dynamisch lesen
            dynamic rp = ((dynamic)items.Single(i => i.Subject.EndsWith("Anna"))).GetRecurrencePattern();
            Assert.Equal("olRecursYearly", rp.RecurrenceType.ToString());
            // The series starts on the birth date itself, not in the current year.
            Assert.Equal(new DateTime(1980, 5, 17), rp.PatternStartDate);
        }

        [Fact]
        public void ScheduledTask_ForAlarmJob_StartsProgramWithShortTermReminder_AndIsDeleted()
        {
            var job = new AlarmJob { ID = "K1Erinnerung_638700000000000000-", Text = "Zahnarzt", RemindDT = new DateTime(2030, 1, 2, 12, 30, 0) };
            string tasks = Path.Combine(_dir, "tasks");

            Assert.True(TaskScheduling.CreateScheduledTasksEntry(job));
            // Single fails unless exactly one file exists in the task folder.
            XElement task = XElement.Load(Directory.GetFiles(tasks).Single());
            Assert.Equal(job.ID, (string)task.Element("Name"));
            Assert.Equal("2030-01-02T12:30:00", (string)task.Element("Ausloeser").Element("Start"));
            // Only the end of the arguments is fixed: the reminder switch followed by the job ID.
            Assert.EndsWith(" SHORTTERMREMINDER " + job.ID, (string)task.Element("Aktion").Element("Argumente"));

            Assert.True(TaskScheduling.DeleteScheduledTasksEntry(job));
            Assert.Empty(Directory.GetFiles(tasks));
        }
    }
}
