/*
 * Keeps the calendar's alarm reminders as a list of AlarmJob objects and mirrors every change into
 * an XML file in Global.ApplDir. LoadFromXMLFile builds the instance, and each Add or Remove then
 * rewrites the whole file. Remove also deletes the reminder's Windows scheduled task, but Add
 * creates none, so ModifyEntryReminders registers the task itself. Moving, deleting and expiring
 * reminders all go through Remove, and failures land in ErrorText instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kalender1.Handler;
using Kalender1.Entities;
using System.Xml.Serialization;
using System.Windows;
using PrivoVan;
using System.Windows.Controls;
using System.IO;

namespace Kalender1.Data
{
    /// <summary>
    /// This class holds a list of alarms (called jobs) for program tasks (garveVan-Remindr)
    /// The program task must be scheduler in the Windows Task-Manager.
    /// These jobs can be added in all calendar days and holidays individual.
    /// </summary>
    public class AlarmJobs
    {
        private const string XMLFileName = @"K1_Weckauftraege.xml";
        private static string XMLPath = System.IO.Path.Combine(Global.ApplDir, XMLFileName);
        private const bool OK = true;
        private const bool ERROR = false;

        /// <summary>
        /// Reminders returns this same list, not a copy, so changes made through it are saved only
        /// by the next Add, Remove or SaveToXMLFile. On load, XmlSerializer refills the list
        /// through that getter.
        /// </summary>
        private List<AlarmJob> _reminders;
        public List<AlarmJob> Reminders { get { return _reminders; } }

        public AlarmJob this[int i] { get { return _reminders[i]; } }
        public int Count { get { return _reminders.Count; } }

        /// <summary>
        /// Being public read-write properties, HasChanged and ErrorText are written into the XML
        /// file together with the reminders.
        /// </summary>
        bool _hasChanged; public bool HasChanged { get => _hasChanged; set => _hasChanged = value; }
        String _errorText; public String ErrorText { get => _errorText; set => _errorText = value; }

        public bool HasError { get { return (ErrorText.Length > 0); } }
        // ======================================================================== C o n s t r u c t o r

        public AlarmJobs()
        {
           _reminders = new List<AlarmJob>();
            ErrorText = string.Empty; HasChanged = false;           
        }


        // ======================================================================== M e t h o d s
        /// <summary>
        /// Gets a certain job by given bilk id ("Year#Month#Day") plus time ("h:mm")      
        /// </summary>
        /// <param name="pID"></param>
        /// <returns></returns>
        public AlarmJob Get(string pID )
        {
            AlarmJob ret = null;
            // Matches case-insensitively by upper-casing both sides, so pID must not be null while
            // the list has entries.
            var retColl = _reminders.Where(r => r.ID.ToUpper() == pID.ToUpper()).ToList();
            if (retColl != null && retColl.Count > 0) ret = retColl.First();
            return ret;
        }

        /// <summary>
        /// Returns the first job belonging to the given entry id
        /// </summary>
        /// <param name="pEnID"></param>
        /// <returns></returns>
        public AlarmJob Get(Entry.IDStruct pEnID)
        {
            AlarmJob ret = null;
            // When several reminders belong to one entry, only the first in list order is
            // returned; the result is null when none match.
            var retColl = _reminders.Where(r => r.EntryId.Equals(pEnID)).ToList();
            if (retColl != null && retColl.Count > 0) ret = retColl.First();
            return ret;
        }

        /// <summary>
        /// Adds a job to the list (passed by the caller)
        /// </summary>
        /// <param name="pReminder"></param>
        public void Add(AlarmJob pReminder)
        {           

           _reminders.Add(pReminder);

            // Saves at once but creates no scheduled task; the caller must do that, as
            // ModifyEntryReminders does.
            SaveToXMLFile();
        }

        /// <summary>
        /// Removes a job from the list
        /// </summary>
        /// <param name="pReminder"></param>
        public void Remove(AlarmJob pReminder)
        {
           _reminders.Remove(pReminder);
            TaskScheduling.DeleteScheduledTasksEntry(pReminder);

            SaveToXMLFile();
        }

        /// <summary>
        /// Called whenever an entry has been changed by the user and a move to another day was done
        /// <para/> the appropriate 'remind' must be moved to the new day, too.
        /// </summary>
        /// <param name="pOldEnId"></param>
        /// <param name="pNewEnId"></param>
        public void ModifyEntryReminders(Entry.IDStruct pOldEnId, Entry.IDStruct pNewEnId)
        {            
            // Example: an entry moved from 10:00 to 10:00 two days later gives a span of 2 days,
            // so a 9:00 reminder on the old day becomes 9:00 on the new one.
            TimeSpan span = pNewEnId.DateNTime - pOldEnId.DateNTime;

            DateTime remindDt = DateTime.MinValue;
            // The ToList snapshot is needed because Remove changes _reminders inside the loop;
            // enumerating the live query would throw InvalidOperationException.
            var searchRemind = _reminders.Where(r => r.EntryId.Equals(pOldEnId)).ToList();
            if (searchRemind == null || searchRemind.Count == 0) return;

            foreach (AlarmJob rem in searchRemind)
            {
                // Each match is removed and created anew at its own shifted time.
                remindDt = rem.RemindDT + span;
                Remove(rem);                

                //--- Save only if the reminds is in the future not in the past
                DateTime dtnow = DateTime.Now;
                // Example: the shifted time is 8:00 today but it is already 9:00, so the entry's own
                // time is tried instead.
                if (remindDt < dtnow) remindDt = pNewEnId.DateNTime;     //--- Backup remind time is the entry's own date and time
                if (remindDt < dtnow) continue;                          //--- Skipped if the new date is also in the past

                AlarmJob newRem = new AlarmJob(pNewEnId.Name, pNewEnId.DateNTime, remindDt);
                newRem.EntryId = pNewEnId;
           
                // Add saves the file before the task exists; if creating the task fails, the reminder
                // stays in the list and file, and only ErrorText records the failure.
                Add(newRem);

               bool res = TaskScheduling.CreateScheduledTasksEntry(newRem);
                if (!res)
                {
                    ErrorText = TaskScheduling.ErrorText;
                }
            }
        }

        /// <summary>
        /// Removes all jobs concerning on a 'entry'
        /// </summary>
        /// <param name="pEnId"></param>
        public int DeleteEntryReminders(Entry.IDStruct pEnId)
        { 
           int ret = 0;
           var searchRemind = _reminders.Where(r => r.EntryId.Equals(pEnId)).ToList();
           if (searchRemind == null || searchRemind.Count == 0) return ret;

           foreach (AlarmJob rem in searchRemind)
           {
                ret++;
                   Remove(rem);
           }

           return ret;
        }

        /// <summary>
        /// Deletes all obsolute reminders
        /// </summary>
        /// <param name="pExpDate"></param>
        public void DeleteEntryExpiredReminders(DateTime pExpDate)
        {
            // Drops the fraction of a second. Example: pExpDate 12:00:05.700 becomes 12:00:05, so
            // a reminder at exactly 12:00:05 is not older and is kept.
            DateTime expDate = new DateTime(pExpDate.Year, pExpDate.Month, pExpDate.Day, pExpDate.Hour, pExpDate.Minute, pExpDate.Second);
            // Each expired job goes through Remove, so its scheduled task is deleted and the file
            // is rewritten once per job.
            var expiredReminders = _reminders.Where(r => r.RemindDT < expDate).ToList();
            if (expiredReminders == null || expiredReminders.Count == 0) return;            

            foreach (AlarmJob rem in expiredReminders)
            {                 
                Remove(rem);
            } 
        }

        #region __________ LOAD and SAVE XML ___________
        /// <summary>
        /// loads the older stored xml file, if not the class is returned empty
        /// </summary>
        /// <returns></returns>
        public static AlarmJobs LoadFromXMLFile()
        {
            AlarmJobs ret = null;
            StreamReader reader = null;
            // A missing file means there are no reminders yet, so an empty instance is returned
            // without any message.
            if (!System.IO.File.Exists(XMLPath)) return new AlarmJobs(); //--- Create a new instance if the file not exists
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AlarmJobs));
                        reader = new StreamReader(XMLPath); 
                
                 ret = (AlarmJobs)serializer.Deserialize(reader); 
            }
            catch (Exception e) 
            { 
                // An unreadable file yields an empty list, which the next save writes over the old
                // file.
                ret = new AlarmJobs(); 
                MsgBoxes.Error(e.Message, "Fehler beim laden von ["+XMLPath+"]"); 
            }
            finally { if (reader != null) { reader.Close(); } }

            return ret;
        }

        /// <summary>
        /// Saves the content of the list into a XML file
        /// </summary>
        /// <returns></returns>
        public bool SaveToXMLFile()
        {
            bool ret = false;
            if (String.IsNullOrEmpty(XMLPath)) return false;
            
            StreamWriter writer = null;
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(AlarmJobs));
                // StreamWriter creates or truncates the file, so after a successful write it holds
                // exactly the current list.
                writer = new StreamWriter(XMLPath);
                serializer.Serialize(writer, this);
                ret = true;
            }
            catch (Exception e) { ErrorText = "Fehler beim Schreiben auf <" + XMLPath + ">" + e.Message; }
            finally { if (writer != null) { writer.Close(); } }
            // Cleared even when the write failed; check the return value instead.
            HasChanged = false;

            return ret;
        }
        #endregion
    }
}
