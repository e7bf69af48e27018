/*
 * Reads a calendar text file into a list of Group objects and writes groups back to the same path.
 * Parse loads the lines with a detected encoding and can replace everything from a "#Link." header
 * line onward with lines converted from a web page. Each line is then sorted into comment, group
 * line, group property line or entry line, and the last group added receives properties, entries
 * and comments. Comments before the first group become the file header, which Write(List<Group>)
 * emits again before the groups. Errors from reading, parsing and writing collect in _sbError, and
 * _lastWriteTime records the file time so ChangedByEditor can detect outside edits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PrivoVan;
using System.Linq;
using System.Diagnostics;
using Kalender1.Utilities;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Data;

/*
          Klasse EntryFile

          Ein EntryFile Objekt ist eine Repräsentation der Datei mit den Gruppen-
          bzw. Entry-Informationen.

*/

namespace Kalender1.Handler
{
    public class EntryFile
    {
        public const bool OK = true, ERROR = false;
        public const bool IS_PUBLIC = true;

        /// <summary>
        /// Raw file lines; after a successful "#Link." fetch, the converted page lines replace this
        /// array from the link line onward.
        /// </summary>
        private string[] _lines;

        /// <summary>
        /// Comment and blank lines seen before the first group line; Write(List&lt;Group&gt;)
        /// writes them back first, so the header survives a save only if Parse ran earlier on this
        /// object.
        /// </summary>
        private List<string> _fileHeader;
        /// <summary>
        /// Parse appends errors here, and the final warning text is added to it as well. The Write
        /// overloads replace it entirely on failure, so ErrorText, HasParseErrors and Prepared all
        /// reflect the latest operation.
        /// </summary>
        private StringBuilder _sbError;
        private List<Group> _groups;
        /// <summary>
        /// File time taken when the file was last read, written by the list overload, or handed to
        /// the editor; ChangedByEditor compares the current file time against it.
        /// </summary>
        private DateTime _lastWriteTime;

        // Öffentliches Gruppenhandling
        public string Path { get; private set; }
        /// <summary>
        /// A public file may hold only one group, gets a different error title, and is written with
        /// Autor, Freigabe, Farbe and Fett property lines.
        /// </summary>
        public bool IsPublic { get; private set; }
        /// <summary>
        /// Only used when writing public groups, as the Freigabe value 1 or 0.
        /// </summary>
        public bool IsCommon { get; private set; }

        public string ErrorText
        {
            get { return _sbError.ToString(); }
        }

        public bool HasParseErrors
        {
            get { return (!string.IsNullOrEmpty(ErrorText)); }
        }

        /// <summary>
        /// Prepared is simply the inverse of HasParseErrors, since both test whether ErrorText is
        /// empty.
        /// </summary>
        public bool Prepared
        {
            get { return ErrorText.Length == 0; }
        }

        /// <summary>
        /// The most recently added group, which receives every following property, entry and
        /// comment line; it relies on _groups having been created by Parse.
        /// </summary>
        private Group CurrentGroup
        {
            get
            {
                return (_groups.Count > 0) ? _groups.Last() : null;
            }
        }

        /// <summary>
        /// Two-space margin written before group lines, property lines and active entry lines.
        /// </summary>
        private string MRG = "  ";

        public EntryFile(string pEntryFilePath, bool pIsPublic, bool pIsCommon)
        {
            Path = pEntryFilePath;
            IsPublic = pIsPublic;
            IsCommon = pIsCommon;

            _sbError = new StringBuilder();
            _fileHeader = new List<string>();
            _lastWriteTime = DateTime.MinValue;
        }

        /// <summary>
        /// Files created this way are never marked as commonly shared.
        /// </summary>
        public EntryFile(string pEntryFilePath, bool pIsPublic)
            : this(pEntryFilePath, pIsPublic, false)
        {
        }

        public bool Exists()
        {
            return File.Exists(Path);
        }

        /// <summary>
        /// Returns null only when the file cannot be read; otherwise it returns the groups built so
        /// far, even after parse errors. pPgfi is null for the private file and carries the filter
        /// and display data for public files.
        /// </summary>
        public List<Group> Parse(PublicGroupFileInfo pPgfi)
        {
            // EINSTIEGSPUNKT ZUM EINLESEN DER EINTRAGS

            string filter = (pPgfi == null) ? string.Empty : pPgfi.Filter;
            _groups = new List<Group>();
            _fileHeader.Clear();
            _sbError.Clear();
            // The line parser is set up with the filter from pPgfi before any line is parsed;
            // entry lines it rejects because of this filter are later skipped without an error.
            EntryFileLineParser.Init(filter);
            _sbError = new StringBuilder();

            try
            {
                Encoding enc = Util.GetEncoding(Path);
                // A null encoding is treated as a missing file; the exception message lands in
                // _sbError and Parse returns null.
                if (enc == null)
                {
                    throw new Exception("Die Gruppendatei \n  --- " + Path + "--- \n ist nicht vorhanden !");
                }
                _lines = File.ReadAllLines(Path, enc);
                _lastWriteTime = File.GetLastWriteTime(Path);
            }
            catch (Exception ex)
            {
                _sbError.AppendLine(ex.Message);
                return null;
            }

            int lnCount = 0;
            bool withinCommentArea = false;
            bool ignoreGroupEntries = false;
            int groupsAdded = 0;
            bool skipEntryLines = false;

            //      START CLICK-TT HTML EINLESEN
            int maxHeaderLines = Util.Min(50, _lines.Length);
            string[] htmlPageLines = null;
            int ix1 = 0;
            string line1;

            // When a link line is found, the break leaves ix1 at its index, which is where the
            // fetched lines are spliced in.
            for (ix1 = 0; ix1 < maxHeaderLines; ix1++)
            {
                line1 = _lines[ix1].Trim();
                if (line1.StartsWith("#Link.click-tt"))
                {
                    // A null result becomes an empty array, so the failure is handled by the else
                    // branch below rather than being mistaken for "no link line".
                    htmlPageLines = Util.ParseHtmlClickTTtoEntryfile(Util.RightSide(line1)) ?? new string[0];
                    break;
                }

                if (line1.StartsWith("#Link.mytischtennis"))
                {
                    htmlPageLines = Util.ParseHtmlMyTischtennisToEntryfile(Util.RightSide(line1)) ?? new string[0];
                    break;
                }
            }

            if (htmlPageLines != null)
            {
                if (htmlPageLines.Length > 0)
                {
                    Array.Resize<string>(ref _lines, ix1 + htmlPageLines.Length);
                    Array.Copy(htmlPageLines, 0, _lines, ix1, htmlPageLines.Length);
                }
                else
                {
                    // A fetch that yields nothing records the utility's error text and makes the
                    // main loop stop before parsing any line, so no groups are returned.
                    _sbError.AppendLine(Util.ErrorText);
                    skipEntryLines = true;
                }
            }

            //          END CLICK-TT HTML EINLESEN


            // Hier wird die neue Baumstruktur der Ausgabe aufgbaut ..

            foreach (String lineRaw in _lines)
            {
                if (skipEntryLines)
                    break;

                // One-based line number used in messages; after a splice it counts positions in
                // the combined array, not in the file on disk.
                lnCount++;
                string line = lineRaw.Trim();

                // Because of the short-circuit ||, a line that already matches a single-line
                // comment pattern never updates the block-comment state. Comment lines after a
                // group line are stored with that group, so Write puts them after the group's
                // entries.
                if (IsSingleCommentLine(line) || WithinCommentArea(line, ref withinCommentArea))
                {
                    if (CurrentGroup == null)
                    {
                        _fileHeader.Add(line);
                    }
                    else
                    {
                        CurrentGroup.AddCommentLine(line);
                    }
                }
                else if (EntryFileLineParser.IsGroupLine(line))
                {
                    Group curGroup = EntryFileLineParser.ParseGroupLine(line, IsPublic);
                    if (curGroup != null)
                    {
                        curGroup.SetOutlookFlag(Global.BasicSetup.OL_GroupName);
                        groupsAdded++;
                        // A public file may contain one group only; a second group line records an
                        // error and stops reading the rest of the file. A group created from the
                        // file name also counts here.
                        if (IsPublic && groupsAdded > 1)
                        {
                            _sbError.Append("Die Datei enthält mehr als eine Gruppe. Die übrigen Gruppen werden ignoriert\n");
                            break;
                        }

                        // Names are compared exactly. On a duplicate, the entry lines up to the
                        // next group line are dropped, but property and comment lines still go to
                        // the last group that was added.
                        if (!GroupAlreadyExists(_groups, curGroup))
                        {
                            if (pPgfi != null)
                            {
                                curGroup.PublGrFiInfo = pPgfi;
                                pPgfi.GroupNameDisplayed = curGroup.Name;
                            }

                            _groups.Add(curGroup);
                            ignoreGroupEntries = false;
                        }
                        else
                        {
                            ignoreGroupEntries = true;
                            _sbError.Append("Gruppe \"" + curGroup.Name + "\" kommt doppelt vor.\n" +
                                            "Das zweite Auftreten wird ignoriert !\n" +
                                            " Zeile: " + lnCount + " \n");
                        }
                    }
                    else
                    {
                        // The parser's own error text explains why the group line was rejected.
                        WriteParseError(lnCount, line, EntryFileLineParser.Error);
                    }
                }
                else if (IsGroupPropertyLine(line))
                {
                    // A public file may start without a group line; the first property or entry
                    // line then creates a group named after the file.
                    if (CurrentGroup == null && pPgfi != null)
                    {   // Öffentl. Termingruppe ohne Gruppenzeile -> ggf. Namen ermitteln
                        CreateGroupFromFileName(pPgfi);
                        groupsAdded++;
                    }

                    if (CurrentGroup != null)
                    {
                        EntryFileLineParser.ParseGroupPropertyLine(line, CurrentGroup);
                        if (pPgfi != null)
                        {
                            // The display name and IsOwn flag are refreshed after every property
                            // line, so the last property line seen wins.
                            pPgfi.GroupNameDisplayed = CurrentGroup.Name;
                            pPgfi.IsOwn = CurrentGroup.IsOwn;
                        }
                    }
                }
                else
                {
                    if (ignoreGroupEntries)
                        continue;

                    if (CurrentGroup == null && pPgfi != null)
                    {   // Öffentl. Termingruppe ohne Gruppenzeile -> ggf. Namen ermitteln
                        CreateGroupFromFileName(pPgfi);
                        groupsAdded++;
                    }

                    if (CurrentGroup != null)
                    {
                        // A null entry is an error unless the parser reports that the line was
                        // only removed by the filter.
                        Entry entr = EntryFileLineParser.ParseEntryLine(line, CurrentGroup);
                        if (entr != null)
                        {
                            // For net groups, a text-marker value supplied by pPgfi overrides the
                            // one parsed from the entry, unless it is NotSet.
                            if (CurrentGroup.IsNetGroup && pPgfi != null)
                            {
                                Consts.TM tmValue = pPgfi.GetTextmarkerValue(entr);
                                if (tmValue != Consts.TM.NotSet)
                                    entr.TextmarkerValue = tmValue;
                            }

                            CurrentGroup.AddEntry(entr);
                        }
                        else
                        {
                            if (!EntryFileLineParser.LineFilteredOut)
                            {
                                WriteParseError(lnCount, line, EntryFileLineParser.Error);
                            }
                        }
                    }
                    else
                    {
                        // This path is reached only for files without pPgfi, or when building a
                        // group from the file name failed.
                        WriteParseError(lnCount, line, "Eintrag ohne Gruppe (Fehlt die Zeile \"---- Gruppenname ------\"?)");
                    }
                }
            }

            //  Fehlerliste ausgeben -----------------
            if (_sbError.Length > 0)
            {
                StringBuilder sbErrTitle = new StringBuilder();

                if (!IsPublic)
                {
                    string errTitle = "Fehler beim Einlesen der Einträge der Kalenderdatei ...";
                    sbErrTitle.AppendLine("----------------------------------------------------");
                    sbErrTitle.AppendLine("Fehler in der privaten Kalenderdatei");
                    sbErrTitle.AppendLine("----------------------------------------------------");
                    sbErrTitle.AppendLine();

                    _sbError.AppendLine("----------------------------------------------------");
                    _sbError.AppendLine("Bitte Fehler in der Kalenderdatei beheben !");
                    _sbError.AppendLine("----------------------------------------------------\n");
                    MsgBoxes.Warning(sbErrTitle.ToString() + _sbError.ToString(), errTitle);
                }
                else
                {
                    string errTitle = "Fehler Beim Laden von öffentlichen Dateien  ...";
                    sbErrTitle.AppendLine("----------------------------------------------------");
                    sbErrTitle.AppendLine("Fehler in der öffentlichen Datei: ");
                    // The public branch reads pPgfi.DsplPathUrl, so public files must be parsed
                    // with a non-null pPgfi.
                    sbErrTitle.AppendLine("--- " + pPgfi.DsplPathUrl + " ---");
                    sbErrTitle.AppendLine("----------------------------------------------------");
                    sbErrTitle.AppendLine();

                    _sbError.AppendLine();
                    _sbError.AppendLine("----------------------------------------------------");
                    _sbError.AppendLine("Bitte Fehler beheben (lassen)!");
                    _sbError.AppendLine("----------------------------------------------------\n");

                    MsgBoxes.Warning(sbErrTitle.ToString() + _sbError.ToString(), errTitle);
                }
            }
            else
            {
                // With no errors, the private file is rewritten at once when the parser reports
                // TTInfoOccured; public groups are filtered out first.
                if (EntryFileLineParser.TTInfoOccured && !IsPublic)
                    WritePrivateGroups(_groups);
            }

            return _groups;
        }
        
        /// <summary>
        /// Builds a synthetic group line from the file name, so "…/Verein.txt" becomes "-----
        /// Verein ----". If the parser rejects that line, no group is added and CurrentGroup stays
        /// null.
        /// </summary>
        void CreateGroupFromFileName(PublicGroupFileInfo pPgfi)
        {
            string groupName = System.IO.Path.GetFileNameWithoutExtension(pPgfi.DsplPathUrl);
            string grLine = "----- " + groupName + " ----";
            Group workGr = EntryFileLineParser.ParseGroupLine(grLine, IsPublic);

            if (workGr != null)
            {
                workGr.PublGrFiInfo = pPgfi;
                pPgfi.GroupNameDisplayed = workGr.Name;
                _groups.Add(workGr);
            }
        }


        /// <summary>
        /// Overwrites the file with the given text as UTF-16 (Encoding.Unicode). Unlike the list
        /// overload, it does not update _lastWriteTime.
        /// </summary>
        public bool Write(string pContent)
        {
            bool ret = false;
            try
            {
                using (StreamWriter sw = new StreamWriter(Path, false, Encoding.Unicode))
                {
                    sw.Write(pContent);
                    sw.Close();
                }

                ret = true;
            }
            catch (Exception ex)
            {
                _sbError = new StringBuilder(TG.get("Err_WritingEntryFile", Path) + "\n------------------\n" + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Schreibt die privaten Gruppen der Datei Eintraege.txt
        /// </summary>
        /// <param name="pGroups"></param>
        /// <returns></returns>
        public bool WritePrivateGroups(List<Group> pGroups)
        {
            // Keeps only groups whose IsPublic is false, so public groups read into the same list
            // are not written to the private file.
            List<Group> privGroups = pGroups.Where(k => !k.IsPublic).ToList();
            return Write(privGroups);
        }

        public bool Write(Group pGroup)
        {
            List<Group> groups = new List<Group>();
            groups.Add(pGroup);
            return Write(groups);
        }

        /// <summary>
        /// Writes the header, then for each group a group line, its properties, its entries and its
        /// comment lines, in the layout Parse reads back. Groups coming from internet files are
        /// skipped.
        /// </summary>
        public bool Write(List<Group> pGroups)
        {
            bool ret = false;
            try
            {
                using (StreamWriter sw = new StreamWriter(Path, false, Encoding.Unicode))
                {
                    foreach (string line in _fileHeader)
                        sw.WriteLine(line);

                    foreach (Group grp in pGroups)
                    {
                        if (grp.PublGrFiInfo != null && grp.PublGrFiInfo.IsInternetFile)
                            continue;

                        grp.SortTermine();

                        // Birthday groups carry their sign before the name. A sign "G" with name
                        // "X" gives "--------------------- G: X ----…"; other groups get two
                        // spaces before the name.
                        string groupSignPrefix = (grp.Kind == Group.Kinds.Birthday) ? grp.GroupSign + ":" : "";

                        sw.WriteLine(MRG + "--------------------- " +
                                     groupSignPrefix + " " + grp.NamePure +
                                     " --------------------------");

                        if (IsPublic)
                        {
                            sw.WriteLine(GroupPropsLine("Autor", Environment.UserName));
                            sw.WriteLine(GroupPropsLine("Freigabe", (IsCommon) ? "1" : "0"));
                            sw.WriteLine(GroupPropsLine("Farbe", grp.GroupFgColorIdx.ToString()));
                            sw.WriteLine(GroupPropsLine("Fett", (grp.IsBold) ? "1" : "0"));
                        }
                        // An alarm level of -1 means no Alarm property line is written.
                        if (grp.AlarmLevel != -1)
                            sw.WriteLine(GroupPropsLine("Alarm", grp.AlarmLevel.ToString()));

                        if (grp.TextmarkerValue != Consts.TM.NotSet)
                            sw.WriteLine(GroupPropsLine("TM", ((int)(grp.TextmarkerValue)).ToString()));

                        // The column width for entry names is measured over all entries, including
                        // the end-of-period entries that CompressEntries leaves out. The guard is
                        // needed because Max throws on an empty sequence.
                        int maxEntryNameLng = 0;

                        if (grp.Entries.Length > 0)
                            maxEntryNameLng = grp.Entries.Max(p => p.Name.Length);

                        List<Entry> entries = CompressEntries(grp);

                        foreach (Entry term in entries)
                        {
                            // Deactivated entries are written without the margin and so start at
                            // column zero.
                            string margin = (term.Deaktivated) ? "" : this.MRG;
                            sw.WriteLine(margin + term.ToCalFileLine(maxEntryNameLng));
                        }

                        foreach (string cm in grp.CommentLines)
                            sw.WriteLine(cm);
                    }

                    sw.Close();
                }

                ret = true;
                // The new file time is taken after the writer is closed, so this save is not later
                // reported by ChangedByEditor.
                _lastWriteTime = File.GetLastWriteTime(Path);
            }
            catch (Exception ex)
            {
                _sbError = new StringBuilder("Fehler beim Speichern von " + Path + " \n\n" + ex.Message);
            }

            return ret;
        }

        /// <summary>
        /// Starts the program registered for the file's type and can wait until it exits; the
        /// result is always true. When Process.Start returns null, no waiting occurs.
        /// </summary>
        public bool OpenEditor(bool pWaitForExit)
        {
            bool ret = true;
            _lastWriteTime = File.GetLastWriteTime(Path);
            Process p = Process.Start(Path);
            if (pWaitForExit)
                if (p != null) p.WaitForExit();

            return ret;
        }

        public bool ChangedByEditor()
        {
            return (File.GetLastWriteTime(Path) > _lastWriteTime);
        }

        /// <summary>
        /// A line counts as a comment if it is blank, is exactly "#", or starts with "##", "# ",
        /// "#x" or "//". "#*" does not qualify and is handled as a property line instead.
        /// </summary>
        private bool IsSingleCommentLine(string line)
        {       // Kommentarzeile
            return (string.IsNullOrEmpty(line) ||
                           line.StartsWith("##") ||
                           line.StartsWith("# ") ||
                           line.StartsWith("#x") ||
                           line.StartsWith("//") ||
                          (line.StartsWith("#") && line.Length < 2));
        }

        private bool IsGroupPropertyLine(string line)
        {
            return (!string.IsNullOrEmpty(line) &&
                       line.StartsWith("#*"));
        }

        /// <summary>
        /// For example, ("Alarm", "2") gives "  #* Alarm=2".
        /// </summary>
        private string GroupPropsLine(string pPropName, string pValueStr)
        {
            return MRG + "#* " + pPropName + "=" + pValueStr;
        }

        private bool GroupAlreadyExists(List<Group> pGroupList, Group pGroup)
        {
            bool ret = false;
            foreach (Group grp in pGroupList)
                if (grp.Name == pGroup.Name)
                {
                    ret = true;
                    break;
                }

            return ret;
        }


        private bool WithinCommentArea(string pLine, ref bool pNextWithinCommArea)
        {
            bool inside = pNextWithinCommArea;  // State of Line

            if (pLine.StartsWith("/*"))
            {
                inside = true;
                pNextWithinCommArea = true;
            }

            if (pLine.EndsWith("*/"))
            {
                inside = true;
                pNextWithinCommArea = false;
            }

            return inside;
        }

        private void WriteParseError(int pLineNbr, string pLine, string pErrorText)
        {
            _sbError.AppendLine("-------------------------------------------------");
            _sbError.AppendLine("Zeile " + pLineNbr.ToString().PadLeft(2) + "   [" + pLine + "] : \n       " + pErrorText);
        }

        /// <summary>
        /// Leaves out entries flagged IsEndOfPeriod and returns what CloneForWrite produces for the
        /// rest, in group order.
        /// </summary>
        private List<Entry> CompressEntries(Group g)
        {
            List<Entry> entries = new List<Entry>();
            foreach (Entry e in g.Entries)
            {
                if (e.IsEndOfPeriod)
                    continue;

                entries.Add(e.CloneForWrite());
            }

            return entries;
        }
    }
}
