/*
 * Turns the text lines of a calendar entry file into Group and Entry objects, one line per call.
 * Init stores a comma-separated filter list that the birthday and appointment parsers check
 * through MatchesFilter. Callers use IsGroupLine to spot group headlines, ParseGroupLine and
 * ParseGroupPropertyLine to build and configure a group, and ParseEntryLine for each following
 * line. Results besides the returned object come back through the static fields Error,
 * LineFilteredOut and TTInfoOccured. All parsing therefore shares one global state, and a caller
 * reads these fields right after each call.
 */
using System;
using System.Linq;
using System.Text;

using PrivoVan;

using Kalender1.Utilities;
using Kalender1.Constants;
using Kalender1.Entities;
using Kalender1.Data;

using TG = Kalender1.Utilities.TG;

namespace Kalender1.Handler
{
    public static class EntryFileLineParser
    {
        /// <summary>
        /// Marks the start of a free-text comment. Because the tag includes its trailing space,
        /// "#*" and "#|" never count as comments.
        /// </summary>
        public const string CommentTag = "# ";
        /// <summary>
        /// Everything after this tag is a control string of key/value pairs such as A*larm and TM.
        /// Both entry parsers cut it off before reading dates and subject.
        /// </summary>
        public const string CtrlStrTag = "#*";
        public const string NewLineTag = "#|";
        public const string Link_ClickTT_Tag = "#Link.click-tt";
        public const string Link_MyTischtennis_Tag = "#Link.mytischtennis";
        public const string CommentSeparator = "§§";

        /// <summary>
        /// Upper bound for the age number that may follow a birthday date; a larger number rejects
        /// the line.
        /// </summary>
        public const int MaxPlausibleAge = 1000;

        /// <summary>
        /// Null when Init got no filter, which turns filtering off. Otherwise it holds the
        /// comma-separated parts with quotes removed, where a leading "!" marks an exclusion.
        /// </summary>
        private static string[]     _filterStrs;
        private static string       _userGroupName;
        private static bool         _timeRangeParseError;
        private static bool         _controlTagParseError;

        /// <summary>
        /// Holds the message of the last failure or warning. Only Init and ParseGroupLine reset it
        /// to empty, and the entry parsers can set it and still return an entry, as with an
        /// out-of-range TM value.
        /// </summary>
        public static string        Error;
        public static bool          TTInfoOccured;
        /// <summary>
        /// Set when a line was dropped by the filter rather than by a parse error, so callers can
        /// tell these two kinds of null result apart.
        /// </summary>
        public static bool          LineFilteredOut;

        #region Public Methods

        /// <summary>
        /// Resets Error and TTInfoOccured and prepares the filter. For example, a, "b",,!c becomes
        /// the parts "a", " b" and "!c": quotes are removed and empty parts dropped, and
        /// MatchesFilter trims each part later.
        /// </summary>
        public static void Init(string pFilterStr, string pUserGroupName)
        {
            Error = string.Empty;
            TTInfoOccured = false;
            _filterStrs = !string.IsNullOrEmpty(pFilterStr) ?
                            pFilterStr.Replace("\"" , "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) :
                            null;
            _userGroupName = pUserGroupName;
        }

        public static void Init(string pFilterStr)
        {
            Init(pFilterStr, null);
        }

        /// <summary>
        /// Strips runs of '-' from both ends and trims the rest, so "--- Work ---" yields a Termin
        /// group named "Work". A line of only dashes, or an empty line, leaves no name and returns
        /// null with Error set.
        /// </summary>
        public static Group ParseGroupLine(string pLine, bool pIsPublic)
        {
            Error = string.Empty;

            int start = 0;
            // Stops one short of the last character, so an all-dash line cannot move start past
            // the end; end then stays below start and no name is taken.
            while ((start < pLine.Length - 1) && (pLine[start] == '-'))
                start++;

            int end = pLine.Length - 1;
            while ((end > 0) && (pLine[end] == '-'))
                end--;

            string name = string.Empty;
            if (end >= start)
                name = pLine.Substring(start, end - start + 1).Trim();

            if (string.IsNullOrEmpty(name))
            {
                Error = "Group headline without group name !";
                return null;
            }

            if (name != string.Empty)
                return new Group(name, Group.Kinds.Termin, pIsPublic);

            Error = "Group headline without group name !";
            return null;
        }

        /// <summary>
        /// Birthday groups accept only birthday lines. For other groups, a null from
        /// ParseTerminLine that came from neither a bad time range nor a bad control string is
        /// retried as a birthday line, only to detect a misplaced birthday. The retry's result is
        /// never returned, but it can overwrite Error or set LineFilteredOut.
        /// </summary>
        public static Entry ParseEntryLine(string pLine, Group pGroup)
        {
            LineFilteredOut = false;

            Entry entry;

            if (pGroup.Kind == Group.Kinds.Birthday)
                entry = ParseBirthdayLine(pLine, pGroup);
            else
            {
                // Only ParseTerminLine sets these flags; they tell the check below whether the
                // null result was a real syntax error.
                _timeRangeParseError = false;
                _controlTagParseError = false;
                entry = ParseTerminLine(pLine, pGroup);
                if ((entry == null) && !_timeRangeParseError && !_controlTagParseError)
                {
                    var e = ParseBirthdayLine(pLine, pGroup);
                    if (e != null)
                    {
                        Error = "Geburtstag in Termingruppe ? (Fehlt das \"" + Consts.BirthDayGroupSign + ":\" vor dem Gruppennamen?)";                        
                    }
                }
            }
            return entry;
        }

        /// <summary>
        /// Applies one group property line of the form key=value, with an optional "#*" tag and any
        /// quotes removed. Keys are compared by prefix and tried in a fixed order. Values that fail
        /// to parse or fall out of range are ignored without touching Error.
        /// </summary>
        public static void ParseGroupPropertyLine(string pLine, Group pGroup)
        {
            string val;

            // Autor must be tested before A*larm, because the alarm key matches any key beginning
            // with "A"; in the other order, author lines would land in the alarm branch. The group
            // counts as own when the author equals the current process's user name.
            if ((val = GetPropertyValueOneOnly("Autor", pLine)) != string.Empty)
            {
                pGroup.Author = val;
                pGroup.IsOwn = (val == Environment.UserName);
            }
            else if ((val = GetPropertyValueOneOnly("Freigabe", pLine)) != string.Empty)
                pGroup.IsShared = (val == "1");
            else
            {
                int n;
                bool ok;
                if ((val = GetPropertyValueOneOnly("Farbe", pLine)) != string.Empty)
                {
                    ok = Int32.TryParse(val, out n);
                    // Color values are indices into the color tables: 3 is kept only if the table
                    // has at least four entries.
                    if (ok && n >= 0 && n < Consts.GroupFgColors.Length)
                        pGroup.GroupFgColorIdx = n;
                }
                else if ((val = GetPropertyValueOneOnly("HgFarbe", pLine)) != string.Empty)
                {
                    ok = Int32.TryParse(val, out n);
                    if (ok && n >= 0 && n < Consts.GroupBgColors.Length)
                        pGroup.GroupBgColorIdx = n;
                }
                else if ((val = GetPropertyValueOneOnly("Fett", pLine)) != string.Empty)
                    pGroup.IsBold = (val == "1");
                else if ((val = GetPropertyValueOneOnly("A*larm", pLine)) != string.Empty)
                {
                    ok = Int32.TryParse(val, out n);
                    if (ok) pGroup.AlarmLevel = n;
                }
                else if ((val = GetPropertyValueOneOnly("TM", pLine)) != string.Empty)
                {
                    ok = Int32.TryParse(val, out n);
                    // Only 0 to 5 are cast to the textmarker enum; any other number leaves the
                    // group's value unchanged.
                    if (ok && n >= 0 && n <= 5) 
                        pGroup.TextmarkerValue = (Consts.TM)n;
                }
            }
        }

        /// <summary>
        /// True for any line whose trimmed text starts with three dashes; null is never a group
        /// line.
        /// </summary>
        public static bool IsGroupLine(string pLine)
        {
            return (pLine != null) && pLine.Trim().StartsWith("---");
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Reads a line holding a name, a date and an optional age, plus an optional control string
        /// and comment. Unlike ParseTerminLine, the filter is matched against the whole raw line,
        /// comment and control string included. The first token that DateTime.TryParse accepts
        /// under the current culture is the date, and the text left after removing date and age
        /// becomes the name. Returns null with Error set when there is no date, the age is
        /// implausible or the date lies in the future.
        /// </summary>
        private static Entry ParseBirthdayLine(string pLine, Group pGroup)
        {
            if (((_filterStrs != null) && !MatchesFilter(pLine)))
            {
                LineFilteredOut = true;
                return null;
            }

            DateTime endDT      = DateTime.MinValue;
            int reminder_days   = -1;
            int txt_marker      = (int)Consts.TM.None;


            // Ctrl-String 
            string  ctrlStr = GetControlStr(pLine);

            if (!string.IsNullOrEmpty(ctrlStr))
            {
                // Ctrlstr beschneiden
                int ctrlstrpos = pLine.IndexOf(CtrlStrTag);
                if (ctrlstrpos >= 0)
                    pLine = pLine.Substring(0, ctrlstrpos).Trim();

                // Value of Keyword "A*" (Alarm) 
                var ctrlStrToks = ctrlStr.Split(new[] { '=', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // Because both '=' and spaces split them, control tokens alternate key and value,
                // so "A=3 TM=2" gives A→3 and TM→2.
                string str1 = GetPropertyValue("A*larm", ctrlStrToks);
                if (!string.IsNullOrEmpty(str1))
                {
                    int n;
                    bool ok = Int32.TryParse(str1, out n);
                    if (ok && n >= Reminding.LevelNever && n <= Reminding.MaxLevel)
                        reminder_days = n;
                    else
                    {
                        // An out-of-range alarm flags a control-tag error. Unlike ParseTerminLine,
                        // this parser still builds the entry, with reminder_days reset to -1.
                        Error = "Invalid count of days for a reminder (" + n + "). It has to be between 0 and " + Reminding.MaxLevel + ".";
                        _controlTagParseError = true;
                        reminder_days = -1;
                    }
                }

                // Value of Keyword "TM" (Textmarker) 
                str1 = GetPropertyValue("TM", ctrlStrToks);
                if (!string.IsNullOrEmpty(str1))
                {
                    bool ok = Int32.TryParse(str1, out txt_marker);
                    // A numeric TM value out of range only sets a warning and falls back to
                    // TM.None. A non-numeric value keeps the 0 that TryParse writes.
                    if (ok && ((txt_marker < 0) || (txt_marker >= Consts.TextmarkerColors.Length)))
                    {
                        Error = "Textmarker-Wert muss zwischen 0 und  " + (Consts.TextmarkerColors.Length - 1) + " liegen ";
                        txt_marker = (int)Consts.TM.None;
                    }
                }
            }

            // Comment rausfinden
            string comment = GetComment(pLine);

            // Comment beschneiden
            if (!string.IsNullOrEmpty(comment))
            {
                // The line was already cut at "#*", so a comment written after the control string
                // is not seen here; it ends up among the control tokens instead.
                int commentpos = pLine.IndexOf(CommentTag);
                if (commentpos >= 0)
                    pLine = pLine.Substring(0, commentpos).Trim();
            }

            char[] trenner = new[] {' ', '\t'};
            string[] tokens = pLine.Split(trenner, StringSplitOptions.RemoveEmptyEntries);
            int numToks = tokens.Length;

             DateTime birthday  = DateTime.MinValue;
            bool parse_ok       = false;
            int idx             = 0;
            // Scans tokens left to right and stops at the first one that parses as a date, so all
            // earlier tokens stay in the name.
            while (idx < tokens.Length)
            {
                string tok = tokens[idx];
                parse_ok = DateTime.TryParse(tok, out birthday);
                if (parse_ok)
                {
                    int datePos = pLine.IndexOf(tok);                           // das Alter folgt dem Datum
                    // Replace removes every occurrence of the date text, not just this token.
                    // datePos was taken first so the age can still be searched from where the date
                    // stood.
                    pLine = pLine.Replace(tok, "");
                    // A date that is not the last token must be followed by an age from 0 to
                    // MaxPlausibleAge, otherwise the whole line is rejected. With age 30, the
                    // stored birthday is the written date moved back 30 years.
                    if (idx < (tokens.Length - 1))
                    {
                        string tok1 = tokens[idx + 1];
                        bool ageok = false;
                        
                        int age;
                        
                        if (int.TryParse(tok1, out age))
                        {
                            if (age >= 0 && age <= MaxPlausibleAge)
                            {
                                ageok = true;
                                birthday = birthday.AddYears(-age);
                                // Removes only the age token found at or after the old date
                                // position, so the same digits earlier in the name stay.
                                pLine = pLine.Remove(pLine.IndexOf(tok1, datePos), tok1.Length);
                            }
                        }
                        if (!ageok)
                        {
                            Error = TG.get("Noee_msg_UnPlausibleAge");
                            return null;
                        }
                    }
                    break;
                }
                idx++;
            }
            if (!parse_ok)
            {
                Error = TG.get("Noee_msg_DateParseError");               
                return null;
            }

            // Compares dates only, so a birthday dated today is accepted.
            if (birthday.Date > DateTime.Now.Date)
            {
                Error = TG.get("Noee_msg_BirthdayInFuture");
                return null;
            }

            return new Entry(pGroup, birthday.Date, DateTime.MinValue, pLine.Trim(), comment, reminder_days, (Consts.TM)txt_marker);
        }

        /// <summary>
        /// Reads "start [time] [end-date [time]] subject" with an optional control string and
        /// comment. '-' also separates tokens, so "d.m.y 10.00 - d.m.y 12.00" forms a range. A line
        /// whose first character is a digit and whose fifth is a letter goes to ParseTTInfoLine
        /// instead and skips the filter. Here the filter is matched against the subject only.
        /// </summary>
        private static Entry ParseTerminLine(string pLine, Group pGroup)
        {
            if (IsTTInfoLine(pLine))
            {
                TTInfoOccured = true;
                return ParseTTInfoLine(pLine, pGroup);
            }

            DateTime startDT = DateTime.MinValue;
            DateTime endDT = DateTime.MinValue;
            int reminder_days = -1;
            int txt_marker = (int)Consts.TM.None;

            // Ctrl-String 
            string ctrlStr = GetControlStr(pLine);

            if (!string.IsNullOrEmpty(ctrlStr))
            {
                int ctrlstrpos = pLine.IndexOf(CtrlStrTag);
                if (ctrlstrpos >= 0)
                    pLine = pLine.Substring(0, ctrlstrpos).Trim();

                var ctrlStrToks = ctrlStr.Split(new[] { '=', ' ' },
                    StringSplitOptions.RemoveEmptyEntries);

                // Value of Keyword "A*" (Alarm) 
                string str1 = GetPropertyValue("A*larm", ctrlStrToks);
                if (!string.IsNullOrEmpty(str1))
                {
                    int n;
                    bool ok = Int32.TryParse(str1, out n);
                    if (ok && n >= Reminding.LevelNever && n <= Reminding.MaxLevel)
                        reminder_days = n;
                    else
                    {
                        Error = string.Format("Ungültige  Anzahl Tage für Erinnerung ({0}). Diese muss zwischen 0 und {1} liegen.",
                                                n, Reminding.MaxLevel);
                        // An invalid alarm rejects the line, and the flag stops ParseEntryLine
                        // from retrying it as a birthday.
                        _controlTagParseError = true;
                        return null;
                    }
                }

                // Value of Keyword "TM" (Textmarker) 
                str1 = GetPropertyValue("TM", ctrlStrToks);
                if (!string.IsNullOrEmpty(str1))
                {
                    bool ok = Int32.TryParse(str1, out txt_marker);
                    if (ok && ((txt_marker < 0) || (txt_marker >= Consts.TextmarkerColors.Length)))
                    {
                        Error = "Textmarker-Wert muss zwischen 0 und  " + (Consts.TextmarkerColors.Length - 1) + " liegen ";
                        txt_marker = (int)Consts.TM.None;
                    }
                }
            }

            string comment = GetComment(pLine);                                 // Comment rausfinden
            int commentpos = pLine.IndexOf(CommentTag);                         // Comment beschneiden..
            if (commentpos >= 0)
                pLine = pLine.Substring(0, commentpos).Trim();

            // Splitting on '-' only serves to find date and time tokens. The subject is later cut
            // from the unsplit line, so hyphens inside it survive.
            char[] trenner = new[] { ' ', '-', '\t'};
            string[] tokens = pLine.Split(trenner, StringSplitOptions.RemoveEmptyEntries);
            int numToks = tokens.Length;
            if (numToks == 0)
                return null;

            int sTok = 0;
            // The first token must look like a date, meaning three dot-separated integers.
            // Otherwise ModDateStr returns empty and the TryParse below fails, marking a
            // time-range error.
            string sTok0 = ModDateStr(tokens[sTok]);
            if (sTok < (numToks - 1))
            {
                // The next token joins as start time only if ModTimeStr accepts it, so "7.30" is
                // appended as "7:30:01".
                string sTok1 = ModTimeStr(tokens[sTok + 1]);
                if (sTok1 != string.Empty)
                {
                    sTok++;
                    sTok0 = sTok0 + " " + sTok1;
                }
            }
            bool parse_ok = DateTime.TryParse(sTok0, out startDT);
            if (!parse_ok)
            {
                _timeRangeParseError = true;
                Error = TG.get("Noee_msg_DateTimeWrong");
                return null;
            }

            // Remembers the last start token, so a failed end-date parse can hand the end tokens
            // back to the subject.
            int curTokInc = sTok;
            parse_ok = false;
            sTok0 = string.Empty;
            if (sTok < (numToks - 1))
                sTok0 = ModDateStr(tokens[sTok + 1]);
            if (sTok0 != string.Empty)
            {
                sTok++;
                if (sTok < (numToks - 1))
                {
                    string sTok1 = ModTimeStr(tokens[sTok + 1]);
                    if (sTok1 != string.Empty)
                    {
                        sTok++;
                        sTok0 = sTok0 + " " + sTok1;
                    }
                }
                parse_ok = DateTime.TryParse(sTok0, out endDT);
                // An end date without its own time gets midnight from TryParse, so an end on the
                // same day as a timed start fails this check.
                if (parse_ok && endDT < startDT)
                {
                    _timeRangeParseError = true;
                    Error = "Endezeit muß  nach  Anfangszeit liegen !";
                    return null;
                }
            }

            // If the end tokens did not parse, sTok returns to the start tokens and the would-be
            // end text becomes part of the subject.
            if (!parse_ok)
                sTok = curTokInc;
            string subject = string.Empty;
            sTok++;
            if (sTok < tokens.Length)
            {
                int idx = 0;                                                    // hinter dem letzten Datums-/Zeit-Token
                // Searches each consumed token in order, starting from the previous match. For
                // "d.m.y 9.00 Team - Meeting" this gives the subject "Team - Meeting", hyphen
                // included.
                for (int t = 0; t < sTok; t++) idx = pLine.IndexOf(tokens[t], idx) + tokens[t].Length;
                if (idx >= 0)
                    subject = pLine.Substring(idx).Trim();
            }
            // An empty subject falls back to the group name. A subject starting with "+" is
            // appended to the group name, so "+Finale" in group "Cup" gives "Cup Finale".
            if (subject == string.Empty)        
            {
                subject = pGroup.Name;
            }
            else
            {
                if (subject.StartsWith("+") && subject.Length > 1)
                    subject = pGroup.Name + " " + subject.Substring(1);
            }

            // Filtering runs after the subject is settled, so subjects taken from the group name
            // are filtered too.
            if ((_filterStrs != null) && !MatchesFilter(subject))
            {
                LineFilteredOut = true;
                return null;
            }

            return new Entry(pGroup, startDT, endDT, subject != string.Empty ? subject : pGroup.Name, comment, reminder_days, (Consts.TM)txt_marker);
        }

        /// <summary>
        /// Reads a single key=value line: the "#*" tag is removed and the line must contain exactly
        /// one '='. The key matches when its trimmed text starts with the part of pPropName before
        /// '*', so "A*larm" accepts "A", "Alarm" or "Autor". Quotes are stripped from the value,
        /// and any mismatch returns empty, which callers treat as absent.
        /// </summary>
        private static string GetPropertyValueOneOnly(string pPropName, string pLine)
        {
            string val = string.Empty;
            var line = pLine.Replace(CtrlStrTag, "");
            var ctrlStrToks = line.Split(new[] { '=' });
            
            if (ctrlStrToks.Length != 2)
                return val;
            
            int idx = pPropName.IndexOf('*');
            string s = idx > 0 ? pPropName.Substring(0, idx) : pPropName;
            if (!ctrlStrToks[0].Trim().StartsWith(s))
                return val;
            
            val = ctrlStrToks[1].Replace("\"" , "").Trim();
            return val;
        }

        /// <summary>
        /// Scans key/value pairs at even positions and returns the first value whose key starts
        /// with the prefix before '*'. A missing key, or a trailing key without a value, yields
        /// empty. A key without a value shifts all later pairs by one, so in "TM A=2" the value
        /// read for TM is "A".
        /// </summary>
        private static string GetPropertyValue(string pPropName, string[] pCtrlToks)
        {
            string val = string.Empty;

            int idx = pPropName.IndexOf('*');
            string s = idx > 0 ? pPropName.Substring(0, idx) : pPropName;

            for (int i = 0; i < pCtrlToks.Length; i += 2)
            {
                if (i >= (pCtrlToks.Length - 1))
                    break;
                if (pCtrlToks[i].StartsWith(s))
                {
                    val = pCtrlToks[i + 1].Replace("\"" , "").Trim();
                    break;
                }
            }
            return val;
        }

        /// <summary>
        /// Detects these lines by shape alone: a digit first and a letter at index 4. A line
        /// starting with a full date has a digit or dot at that position.
        /// </summary>
        private static bool IsTTInfoLine(string pLine)
        {
            return ((pLine.Length > 4) && char.IsDigit(pLine[0]) && char.IsLetter(pLine[4]));
        }

        /// <summary>
        /// Expects at least eight space-separated tokens: tokens 2 and 3 are date and time, and
        /// tokens from index 5 on form the subject.
        /// </summary>
        private static Entry ParseTTInfoLine(string pLine, Group pGroup)
        {
            string[] tokens = pLine.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length < 8)
            {
                Error = "TT-Info-Zeile unvollständig";
                return null;
            }

            DateTime startDT = DateTime.MinValue;
            DateTime endDT = DateTime.MinValue;

            int tokIdx  = 2;
            // The time's '.' becomes ':' and ":01" seconds are appended, the same format
            // ModTimeStr produces.
            bool ok     = DateTime.TryParse(tokens[tokIdx] + " " + tokens[tokIdx+1].Replace(".", ":") + ":01", out startDT);
            if (!ok)
            {
                Error = "Fehler in Datum/Uhrzeit !";
                return null;
            }

            tokIdx += 3;
            StringBuilder sb = new StringBuilder();
            while (tokIdx < tokens.Length)
            {
                string t = tokens[tokIdx++];
                // Tokens containing ':' are left out of the subject.
                if (!t.Contains(":"))
                    sb.Append(" " + t);
            }

            // Replace distant team name by user shortcut if defined
            if (Global.TtTeamShortCuts == null)
                Global.LoadTtTeamShortCuts();
            // Shortcuts are loaded from Global only while still null. Each key then replaces every
            // occurrence in the subject, in the collection's order.
            if (Global.TtTeamShortCuts != null)
            {
                foreach (var sc_list in Global.TtTeamShortCuts)
                    sb.Replace(sc_list.Key, sc_list.Value);
            }

            // These entries are built without end time or comment.
            return new Entry(pGroup, startDT, endDT, sb.ToString().Trim(), string.Empty);
        }

        /// <summary>
        /// True only for digits with exactly two dots, such as "1.2.3"; an empty word has no dots
        /// and gives false.
        /// </summary>
        private static bool IsBirthDateWord(string word)
        {
            int ndotChked = 0;
            
            foreach (Char c in word)
            {
                if (c == '.')
                    ndotChked++;
                else if (!Char.IsDigit(c))
                    return false;
            }
            return (ndotChked == 2);
        }

        /// <summary>
        /// Returns the trimmed text after the first "#*", or empty when the tag is missing or
        /// nothing follows it. For "x #*A=1" the result is "A=1".
        /// </summary>
        private static string GetControlStr(string pLine)
        {
            int pos = pLine.IndexOf(CtrlStrTag);
            if ((pos < 0) || (pos > (pLine.Length - 3)))
                return string.Empty;
            return pLine.Substring(pos + 2).Trim();
        }

        /// <summary>
        /// Returns the trimmed text after the first "# ". Since the tag includes its space,
        /// something always follows it, and "x # note" gives "note".
        /// </summary>
        private static string GetComment(string pLine)
        {
            int pos = pLine.IndexOf(CommentTag);            
            if (pos < 0)
                return string.Empty;
            string comment = string.Empty;
            if (pos < pLine.Length - 1)
                comment = pLine.Substring(pos + 1).Trim();
            return comment.Trim();
        }

        /// <summary>
        /// Returns s unchanged when it splits at '.' into exactly three integers, else empty. Empty
        /// parts are dropped first, so "1..2.3" also passes this shape check and is left to
        /// DateTime.TryParse.
        /// </summary>
        private static string ModDateStr(string s)
        {
            string[] toks = s.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
            if (toks.Length == 3)
            {
                int n;
                for (int i = 0; i < toks.Length; i++)
                {
                    if (!(int.TryParse(toks[i], out n)))
                        return string.Empty;
                }
                return s;
            }
            return string.Empty;
        }

        // 11:30 -> 11:30:01 or 7.30 -> 7:30:01
        private static string ModTimeStr(string s)
        {
            // Accepts only digits with exactly one '.' or ':' that is neither first nor last, so
            // "7." and ".30" give empty. Comparing with s.Length works because Replace keeps the
            // length.
            int numseps = 0;
            foreach (var c in s)
            {
                if (c == '.' || c == ':')
                    numseps++;
                else if (!Char.IsDigit(c))
                    return string.Empty;
            }
            if (numseps != 1)
                return string.Empty;
            
            string s1 = s.Replace(".", ":");
            
            int sepindex = s1.IndexOf(':');
            if ((sepindex == 0) || (sepindex == s.Length - 1))
                return string.Empty;
            
            s1 = s1 + ":01";
            
            return s1;
        }

        /// <summary>
        /// Does a case-insensitive substring match. Any matching "!" part rejects at once.
        /// Otherwise the name passes if some positive part matches, or if there are no positive
        /// parts at all. With filters "cup, !junior", "Cup Final" passes while "Junior Cup" and
        /// "League" fail.
        /// </summary>
        private static bool MatchesFilter(string pName)
        {            
            bool foundPositive = false;
            bool foundNegative = true;
            string pname = pName.ToLower();
            bool onlyNeg = true;

            foreach (var str in _filterStrs) 
            {
                string fs = str.Trim().ToLower();
                if (!fs.StartsWith("!"))
                {
                    onlyNeg = false;
                    if (pname.Contains(fs))
                    {
                        foundPositive = true;
                        continue;
                    }
                }
                else
                {
                    if (pname.Contains(fs.Substring(1)))
                    { 
                        foundNegative = false;
                        break;
                    }
                }
            }
            if (onlyNeg && !foundPositive)
                foundPositive = true;
            return foundPositive && foundNegative;
        }


        #endregion
    }
}
