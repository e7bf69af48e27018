/*
 * Holds the calendar's groups in memory and keeps them in step with their sources: one private
 * entry file that is read and rewritten, public group files read from disk or downloaded to a temp
 * file, and an Outlook calendar that entries can be imported from or exported to.
 * GetPrivateEntryFile must run first, because it sets the private EntryFile that LoadEntries,
 * WriteToEntryFile, OpenEditor and the example writers use, and it writes example data when that
 * file is missing. Edits to private groups only set a changed flag, while some edits write the
 * affected group's file at once. LoadEntries writes pending private changes before it rebuilds the
 * list, so a failed write stops the reload. Public groups skipped at start stay as empty
 * placeholders until LateEntriesLoad fills them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using PrivoVan;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Handler;
using Kalender1.Utilities;

namespace Kalender1.Data {
    public class CalEntryData {
        #region

        /// <summary>
        /// Return values for the bool methods here, so "return ERROR" reads as a failure exit.
        /// </summary>
        public const bool OK = true;
        public const bool ERROR = false;

        private string _entryFilePath;
        /// <summary>
        /// Set only by GetPrivateEntryFile; every read, write and editor call on the private data
        /// goes through it.
        /// </summary>
        private EntryFile _privateEntryFile;
        private List<Group> _groups;
        private List<string> _header;
        /// <summary>
        /// Static, so all instances share one error buffer and each constructor replaces it;
        /// several methods clear it before they start, so it mostly holds the latest operation's
        /// errors.
        /// </summary>
        private static StringBuilder _errorSB;
        private static StringBuilder _parseErrors;
        private char[] SplitChars = new char[3] { ' ', ',', '\t' };

        /// <summary>
        /// True while private group changes exist only in memory; LoadEntries writes them before it
        /// re-reads, and WriteToEntryFile clears the flag.
        /// </summary>
        private bool _dataChanged;
        private DateTime _lastReadDt;

        #endregion

        #region Props

        public Group this[int i] { get { return _groups[i]; } }

        public List<Group> Groups { get { return _groups; } }

        public List<string> Header { get { return _header; } }

        public int Count { get { return _groups.Count; } }

        /// <summary>
        /// Private groups come first in the list (LoadEntries parses them before appending public
        /// ones), so this count is also the index just past the last private group, which
        /// LoadOutlookEntries uses as its insertion point.
        /// </summary>
        public int CountPrivateGroups { get { return _groups.Where(g => !g.IsPublic).Count(); } }

        /// <summary>
        /// Null on an empty list instead of throwing.
        /// </summary>
        public Group LastGroup { get { return Count > 0 ? _groups[Count - 1] : null; } }

        public bool DataChanged { get { return _dataChanged; } set { _dataChanged = value; } }

        public string ParseErrorText { get { return _parseErrors.ToString(); } }

        public static string LineError { get; set; }

        public string EntryFilePath { get { return _entryFilePath; } }

        public bool ExampleFileCreated { get; private set; }

        public bool DataAndSetupCopiedFromK1Free { get; private set; }

        public string ErrorText { get { return _errorSB.ToString(); } }

        #endregion

        #region public methodes

        /// <summary>
        /// Creating an instance also resets the shared static error buffers.
        /// </summary>
        public CalEntryData() {
            _groups = new List<Group>();
            _header = new List<string>();
            _errorSB = new StringBuilder();

            _parseErrors = new StringBuilder();
            _lastReadDt = DateTime.MinValue;
            _entryFilePath = string.Empty;
            ExampleFileCreated = false;
            DataAndSetupCopiedFromK1Free = false;
        }

        /// <summary>
        /// Stores the path and opens it as a non-public EntryFile (public files use true). When the
        /// file is missing, example data and an example setup are written, and the two
        /// ExpirationChecker calls run whatever that write returned. Returns OK when the file
        /// already existed, otherwise the example writer's result.
        /// </summary>
        public bool GetPrivateEntryFile(string pEntryFilePath) {
            var ret = OK;
            _entryFilePath = pEntryFilePath;
            _privateEntryFile = new EntryFile(_entryFilePath, false);
            if (!_privateEntryFile.Exists()) {
                ret = CreateAndWriteExampleCalFileDe();
                ExpirationChecker.CreateKeyFile();
                ExpirationChecker.DeleteTestperiodExpirationFiles();
            }
            
            return ret;
        }

        //AddEntry
        public void AddEntry(Entry pEntry) {
            // Entries without a group are silently ignored.
            if (pEntry.Group == null) return;

            pEntry.Group.AddEntry(pEntry);
            // Disk groups are saved straight away; other groups only mark the data as changed so
            // the next WriteToEntryFile or LoadEntries saves them.
            if (!pEntry.Group.IsDiskGroup) {
                _dataChanged = true;
            }
            else {
                pEntry.Group.WriteToFile();
            }
        }

        //RemoveEntry
        public void RemoveEntry(Entry pEntry) {
            // The entry is detached from its group before removal, even when the group turns out
            // to be null; in that case only an error text is recorded.
            var lGroup = pEntry.Group;
            pEntry.Group = null;
            if (lGroup != null) {
                lGroup.RemoveEntryPlus(pEntry);
                if (!lGroup.IsPublic) {
                    _dataChanged = true;
                }
                else {
                    lGroup.WriteToFile();
                }
            }
            else {
                _errorSB.Append("Eintrag ohne Gruppe(?) kann nicht gelöscht werden !");
            }
        }

        //Replace
        public void ReplaceEntry(Entry pOldEntry, Entry pNewEntry) {
            // Same group: replace in place. Different groups: add to the new one, remove from the
            // old one, write each disk group at once, and mark the data changed if either group is
            // not a disk group.
            if (pOldEntry.Group == pNewEntry.Group) {
                var nGroup = pNewEntry.Group;
                pOldEntry.Group.ReplaceEntry(pOldEntry, pNewEntry);
                if (!pOldEntry.Group.IsPublic) {
                    _dataChanged = true;
                }
                else {
                    nGroup.WriteToFile();
                }
            }
            else {
                pNewEntry.Group.AddEntry(pNewEntry);
                pOldEntry.Group.RemoveEntry(pOldEntry);
                if (pOldEntry.Group.IsDiskGroup) pOldEntry.Group.WriteToFile();
                if (pNewEntry.Group.IsDiskGroup) pNewEntry.Group.WriteToFile();
                if (!pOldEntry.Group.IsDiskGroup || !pNewEntry.Group.IsDiskGroup) _dataChanged = true;
            }
        }

        /// <summary>
        /// Fügt Kopien der beschreibbaren Einträge um pShift verschoben ein (Einfügen, Ziehen). Die Gruppe wird
        /// über ihren Namen in den aktuellen Daten gesucht (nach dem Neueinlesen sind es andere Objekte);
        /// ein Zeitraum wird als Ganzes verschoben, auch wenn nur eine seiner Hälften dabei ist.
        /// </summary>
        public void AddShiftedEntries(List<Entry> pEntries, TimeSpan pShift) {
            // Each copy goes through AddEntry, so a disk group is written once per added entry.
            // Groups are matched by name because the entries may come from group objects that
            // LoadEntries has since replaced.
            foreach (var en in pEntries) {
                var group = en.Group == null ? null : _groups.FirstOrDefault(g => g.Name == en.Group.Name);
                if (group == null || !group.IsWritable) continue;
                // Only period entries have a partner; plain entries get no end date.
                var partner = en.IsBeginOfPeriod || en.IsEndOfPeriod ? en.PartnerEntry : null;
                // An end entry is skipped when the list also holds a begin entry with the same
                // partner as its begin, for example that begin itself, so a fully selected period
                // is added just once.
                if (partner != null && en.IsEndOfPeriod && pEntries.Any(p => p.IsBeginOfPeriod && p.PartnerEntry == partner.PartnerEntry))
                    continue;  // kommt mit seinem Anfang
                // For a period the copy always runs from the begin date to the end date. Example:
                // begin on day 1, end on day 3, shift of 2 days gives a copy from day 3 to day 5,
                // whether the begin or only the end was in the list.
                var from = partner != null && en.IsEndOfPeriod ? partner.Date : en.Date;
                // DateTime.MinValue means "no end date" and is not shifted.
                var to = partner == null ? DateTime.MinValue : (en.IsEndOfPeriod ? en.Date : partner.Date) + pShift;
                AddEntry(new Entry(group, from + pShift, to, en.Name, en.Comment, en.AlarmLevel, en.TextmarkerValue));
            }
        }

        //Deaktivate
        public void DeActivateEntry(int pGroupidx, Entry pEntry) {
            // Entries are matched by reference; the changed flag is set only when the entry is
            // found in that group.
            foreach (var e in _groups[pGroupidx].Entries)
                if (e == pEntry) {
                    e.Deaktivated = true;
                    _dataChanged = true;
                }
        }

        //InsertGroup
        public void InsertGroup(int idx, Group group) {
            // idx equal to Count appends; any other out-of-range index is ignored and leaves the
            // changed flag alone.
            if (idx >= 0 && idx <= _groups.Count) {
                _groups.Insert(idx, group);
                _dataChanged = true;
            }
        }

        //ReplaceGroup
        public void ReplaceGroup(Group pOldGr, Group pNewGr) {
            // The new group takes the old one's position; if the old group is not in the list
            // nothing happens. This method does not touch the changed flag.
            var idx = _groups.IndexOf(pOldGr);
            if (idx >= 0) {
                _groups.Remove(pOldGr);
                _groups.Insert(idx, pNewGr);
            }
        }

        //DeleteGroup
        public void DeleteGroup(int idx) {
            // Out-of-range indices are ignored without setting the changed flag.
            if (idx >= 0 && idx < _groups.Count) {
                _groups.Remove(_groups[idx]);
                _dataChanged = true;
            }
        }

        //RenameGroup
        public void RenameGroup(int pidx, string pNewName) {
            // Renaming goes through Group.Rename and marks the data changed; invalid indices do
            // nothing.
            if (pidx >= 0 && pidx < _groups.Count) {
                _groups[pidx].Rename(pNewName);
                _dataChanged = true;
            }
        }

        //Clear
        public void Clear() {
            // Because this sets the changed flag, a following LoadEntries first writes this empty
            // state to the private file before re-reading.
            _groups.Clear();
            _dataChanged = true;
        }

        #endregion

        #region Read, Write

        // loadEntries
        public bool LoadEntries() {
            _errorSB.Clear(); //cleared hier und nicht bei Dumm-Rund !
            //Wenn publ. Dateien eingelesen werden, werden im gegensatz zu den privaten Dateien die Entrydaten 
            //aus der Datei i.d. Liste groubs eingehängt. Dann muss die Liste am Ende null gesetzt werden ! sonst landet man auf lange Sicht im Chaos
            if (_dataChanged) {
                if (!WriteToEntryFile()) { // nicht neu einlesen, sonst wären die ungespeicherten Änderungen verloren
                    // WriteToEntryFile cleared the flag before trying, so it is set again here to
                    // keep the unsaved changes marked.
                    _dataChanged = true;
                    _errorSB.Append(_privateEntryFile.ErrorText);
                    return ERROR;
                }
                
            }
            // The list is replaced by newly parsed objects, so Group and Entry references held
            // from before this call no longer belong to the current data.
            _groups = _privateEntryFile.Parse(null);
            var ret = !_privateEntryFile.HasParseErrors;
            List<Group> fileGroups = null;
            EntryFile ff = null;

            foreach (PublicGroupFileInfo fi in Global.PublicGroupFileInfos.FileInfos) {
                
                if (fi.Status == PublicGroupFileInfo.StatusE.Deaktiviert) {
                    continue;
                }
                // In reminder-only mode, files whose groups never remind are not loaded at all.
                if (Global.RunMode == Global.RunModeEn.ReminderCheckOnly && fi.AlarmLevel == Reminding.LevelNever) {
                        continue;
                }
                
                // In window mode an internet file is deferred when reminders are off at start or
                // never apply to it, and its displayed name is set but not among the groups
                // selected at start. It gets a placeholder with EntriesLoaded false, which
                // LateEntriesLoad later fills; this also avoids a download at start.
                if (Global.RunMode == Global.RunModeEn.Window && fi.IsInternetFile && (!Global.CalendarOptions.AtProgramStart_DoRemind || fi.AlarmLevel == Reminding.LevelNever) &&
                       !string.IsNullOrEmpty(fi.GroupNameDisplayed) && !Global.CalUserStartSetup.SelGroupNames.Contains(fi.GroupNameDisplayed)) {
                    var gr = new Group(fi.PureName, Group.Kinds.UnKnown, true) {
                        PublGrFiInfo = fi,
                        EntriesLoaded = false,
                        IsOwn = fi.IsOwn
                    };
                    _groups.Add(gr);
                }
                else {
                    if (!fi.IsInternetFile) {
                        // -----------------------   Datei  -----------------------
                        ff = new EntryFile(fi.Path, true);
                        // Parse returns null on failure; the user's answer to the warning sets the
                        // status to Deaktiviert when true, otherwise Fehler.
                        fileGroups = ff.Parse(fi);
                        if (fileGroups == null) {
                            var ignore = MsgBoxes.WarningWithCheck(ff.ErrorText, "Fehler beim Laden", "Datei deaktivieren");
                            if (ignore)
                                fi.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
                            else
                                fi.Status = PublicGroupFileInfo.StatusE.Fehler;
                        }
                    }
                    else {
                        // ----------------------- Internet ------------------------
                        var tfilename = Path.GetTempFileName();
                        var res = Util.DownLoadFilePlus(fi.Url, tfilename);
                        // A proxy found during the download is stored in the basic setup for later
                        // downloads.
                        if (Util.ProxyChanged) Global.BasicSetup.StoreProxyData(Util.ProxyServer, Util.ProxyPortNr);

                        if (res == Util.InternetResult.Ok) {
                            ff = new EntryFile(tfilename, true);
                            fileGroups = ff.Parse(fi);
                            fi.Status = PublicGroupFileInfo.StatusE.Aktiv;
                        }
                        else {
                            // With no connection the file is marked Fehler without a message box,
                            // and the continue skips saving the file infos for this file.
                            if (res == Util.InternetResult.NoInternetConnection) {
                                fi.Status = PublicGroupFileInfo.StatusE.Fehler;
                                Global.WorkingInternetConnection = false;
                                File.Delete(tfilename);
                                continue;
                            }

                            var message = TG.get("Msg_ThisFileNotDownloaded") + "\n --- " + fi.Url + " ---\n\n" + Util.ErrorText;
                            var ignore = MsgBoxes.WarningWithCheck(message,
                                                                   TG.get("Msg_ErrorDownloadingFile"), TG.get("Msg_DoDeaktivateFile"));
                            if (ignore)
                                fi.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
                            else
                                fi.Status = PublicGroupFileInfo.StatusE.Fehler;
                        }
                        File.Delete(tfilename);
                    }
                    // Saves the status changes of the file info list after each loaded file.
                    Global.PublicGroupFileInfos.SaveToXMLFile();
                    if (fileGroups != null) {
                        foreach (Group g in fileGroups) {
                            _groups.Add(g);
                        }
                        // Reset is needed because failure branches never assign fileGroups;
                        // without it the previous file's groups would be added again.
                        fileGroups = null;
                    }
                }
            }
            if (Global.BasicSetup.OL_LoadAtProgramStart) {
               LoadOutlookEntries();
            }
            // Cleared after loading, so groups inserted during loading, such as a new Outlook
            // group via InsertGroup, do not count as unsaved changes.
            _dataChanged = false;
            return ret;
        }

        /// <summary>
        /// Fills a placeholder public group from its file or URL. Returns true when the file was
        /// read or downloaded, even if it contained no groups, in which case a warning is shown.
        /// Only the first parsed group is copied into pGroup via Adapt. On failure the error buffer
        /// is cleared and holds only this error; a failed download always ends with the file
        /// deactivated and the info list saved, while a failed disk read only sets Fehler.
        /// </summary>
        public bool LateEntriesLoad(Group pGroup) {
            var ret = false;
            // Private groups and null have nothing to load.
            if (pGroup == null || !pGroup.IsPublic) return ret;
            var fi = pGroup.PublGrFiInfo;
            List<Group> fileGroups = null;
            EntryFile ff = null;
            if (!fi.IsInternetFile) {
                //----------- File ----------------
                ff = new EntryFile(fi.Path, true);
                fileGroups = ff.Parse(fi);
                if (fileGroups != null) {
                    ret = true;
                }
                else {
                    _errorSB.Clear();
                    _errorSB.AppendLine("Fehler bei Laden der Gruppendsatei \n --- " + fi.Path + " ---\n\n" + ff.ErrorText);
                    fi.Status = PublicGroupFileInfo.StatusE.Fehler;
                    ret = false;
                }
            }
            else {
                // ----------------------- Internet ------------------------
                var tfilename = Path.GetTempFileName();
                var res = Util.DownLoadFilePlus(fi.Url, tfilename);
                if (Util.ProxyChanged) Global.BasicSetup.StoreProxyData(Util.ProxyServer, Util.ProxyPortNr);
                if (res == Util.InternetResult.Ok) {
                    ff = new EntryFile(tfilename, true);
                    fileGroups = ff.Parse(fi);
                    fi.Status = PublicGroupFileInfo.StatusE.Aktiv;
                    ret = true;
                }
                else {
                    ret = false;
                    // The Fehler status set here is overwritten by Deaktiviert below; the global
                    // connection flag is the lasting effect.
                    if (res == Util.InternetResult.NoInternetConnection) {
                        fi.Status = PublicGroupFileInfo.StatusE.Fehler;
                        Global.WorkingInternetConnection = false;
                    }
                    _errorSB.Clear();
                    _errorSB.AppendLine("Fehler beim  Download der Gruppendatei \n --- " + fi.Url + " ---\n" +
                                        Util.ErrorText + "\n\nDie Gruppe \"" + fi.GroupNameDisplayed + "\" wird deaktiviert. Sie kann nach Behebung des Problems \n" +
                                        "über \"Öffentliche-Gruppen-Startliste\" wieder aktiviert werden.");
                    fi.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
                    Global.PublicGroupFileInfos.SaveToXMLFile();
                }
                File.Delete(tfilename);
            }
            if (fileGroups != null && fileGroups.Count > 0) {
                pGroup.Adapt(fileGroups[0]);
            }
            else {
                // Shown only when loading worked but yielded no group.
                if (ret) MsgBoxes.Warning("Keine Einträge für Gruppe " + fi.GroupNameDisplayed + " vorhanden !");
            }

            return ret;
        }

        /// <summary>
        /// Loads only deferred groups whose file info asks for reminders, so alarms can be checked
        /// without fetching all deferred groups.
        /// </summary>
        public void LateLoadForAlarming() {
            foreach (Group group in _groups) {
                if (!group.EntriesLoaded && group.PublGrFiInfo != null && group.PublGrFiInfo.AlarmLevel != Reminding.LevelNever) {
                    LateEntriesLoad(group);
                }
            }
        }

        /// <summary>
        /// Calls LateEntriesLoad for every group not yet loaded; private groups return at once
        /// there.
        /// </summary>
        public void LateLoadAllGroups() {
            foreach (Group group in _groups) {
                if (!group.EntriesLoaded) LateEntriesLoad(group);
            }
        }

        /// <summary>
        /// Delegates to the private EntryFile to tell whether the file was changed in an editor.
        /// </summary>
        public bool EntryFileContentChanged() {
            return _privateEntryFile.ChangedByEditor();
        }

        // writeToEntryFile
        // -------------------------------------------------------------------------------
        public bool WriteToEntryFile() {
            // The flag is cleared before the write and stays cleared on failure; LoadEntries sets
            // it again in that case.
            _dataChanged = false;
            return _privateEntryFile.WritePrivateGroups(_groups);
        }

        /// <summary>
        /// pWaitForExit is passed through to the private EntryFile's editor call.
        /// </summary>
        public void OpenEditor(bool pWaitForExit) {
            _privateEntryFile.OpenEditor(pWaitForExit);
        }

        #endregion

        #region To-String

        /// <summary>
        /// One line block per group, using each group's own ToString.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            foreach (var g in _groups) sb.AppendLine(g.ToString());
            return sb.ToString();
        }

        #endregion

        #region CreateExampleData

        /// <summary>
        /// Builds example text: the header lines, then groups that each start with a dashed title
        /// line and hold entries dated relative to today by the Create helpers. It writes the text
        /// to the private file, then saves an example user setup. The first failure appends that
        /// object's error text and returns false; ExampleFileCreated is set only when both writes
        /// succeed.
        /// </summary>
        public bool CreateAndWriteExampleCalFileDe() {
            var sb = new StringBuilder();
            var bd = TG.get("Gen_GroupSignBirthday");

            foreach (var l in HeaderText.Lines) sb.AppendLine(l);

            sb.AppendLine("  ------------------ Privat --------------------");
            sb.AppendLine("  #* Alaram = 7");
            sb.AppendLine("  " + CreateTermin(2, "17:00", true) + "    Auto zum TÜV   # Bremsen checken");
            sb.AppendLine("  " + CreateTermin(11, "", false) + "    Energierechnung ");
            sb.AppendLine("  " + CreateTermin(28, "", DayOfWeek.Saturday) + "    Hochzeit Conny");
            sb.AppendLine("  " + CreateTermin(35, "", DayOfWeek.Wednesday) + "    Umzug Bernd");
            sb.AppendLine("  " + CreateTermin(4, "7:30", true) + "  Mit Paul zum Arzt");
            sb.AppendLine();
            sb.AppendLine("  ------------------ Firma --------------------");
            // "#|" marks a line break inside the text, the same token OutlookToK1Entry uses for
            // newlines in an Outlook body.
            sb.AppendLine("  " + CreateTermin(4, "10:00", true) + "    Projektbesprechung   # Themen#|- Vorb. DR Hamburg #|- Auftrag an Fa. Niemeier ?#|- IBN Mitteltrakt");
            sb.AppendLine("  " + CreateTermin(12, "", true) + "    Inbetriebnahme Mitteltrakt");
            sb.AppendLine("  " + CreatePeriod(14, DayOfWeek.Tuesday, 2) + "  Dienstreise Hamburg");
            sb.AppendLine();
            // A birthday group title uses the birthday group sign followed by ":", the same form
            // MakePublicGroupToPrivate builds for birthday groups.
            sb.AppendLine("  ------------------ " + bd + ": Familie --------------------");
            sb.AppendLine("  #* Alaram = 7");
            // CreateBd arguments are age and days until the birthday; a negative second value puts
            // the birthday that many days in the past.
            sb.AppendLine("  Mutti      " + CreateBd(33, 42) + "  # Blumen besorgen");
            sb.AppendLine("  Vati       " + CreateBd(44, -17));
            sb.AppendLine("  Evi        " + CreateBd(7, 68));
            sb.AppendLine("  Tom        " + CreateBd(4, 0));
            sb.AppendLine("  Tante Erna " + CreateBd(74, 48));
            sb.AppendLine();
            sb.AppendLine("  ------------------  " + bd + ": Arbeitskollegen --------------------");
            sb.AppendLine("  #* Alaram = 7");
            sb.AppendLine("  Max Mustermann   " + CreateBd(54, -7) + "  # Tel  : 070 65195341 #|Handy: 0172 6633312");
            sb.AppendLine("  Kerstin Müller   " + CreateBd(32, 3) + "   # Tel  : 070 54376521 #|Handy: 0160 2679312  #|Straße: Baumweg 17");
            sb.AppendLine("  Chef             " + CreateBd(57, 4) + "  # Tel  : 070 406812   #|Handy: 0152 876543  ");
            sb.AppendLine("  Paul Müller      " + CreateBd(27, 103) + "  # Tel  : 070 56328921 #|Handy: 0177 12727778");
            sb.AppendLine("  Lisa Wagner      " + CreateBd(18, 85) + "  # Tel  : 070 8682112  #|Handy: 0143 7628334 ");
            sb.AppendLine();
            sb.AppendLine("  ------------------ Urlaub --------------------");
            sb.AppendLine("  " + CreatePeriod(54, DayOfWeek.Saturday, 17) + "    Kreuzfahrt  # Rettungsring ni. verg. !");

            var ee = _privateEntryFile.Write(sb.ToString());
            if (!ee) {
                _errorSB.Append(_privateEntryFile.ErrorText);
                return false;
            }
            var setUp = CalUserSetup.CreateExampleSetup();
            ee = setUp.SaveToXML();
            if (!ee) {
                _errorSB.Append(setUp.ErrorText);
                return false;
            }
            ExampleFileCreated = true;

            return true;
        }

        /// <summary>
        /// Same flow and failure handling as the German variant; its text differs and contains no
        /// "#* Alaram" lines.
        /// </summary>
        public bool CreateAndWriteExampleCalFileEn() {
            var sb = new StringBuilder();
            var bd = TG.get("Gen_GroupSignBirthday");

            foreach (var l in HeaderText.Lines) sb.AppendLine(l);

            sb.AppendLine("  ------------------ Private --------------------");
            sb.AppendLine("  " + CreateTermin(2, "17:00", true) + "    Car service   # Breakes ?");
            sb.AppendLine("  " + CreateTermin(11, "", false) + "    Utility bill ");
            sb.AppendLine("  " + CreateTermin(28, "", DayOfWeek.Saturday) + "    Conny'S Wedding");
            sb.AppendLine("  " + CreateTermin(35, "", DayOfWeek.Wednesday) + "    Tom's Move");
            sb.AppendLine("  " + CreateTermin(4, "7:30", true) + "  Paul to doctor's");
            sb.AppendLine();
            sb.AppendLine("  ------------------ Firm --------------------");
            sb.AppendLine("  " + CreateTermin(4, "10:00", true) + "    Project meeting   # Topics#|- Prepare presentation in Newcastle #|- Order to Co. Texcom ?#|- Startup middle section");
            sb.AppendLine("  " + CreateTermin(12, "", true) + "    Startup middle section");
            sb.AppendLine("  " + CreatePeriod(14, DayOfWeek.Tuesday, 2) + "  Business trip to Munich");
            sb.AppendLine();
            sb.AppendLine("  ------------------ " + bd + ": Family --------------------");
            sb.AppendLine("  Mom         " + CreateBd(33, 42) + "  # Procure flowers");
            sb.AppendLine("  Dad         " + CreateBd(44, -17));
            sb.AppendLine("  Evie        " + CreateBd(7, 68));
            sb.AppendLine("  Aunt Sophie " + CreateBd(74, 48));
            sb.AppendLine();
            sb.AppendLine("  ------------------  " + bd + ": Colleagues --------------------");
            sb.AppendLine("  John Sample      " + CreateBd(54, -7) + "  # Phone  : 070 65195341 #|Mobile: 0172 6633312");
            sb.AppendLine("  Scarlett Miller  " + CreateBd(32, 3) + "   # Phone  : 070 54376521 #|Mobile: 0160 2679312  #|Penny Lane 17");
            sb.AppendLine("  Chief            " + CreateBd(57, 42) + "  # Phone  : 070 406812   #|Mobile: 0152 876543  ");
            sb.AppendLine("  Paul Taylor      " + CreateBd(27, 103) + "  # Phone  : 070 56328921 #|Mobile: 0177 12727778");
            sb.AppendLine("  Lucy Baker       " + CreateBd(18, 85) + "  # Phone  : 070 8682112  #|Mobile: 0143 7628334 ");
            sb.AppendLine();
            sb.AppendLine("  ------------------ Holidays --------------------");
            sb.AppendLine("  " + CreatePeriod(54, DayOfWeek.Saturday, 17) + "    Cruise  # Don't forget life belt !");

            var ee = _privateEntryFile.Write(sb.ToString());
            if (!ee) {
                _errorSB.Append(_privateEntryFile.ErrorText);
                return false;
            }
            var setUp = CalUserSetup.CreateExampleSetup();
            ee = setUp.SaveToXML();
            if (!ee) {
                _errorSB.Append(setUp.ErrorText);
                return false;
            }
            ExampleFileCreated = true;

            return true;
        }

        /// <summary>
        /// Looks up the group by name and public flag, then an entry by name and exact date. First
        /// throws when nothing matches, and a null group throws too; the catch turns all such cases
        /// into a null result.
        /// </summary>
        public Entry SearchEqualEntry(Entry pEntry) {
            Entry ret = null;
            Group gr = null;


            try {
                gr = _groups.Where(g => g.Name == pEntry.Group.Name && g.IsPublic == pEntry.Group.IsPublic).First();
                if (gr != null) {
                    ret = gr.Entries.Where(e => e.Name == pEntry.Name && e.Date == pEntry.Date).First();
                }
            }
            catch (Exception) {
            }
            return ret;
        }

        /// <summary>
        /// Copies a public group into a new private group and makes it permanent: the name is cut
        /// at the first "*" (a name ending in "*2" loses that suffix), birthday groups get the
        /// group sign and ":" prefix, and all entries are added. The public file is then
        /// deactivated, the file infos saved and the private file written; the result is that
        /// write's result.
        /// </summary>
        public bool MakePublicGroupToPrivate(Group pPublGr) {
            var name = pPublGr.Name;
            var pos = name.IndexOf("*");
            if (pos < 0) pos = name.Length;
            name = name.Substring(0, pos);

            var gr = new Group(pPublGr.Kind == Group.Kinds.Birthday ? pPublGr.GroupSign + ":" + name : name, pPublGr.Kind);
            foreach (var e in pPublGr.Entries) {
                gr.AddEntry(e);
            }

            pos = 0;
            while (pos < Groups.Count && !Groups[pos].IsPublic) pos++;

            Groups.Insert(pos, gr);
            pPublGr.PublGrFiInfo.Status = PublicGroupFileInfo.StatusE.Deaktiviert;
            Global.PublicGroupFileInfos.SaveToXMLFile();

            return WriteToEntryFile();
        }

        /// <summary>
        /// Uses Global.Today. With pNoSunday a Saturday or Sunday moves forward to Monday, so a
        /// target that falls on Saturday moves 2 days. "d" gives the culture's short date; a
        /// non-empty time is appended after a space.
        /// </summary>
        private string CreateTermin(int pDaysFromNow, string pTimeInDay, bool pNoSunday) {
            var dt = Global.Today.AddDays(pDaysFromNow);
            if (pNoSunday) {
                while (dt.DayOfWeek == DayOfWeek.Saturday || dt.DayOfWeek == DayOfWeek.Sunday) dt = dt.AddDays(1);
            }
            return pTimeInDay == string.Empty ? dt.ToString("d") : dt.ToString("d") + " " + pTimeInDay;
        }

        /// <summary>
        /// Starts from DateTime.Now.Date and moves forward 0 to 6 days until the weekday matches,
        /// so a date already on that weekday stays.
        /// </summary>
        private string CreateTermin(int pDaysFromNow, string pTimeInDay, DayOfWeek pWeekDay) {
            var dt = DateTime.Now.Date.AddDays(pDaysFromNow);
            while (dt.DayOfWeek != pWeekDay) dt = dt.AddDays(1);
            return pTimeInDay == string.Empty ? dt.ToString("d") : dt.ToString("d") + " " + pTimeInDay;
        }

        /// <summary>
        /// The period starts on the first pDayOfWeek at or after pDistDays from today and ends
        /// pCntDays later, written as "start - end".
        /// </summary>
        private string CreatePeriod(int pDistDays, DayOfWeek pDayOfWeek, int pCntDays) {
            var dt = DateTime.Now.Date.AddDays(pDistDays);
            while (dt.DayOfWeek != pDayOfWeek) dt = dt.AddDays(1);
            return dt.ToString("d") + " - " + dt.AddDays(pCntDays).ToString("d");
        }

        /// <summary>
        /// Date of birth for someone whose birthday is pInDays from today and who then turns pAge.
        /// Example: age 33 and 4 days gives the date 4 days from now, 33 years earlier.
        /// </summary>
        private string CreateBd(int pAge, int pInDays) {
            var dt = DateTime.Now.Date.AddDays(pInDays).AddYears(pAge * -1);
            return dt.ToString("d");
        }

        #endregion CreateExampleData
        #region outlook

        /// <summary>
        /// Assigned anew for every exported entry; ExportGroupToOutLook quits only the last
        /// instance.
        /// </summary>
        static Microsoft.Office.Interop.Outlook.Application _oApp = null;

        /// <summary>
        /// Converts one Outlook appointment into an Entry of pGr. All-day items get second 0 and
        /// their end moved back one day, because the end is the following midnight; timed items get
        /// second 1, so the two kinds differ in their seconds.
        /// </summary>
        private Entry OutlookToK1Entry(Microsoft.Office.Interop.Outlook.AppointmentItem pOE, Group pGr) {
            DateTime dfrom;
            DateTime dto;
            if (pOE.AllDayEvent) {
                dfrom = new DateTime(pOE.Start.Year, pOE.Start.Month, pOE.Start.Day, pOE.Start.Hour, pOE.Start.Minute, 0);
                dto = new DateTime(pOE.End.Year, pOE.End.Month, pOE.End.Day, pOE.End.Hour, pOE.End.Minute, 0);
                dto = dto.AddDays(-1);
            }
            else {
                dfrom = new DateTime(pOE.Start.Year, pOE.Start.Month, pOE.Start.Day, pOE.Start.Hour, pOE.Start.Minute, 1);
                dto = new DateTime(pOE.End.Year, pOE.End.Month, pOE.End.Day, pOE.End.Hour, pOE.End.Minute, 1);
            }
            // An end is kept only for multi-day, non-recurring items. Example: an all-day item
            // from midnight to the next midnight ends on the start date after the one-day shift,
            // so it gets no end.
            if (dfrom.Date == dto.Date || pOE.IsRecurring) dto = DateTime.MinValue;

            var name = pOE.Subject;
            Microsoft.Office.Interop.Outlook.RecurrencePattern rp = null;
            if (pOE.IsRecurring) rp = pOE.GetRecurrencePattern();
           // Yearly series are treated as birthdays: the subject loses the two words removed
           // below. A birthday group keeps the series start as the date. Other groups get the date
           // moved into the current year and a prefix on the name; a start two years back moves
           // forward by two years.
           if (rp != null && rp.RecurrenceType == Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursYearly) {
                name = name.Replace("Geburtstag", "").Replace("von", "").Trim();
                if (pGr.Kind == Group.Kinds.Birthday) {
                    dfrom = rp.PatternStartDate;
                }
                else {
                    dfrom = dfrom.Date.AddYears(DateTime.Now.Year - dfrom.Year);   // 29.2. in Jahren ohne diesen Tag am 28.2.
                    name = "Geburtstag " + name;
                }
            }
            // High importance is marked by a trailing " !", and body newlines become "#|".
            if (pOE.Importance == Microsoft.Office.Interop.Outlook.OlImportance.olImportanceHigh) name = name + " !";
            var anot = string.IsNullOrEmpty(pOE.Body) ? string.Empty : pOE.Body.Trim().Replace(Environment.NewLine, "#|");
            return new Entry(pGr, dfrom, dto, name, anot);
        }

        private void WriteOe(Microsoft.Office.Interop.Outlook.AppointmentItem oe) {
            // Console trace of an incoming Outlook item.
            Console.WriteLine("  IN : Subject: " + oe.Subject.PadRight(30) + "  from " + oe.Start.ToString("G") + "  to " + oe.End.ToString("G") + "  isRec.: " + oe.IsRecurring);
        }

        private void WriteK1E(Entry e) {
            // Console trace of a converted entry.
            Console.WriteLine("  OUT: Nmae   : " + e.Name.PadRight(30) + " from " + e.Date.ToString("G") + " to " + e.ToDate.ToString("G"));
        }

        /// <summary>
        /// Imports the Outlook calendar window into the group named in the basic setup. A missing
        /// group is created after the private groups, made bold, selected and flagged as the
        /// Outlook group, and its kind follows the birthdays-only option. An existing group must
        /// match that option, otherwise the error is recorded and null returned; if it matches, its
        /// entries are cleared first. Returns the filled group, or null with ErrorText set.
        /// </summary>
        public Group LoadOutlookEntries() {
            _errorSB.Clear();
            var olGroupName = Global.BasicSetup.OL_GroupName;
            var ok = _groups.Select(g => g.Name).Contains(olGroupName);
            Group gr;
            if (!ok) {
                gr = new Group(olGroupName, Group.Kinds.Termin);
                gr.IsBold = true;
                gr.GroupFgColorIdx = 5;
                InsertGroup(CountPrivateGroups, gr);
                gr.IsSelected = true;
                gr.IsOutlookGroup = true;
                gr.Kind = Global.BasicSetup.OL_BirthdaysOnly ? Group.Kinds.Birthday : Group.Kinds.Termin;
            }
            else {
                gr = _groups.Where(r => r.Name == olGroupName).First();
                if (gr != null) {
                    if (Global.BasicSetup.OL_BirthdaysOnly && gr.Kind != Group.Kinds.Birthday) {
                        _errorSB.AppendLine("Mit der Option \"Nur Geburtstage\" muss die Zielgruppe eine Geburtstagsgruppe sein !");
                        return null;
                    }

                    if (!Global.BasicSetup.OL_BirthdaysOnly && gr.Kind != Group.Kinds.Termin) {
                        _errorSB.AppendLine(ErrorTexts.AimMustBeTerminGroupET);
                        return null ;
                    }
                   
                    gr.IsOutlookGroup = true;
                    
                    gr.ClearEntries();
                      
                }
                else {
                    _errorSB.AppendLine("Gruppe für Outlook [" + olGroupName + "] nicht vorhanden !");
                    return null;
                }
            }

             // The window runs from OL_DaysBack days before today to OL_DaysForw days after;
             // values 7 and 30 give a week back and 30 days ahead.
             var from = DateTime.Now.Date.AddDays(Global.BasicSetup.OL_DaysBack * -1);
            var to = DateTime.Now.Date.AddDays(Global.BasicSetup.OL_DaysForw);
            var olEntryList = Util.GetOutlookCalendarEntries(from, to,Global.BasicSetup);
           
            // A null list is treated as Outlook being unavailable; the group has already been
            // inserted or cleared by then.
            if (olEntryList != null) {
                foreach (Microsoft.Office.Interop.Outlook.AppointmentItem oe in olEntryList) {
                    gr.AddEntry( OutlookToK1Entry(oe, gr));
                }
            }
            else {
                gr = null;
                _errorSB.AppendLine("Aktion fehlgeschlagen !");
                _errorSB.AppendLine("Microsoft Office  Outlook scheint auf diesem Computer nicht installiert zu sein !");
            } 
            return gr;
        }
        
        /// <summary>
        /// Only private groups are touched: the given one is flagged and all others cleared, so
        /// null clears the flag on every private group.
        /// </summary>
        public void SetOutlookGroup(Group pGroup) {
            foreach (var gr in _groups) {
                if (gr.IsPublic) continue;
                if (gr == pGroup) gr.IsOutlookGroup = true;
                else gr.IsOutlookGroup = false;
            }
        }

        /// <summary>
        /// Exports the group's entries after ApplUtil.CompressEntriesForOutlook and counts
        /// successes. An empty result shows an error and returns false. After the loop the last
        /// Outlook instance is quit. Only a full success returns true; otherwise the collected
        /// exception messages decide the text: if they contain "com" in any case they are replaced
        /// by a not-installed message, else a separator and a summary line are appended.
        /// </summary>
        public bool ExportGroupToOutLook(Group pGroup) {
            bool ret = false;

            if (pGroup == null) return false;
            _errorSB.Clear();
            var entries = ApplUtil.CompressEntriesForOutlook(pGroup);
            if (entries.Count == 0) {
                MsgBoxes.Error(ErrorTexts.GroupIsEmptyET);
                return false;
            }
            int cnt = 0;
            foreach (var entry in entries) {
                if (ExportEntryToOutlook(entry)) cnt++;
            } 
            if (_oApp != null) _oApp.Application.Quit();
            if (cnt == entries.Count) {
                ret = true;
            }
            else {
                ret = false;
                if (ErrorText.ToLower().Contains("com")) {
                    _errorSB.Clear();
                    _errorSB.AppendLine("Aktion fehlgeschlagen !");
                    _errorSB.AppendLine("Auf diesem Computer scheint Microsoft Office Outlook nicht installiert zu sein");
                }
                else {
                    _errorSB.AppendLine("-------------------------------");
                    _errorSB.AppendLine(ErrorTexts.NotAllEntriesExportedET);
                }
            }
            return ret;
        }
        
        /// <summary>
        /// Creates one appointment in a new Outlook instance. Termin groups become plain
        /// appointments; every other kind becomes an all-day yearly series with no end date. The
        /// body is the comment plus " [K1]". Any exception returns false and appends its message to
        /// the error buffer, which ExportGroupToOutLook then inspects.
        /// </summary>
        private bool ExportEntryToOutlook(Entry pE) {
            bool ret;
            try {
                _oApp = new Microsoft.Office.Interop.Outlook.Application();
                var oItem = _oApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olAppointmentItem) as Microsoft.Office.Interop.Outlook.AppointmentItem;
                oItem.Start = pE.Date;
                oItem.ClearRecurrencePattern();
                Microsoft.Office.Interop.Outlook.RecurrencePattern rp;
                if (pE.Group.Kind == Group.Kinds.Termin) {
                    oItem.Subject = pE.Name;
                    if (pE.ToDate == DateTime.MinValue) {
                        // A time of day other than midnight gives a one-hour appointment; at
                        // 14:30, that is 870 minutes, the end is 15:30. Midnight gives an all-day
                        // item ending the next day.
                        if (pE.Date.TimeOfDay.TotalMinutes != 0) {
                            oItem.End = oItem.Start.AddMinutes(60);
                            oItem.AllDayEvent = false;
                        }
                        else {
                            oItem.End = oItem.Start.AddDays(1);
                            oItem.AllDayEvent = true;
                        }
                    }
                    else {
                        // A period keeps its own end date and the item's default all-day setting.
                        oItem.End = pE.ToDate;
                    }
                }
                else {
                    oItem.Subject = "Geburtstag von " + pE.Name;
                    oItem.End = oItem.Start.AddDays(1);
                    oItem.AllDayEvent = true;
                    rp = oItem.GetRecurrencePattern();
                    rp.PatternStartDate = pE.Date;
                    rp.PatternEndDate = rp.PatternStartDate.AddYears(120);
                    rp.RecurrenceType = Microsoft.Office.Interop.Outlook.OlRecurrenceType.olRecursYearly;
                    rp.Interval = 12;
                    rp.NoEndDate = true;
                }
                oItem.Body = pE.Comment + " [K1]";
                oItem.Save();
                ret = true;
            }
            catch (Exception e) {
                ret = false;
                _errorSB.Append(e.Message);
            }
            finally {
            }
            return ret;
        }
        
        /// <summary>
        /// Releases the COM wrapper through Marshal.ReleaseComObject and ignores any exception it
        /// throws.
        /// </summary>
        private void ReleaseObj(object obj) {
            try {
                Marshal.ReleaseComObject(obj);
            }
            
            catch { }
            finally {
                obj = null;
            }
        } 
        #endregion
    }
}
