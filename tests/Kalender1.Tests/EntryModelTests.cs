/*
 * Tests the entry model on German-formatted text: a read, write and read-back round trip of an
 * entry file, edge cases of the single-line parser, the searcher, the clipboard, and pasting or
 * moving entries through CalEntryData. The constructor sets de-DE because the lines and the
 * expected strings use d.M.yyyy dates. Several tests first set static program state, such as
 * Global.BasicSetup, the line parser or the clipboard. LoadData and Reload write lines to a temp
 * file and parse it into a CalEntryData with fresh Group objects, as a reload does.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Handler;
using Xunit;

namespace Kalender1.Tests
{
    public class EntryModelTests
    {
        public EntryModelTests()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        }

        // An appointment with a time and a comment, a period, a birthday group with an age:
        // read by EntryFile, written by EntryFile, read back to the same entries.
        [Fact]
        public void EntryFile_WriteAndReadBack_GivesSameEntries()
        {
            // GetUninitializedObject gives a BasicSetup whose fields all hold their default values
            // and whose constructor never ran.
            Global.BasicSetup = (BasicSetup)RuntimeHelpers.GetUninitializedObject(typeof(BasicSetup)); // its ctor calls TG.get (WPF)
            string src = Path.GetTempFileName(), dst = Path.GetTempFileName();
            // The period line becomes two entries, so the Zahnarzt line is Entries[3], and the
            // Familie header starts a second group, of kind Birthday.
            File.WriteAllLines(src, new[] {
                "--------- Privat ---------",
                "  1.5.2026 17:00  Auto zum TÜV  # Bremsen checken #|Reifen",
                "  14.5.2026 - 16.5.2026 9:30 Dienstreise Hamburg",
                "  3.6.2026  Zahnarzt  #* A=3",
                "---- G: Familie ----",
                "  Tom 5.3.2020 4",
                "  Tante Erna  7.12.1950  # Blumen" }, Encoding.Unicode);

            var srcFile = new EntryFile(src, false);
            List<Group> read = srcFile.Parse(null);
            Assert.False(srcFile.HasParseErrors);

            Entry termin = read[0].Entries[0];
            Assert.Equal(new DateTime(2026, 5, 1, 17, 0, 1), termin.Date);      // time marked by second 1
            Assert.True(termin.HasTime);
            // Everything after the separating hash is comment, including the later "#|".
            Assert.Equal("Bremsen checken #|Reifen", termin.Comment);
            Entry from = read[0].Entries[1], to = read[0].Entries[2];           // the period split by Group.AddEntry
            Assert.True(from.IsBeginOfPeriod && to.IsEndOfPeriod);
            Assert.Same(to, from.PartnerEntry);
            // The time written after the end date belongs to the end entry: 16.5.2026 9:30, again
            // with second 1.
            Assert.Equal(new DateTime(2026, 5, 16, 9, 30, 1), to.Date);
            Assert.Equal(3, read[0].Entries[3].AlarmLevel);
            Assert.Equal(Group.Kinds.Birthday, read[1].Kind);
            // Worked: 2020 minus age 4 gives birth year 2016, so the stored date is 5.3.2016.
            Assert.Equal(new DateTime(2016, 3, 5), read[1].Entries[0].Date);    // "5.3.2020 4": turns 4 in 2020

            Assert.True(new EntryFile(dst, false).WritePrivateGroups(read));
            Assert.Contains("14.5.2026 - 16.5.2026 9:30", File.ReadAllText(dst)); // period joined back (CloneForWrite)

            var dstFile = new EntryFile(dst, false);
            List<Group> back = dstFile.Parse(null);
            Assert.False(dstFile.HasParseErrors);
            Assert.Equal(read.Select(g => g.NameWithPrefix), back.Select(g => g.NameWithPrefix));
            for (int g = 0; g < read.Count; g++)
                Assert.Equal(read[g].Entries.Select(Key), back[g].Entries.Select(Key));
        }

        /// <summary>
        /// Dates use the round-trip "o" format, so the time and the second-1 marker are compared
        /// and not just the day; the two period flags show whether the period was split again on
        /// reading.
        /// </summary>
        private static string Key(Entry e)
        {
            return string.Join("|", e.Date.ToString("o"), e.ToDate.ToString("o"), e.Name, e.Comment, e.AlarmLevel,
                               e.TextmarkerValue, e.IsBeginOfPeriod, e.IsEndOfPeriod);
        }

        [Fact]
        public void Parser_RejectsPeriodEndingBeforeItsStart()
        {
            EntryFileLineParser.Init(null);
            var group = new Group("Privat", Group.Kinds.Termin);

            // A rejected line gives null instead of throwing; the reason stays in the static
            // Error, here about the end time lying before the start.
            Assert.Null(EntryFileLineParser.ParseEntryLine("16.5.2026 - 14.5.2026 Urlaub", group));
            Assert.Contains("Endezeit", EntryFileLineParser.Error);
        }

        [Fact]
        public void Parser_KeepsHashInWordAndRepeatedDateInSubject()
        {
            EntryFileLineParser.Init(null);
            var group = new Group("Privat", Group.Kinds.Termin);

            // The hash inside "C#-Kurs" stays in the name; only the later, free-standing hash
            // starts the comment.
            Entry kurs = EntryFileLineParser.ParseEntryLine("3.5.2026 C#-Kurs  # Raum 4", group);
            Assert.Equal("C#-Kurs", kurs.Name);
            Assert.Equal("Raum 4", kurs.Comment);
            // A date later in the subject is kept as text and not read as a second date.
            Assert.Equal("Fahrt bis 3.5.2026 zurück", EntryFileLineParser.ParseEntryLine("2.5.2026 Fahrt bis 3.5.2026 zurück", group).Name);
        }

        [Fact]
        public void Parser_BirthdayOn29FebWithAgeOfNonLeapYear()
        {
            EntryFileLineParser.Init(null);
            var group = new Group("G: Familie", Group.Kinds.Termin);

            // Worked: 2024 minus age 1 is 2023, which has no 29 February, so the date falls back
            // to 28.2.2023.
            Assert.Equal(new DateTime(2023, 2, 28), EntryFileLineParser.ParseEntryLine("Lena 29.2.2024 1", group).Date);
        }

        [Fact]
        public void Searcher_FindsTextInComment_OnlyWhenCommentsAreSearched()
        {
            var group = new Group("Privat", Group.Kinds.Termin);
            var zahnarzt = new Entry(group, new DateTime(2026, 5, 1), DateTime.MinValue, "Zahnarzt", "Kontrolle");
            var auto = new Entry(group, new DateTime(2026, 5, 2), DateTime.MinValue, "Auto zum TÜV", "Reifen wechseln");
            var list = new List<Entry> { zahnarzt, auto };

            // Only the auto entry's comment "Reifen wechseln" holds the text: it is found with
            // comment search on, not with it off, and not when matching case-sensitively, since it
            // starts with a capital R.
            Assert.Equal(new[] { auto }, new Searcher("reifen", false, true, list).Search());
            Assert.Empty(new Searcher("reifen", false, false, list).Search());
            Assert.Empty(new Searcher("reifen", true, true, list).Search());     // case-sensitive
        }

        [Fact]
        public void ClipBoard_Copy_HoldsClonesAndReplacesEarlierContents()
        {
            var group = new Group("Privat", Group.Kinds.Termin);
            var a = new Entry(group, new DateTime(2026, 5, 1), DateTime.MinValue, "A", "");
            var b = new Entry(group, new DateTime(2026, 5, 2), DateTime.MinValue, "B", "");

            // The second Copy replaces the buffer rather than adding to it, and the source start
            // date comes from that call.
            K1ClipBoard.Copy(new List<Entry> { a, b }, new DateTime(2026, 5, 1));
            K1ClipBoard.Copy(new List<Entry> { b }, new DateTime(2026, 5, 2));

            Assert.Single(K1ClipBoard.EntryBuffer);
            Assert.NotSame(b, K1ClipBoard.EntryBuffer[0]);
            Assert.Equal("B", K1ClipBoard.EntryBuffer[0].Name);
            Assert.Equal(new DateTime(2026, 5, 2), K1ClipBoard.SourceAreaStartDate);
        }

        // Die Gruppen der Eintragsdatei als neue Objekte einlesen, wie LoadEntries (das über MsgBoxes WPF lädt)
        private static void Reload(CalEntryData pData)
        {
            // Clearing and refilling the list gives new Group objects, so entries taken earlier
            // still belong to the groups that were dropped.
            Global.BasicSetup = (BasicSetup)RuntimeHelpers.GetUninitializedObject(typeof(BasicSetup));
            pData.Groups.Clear();
            pData.Groups.AddRange(new EntryFile(pData.EntryFilePath, false).Parse(null));
        }

        private static CalEntryData LoadData(string pPath, params string[] pLines)
        {
            File.WriteAllLines(pPath, pLines, Encoding.Unicode);
            var data = new CalEntryData();
            Assert.True(data.GetPrivateEntryFile(pPath));
            Reload(data);
            return data;
        }

        // Kopieren, F5 (neue Gruppen-Objekte), Einfügen eine Woche später: in der aktuellen Gruppe und in der Datei
        [Fact]
        public void Paste_AfterReload_AddsToCurrentGroupAndIsWritten()
        {
            string path = Path.GetTempFileName();
            CalEntryData data = LoadData(path, "--------- Privat ---------", "  1.5.2026  Zahnarzt");
            K1ClipBoard.Copy(data.Groups[0].Entries.ToList(), new DateTime(2026, 5, 1));
            // The copy is taken before this Reload, so the buffer was filled from the groups that
            // Reload then replaces.
            Reload(data);

            // Shifted by 7 days, 1.5.2026 becomes 8.5.2026, and it must land in the current first
            // group next to the original.
            data.AddShiftedEntries(K1ClipBoard.EntryBuffer, TimeSpan.FromDays(7));

            Assert.Equal(new[] { "1.5.2026", "8.5.2026" }, data.Groups[0].Entries.Select(e => e.Date.ToString("d.M.yyyy")));
            Assert.True(data.WriteToEntryFile());
            Assert.Contains("8.5.2026  Zahnarzt", File.ReadAllText(path));
        }

        // Den Tag mit dem Ende eines Zeitraums ziehen (MonthCalRowDropped): der ganze Zeitraum wandert
        [Fact]
        public void MoveOfPeriodEndOnly_MovesWholePeriod()
        {
            // An ApplDir already set by an earlier test is kept; otherwise the temp folder is
            // used.
            Global.ApplDir = Global.ApplDir ?? Path.GetTempPath();
            Global.AlarmJobs = new AlarmJobs();
            CalEntryData data = LoadData(Path.GetTempFileName(), "--------- Privat ---------", "  14.5.2026 - 16.5.2026  Urlaub");
            // Entries[1] is the end entry of the 14.5.–16.5. period, the day that was dragged.
            Entry end = data.Groups[0].Entries[1];

            // Only the end is shifted and removed, yet both halves must move: 14.5. + 7 days =
            // 21.5. and 16.5. + 7 days = 23.5., still paired with each other.
            data.AddShiftedEntries(new List<Entry> { end }, TimeSpan.FromDays(7));
            data.RemoveEntry(end);

            Entry[] period = data.Groups[0].Entries;
            Assert.Equal(new[] { new DateTime(2026, 5, 21), new DateTime(2026, 5, 23) }, period.Select(e => e.Date));
            Assert.True(period[0].IsBeginOfPeriod && period[1].IsEndOfPeriod && period[0].PartnerEntry == period[1]);
        }
    }
}
