/*
 * Konstanten des Programms: Name, Adressen, Gruppenkennzeichen, Monats- und Tagesnamen, Mondphasen
 * und die Pinsel (Brushes) der Oberfläche. Unveränderliche Texte sind const, damit Code, der nur
 * sie liest, keine WPF-Pinsel lädt. Die Pinsel der Farbgestaltung baut Setup() aus
 * Global.ColorSetup neu auf; die Gruppenfarben gibt es von Anfang an.
 */
using System;
using System.Windows.Media;

using Kalender1.Data;

namespace Kalender1.Constants
{
    public static class Consts
    {
        /// <summary>
        /// Textmarker eines Eintrags oder einer Gruppe. Normal..Gray sind die Indizes in TextmarkerColors
        /// und die Werte "TM=n" der Eintragsdatei; NotSet/None (nicht gesetzt: Gruppe gilt) liegen
        /// darunter, Directly/ExplDeleted (ausdrücklich ohne Markierung) darüber.
        /// </summary>
        public enum TM
        {
            NotSet = -2,
            None = -1,
            /// <summary>
            /// Only Normal to Gray (0 to 5) are valid indices into TextmarkerColors, which has six
            /// brushes; the negative values and Directly/ExplDeleted would be out of range.
            /// </summary>
            Normal = 0,
            Yellow = 1,
            Green = 2,
            Orange = 3,
            Blue = 4,
            Gray = 5,
            Directly = 6,
            ExplDeleted = 7
        }

        // ---------------------------------------------------------- Programm
        public const string ApplName = "Kalender1";
        public const bool IsFreeware = false;

        public const string ApplUrl = "https://www.termine-app.example";
        /// <summary>
        /// The root ends in a slash, so the file names below are appended directly.
        /// </summary>
        public const string ApplTerminRootUrl = ApplUrl + "/Termine/";
        public const string ContentUrl = ApplTerminRootUrl + "Inhalt.txt";
        public const string VersionsUrl = ApplUrl + "/Versionen.html";
        public const string TT_TeamShortcutsUrl = ApplTerminRootUrl + "TT-Abkuerzungen.txt";

        // Kennzeichen vor dem Gruppennamen ("G: Familie")
        public const string BirthDayGroupSign = "G";
        public const string EventGroupSign = "T";

        // ---------------------------------------------------------- Namen (Tage ab Sonntag, Index = DayOfWeek)
        public static readonly string[] MonthNames = { "Januar", "Februar", "März", "April", "Mai", "Juni",
                                                       "Juli", "August", "September", "Oktober", "November", "Dezember" };
        /// <summary>
        /// The month arrays are zero-based: month number m is at index m - 1, e.g. October (10) is
        /// index 9, "Okt".
        /// </summary>
        public static readonly string[] MonthShortNames = { "Jan", "Feb", "Mär", "Apr", "Mai", "Jun",
                                                            "Jul", "Aug", "Sep", "Okt", "Nov", "Dez" };
        public static readonly string[] DayNames = { "Sonntag", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag" };
        public static readonly string[] DayShortNames = { "So", "Mo", "Di", "Mi", "Do", "Fr", "Sa" };
        /// <summary>
        /// Same Sunday-first order as DayShortNames, with a trailing period.
        /// </summary>
        public static readonly string[] DayNamesShortDlg = { "So.", "Mo.", "Di.", "Mi.", "Do.", "Fr.", "Sa." };

        // ---------------------------------------------------------- Mond
        public static readonly DateTime FirstFullMoonDT = new DateTime(2000, 1, 21, 5, 40, 0);      // Vollmond (MEZ)
        /// <summary>
        /// Length of one synodic month. Adding whole multiples of it to FirstFullMoonDT steps from
        /// full moon to full moon.
        /// </summary>
        public static readonly TimeSpan SynodischerMonatTS = TimeSpan.FromDays(29.530588853);
        /// <summary>
        /// Half a synodic month, the step from a full moon to the following new moon.
        /// </summary>
        public static readonly TimeSpan SynodischerHalfMonatTS = TimeSpan.FromDays(29.530588853 / 2);

        // ---------------------------------------------------------- Gruppenfarben (fest)
        public static BrushList GroupFgColors { get; } = new BrushList(CreateScbs(
            Colors.Black, Colors.DarkBlue, Colors.DarkGreen, Colors.DarkRed, Colors.Purple, Colors.Blue,
            Colors.Green, Colors.Red, Colors.SaddleBrown, Colors.DarkOrange, Colors.Teal, Colors.DeepPink));

        /// <summary>
        /// GroupBgScbs and GroupBgOverlapScbs share these eight base colors, so index i gives the
        /// same hue in both lists. The overlap version scales each channel by 0.85 and truncates,
        /// e.g. (220, 230, 242) becomes (187, 195, 205). There are only eight background colors
        /// against twelve foreground colors.
        /// </summary>
        private static readonly Color[] _groupBgColors = {
            Color.FromRgb(220, 230, 242), Colors.LightYellow, Color.FromRgb(214, 240, 214), Color.FromRgb(255, 228, 196),
            Colors.LightCyan, Color.FromRgb(236, 220, 245), Colors.MistyRose, Color.FromRgb(225, 225, 225) };

        public static BrushList GroupBgScbs { get; } = new BrushList(CreateScbs(_groupBgColors));
        /// <summary>
        /// Returns the same BrushList instance as GroupBgScbs, not a copy.
        /// </summary>
        public static BrushList GroupBgColors { get { return GroupBgScbs; } }

        // überlappende Zeiträume: kräftiger
        public static readonly Brush[] GroupBgOverlapScbs = Array.ConvertAll(_groupBgColors,
            c => (Brush)new SolidColorBrush(Color.FromRgb((byte)(c.R * 0.85), (byte)(c.G * 0.85), (byte)(c.B * 0.85))));

        // Index = (int)TM, 0 = Normal (keine Markierung)
        public static BrushList TextmarkerColors { get; } = new BrushList(CreateScbs(
            Colors.Transparent, Colors.Yellow, Colors.LightGreen, Colors.Orange, Colors.LightSkyBlue, Colors.LightGray));

        // Pinsel mit Length und Index wie ein Array; wer nur Length liest (Parser, Start), braucht kein WPF
        public class BrushList
        {
            /// <summary>
            /// The array stays private: the indexer lets callers read brushes but not replace them,
            /// and Length is fixed in the constructor.
            /// </summary>
            private readonly SolidColorBrush[] _scbs;
            public BrushList(SolidColorBrush[] pScbs) { _scbs = pScbs; Length = pScbs.Length; }
            public int Length { get; }
            /// <summary>
            /// An index outside 0..Length-1 throws the array's IndexOutOfRangeException.
            /// </summary>
            public SolidColorBrush this[int pIdx] { get { return _scbs[pIdx]; } }
        }

        // ---------------------------------------------------------- Feste Pinsel
        public static readonly SolidColorBrush NormalForegroundColor = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// These brushes are created once and the same instances are shared by every user.
        /// </summary>
        public static readonly Brush CollisionScb = new SolidColorBrush(Colors.LightCoral);
        public static readonly Brush EvenYearDayBgScb = new SolidColorBrush(Colors.White);
        public static readonly Brush NotImportantScb = new SolidColorBrush(Colors.Gray);
        public static readonly Brush IsPossibleDropAimColor = new SolidColorBrush(Colors.LightGreen);
        public static readonly Brush IsSelectedColorLbiBackground = new SolidColorBrush(Colors.LightSteelBlue);
        /// <summary>
        /// The three year colors tell the current year apart from past and future years.
        /// </summary>
        public static readonly Brush CurrentYearColor = new SolidColorBrush(Colors.DarkGreen);
        public static readonly Brush PastYearColor = new SolidColorBrush(Colors.Gray);
        public static readonly Brush FutureYearColor = new SolidColorBrush(Colors.DarkBlue);

        // ---------------------------------------------------------- Pinsel der Farbgestaltung (Setup)
        public static bool MarkSaturdays;
        /// <summary>
        /// These fields stay null until Setup() has run, so anything drawn before that call finds
        /// null brushes.
        /// </summary>
        public static SolidColorBrush SundayFgColor;
        public static SolidColorBrush HeaderFgColor;
        public static SolidColorBrush CurYearAndMonthHeaderFgColor;
        public static LinearGradientBrush CurYearAndMonthHeaderBgLgb;
        public static LinearGradientBrush CurYearHeaderBgLgb;
        public static LinearGradientBrush NotCurYearHeaderBgLgb;
        public static Brush TodayLgb;
        public static Brush HolidayLgb;
        public static Brush SundayScb;
        public static Brush SaturdayScb;

        /// <summary>
        /// Baut die Pinsel der Farbgestaltung aus Global.ColorSetup (neu) auf
        /// </summary>
        public static void Setup()
        {
            // Without a global color setup, the defaults of a new ColorSetup are used.
            ColorSetup cs = Global.ColorSetup ?? new ColorSetup();

            MarkSaturdays = cs.MarkSaturdays;
            SundayFgColor = new SolidColorBrush(cs.SundayFgColor);
            // The Sunday and Saturday background brushes are used as the setup supplies them,
            // while the colors above are wrapped in new brushes.
            SundayScb = cs.SundayScb;
            SaturdayScb = cs.SaturdayScb;
            // Holidays use the Sunday color, so they look like Sundays.
            HolidayLgb = CreateLgb(cs.SundayColor, cs.MonthHeader3D);
            TodayLgb = CreateLgb(cs.TodayColor, cs.MonthHeader3D);

            HeaderFgColor = new SolidColorBrush(cs.MonthHeaderFgColor);
            // Text in the current year-and-month header is always black, whatever the setup says.
            CurYearAndMonthHeaderFgColor = new SolidColorBrush(Colors.Black);
            // Uses the same color as TodayLgb, so the current month's header matches the today
            // marker.
            CurYearAndMonthHeaderBgLgb = CreateLgb(cs.TodayColor, cs.MonthHeader3D);
            CurYearHeaderBgLgb = CreateLgb(cs.MonthHeaderColor, cs.MonthHeader3D);
            NotCurYearHeaderBgLgb = CreateLgb(cs.MonthHeadNCYColor, cs.MonthHeader3D);
        }

        private static SolidColorBrush[] CreateScbs(params Color[] pColors)
        {
            // Creates one new brush per color, in the given order, so indices match the argument
            // order.
            return Array.ConvertAll(pColors, c => new SolidColorBrush(c));
        }

        // 3D: von hell nach der Farbe, sonst einfarbig
        private static LinearGradientBrush CreateLgb(Color pColor, bool p3D)
        {
            // In 3D each channel moves halfway toward 255 with integer division, e.g. R = 100
            // gives (100 + 255) / 2 = 177; alpha is kept. Without 3D both gradient stops are the
            // same color, which gives a flat fill.
            Color top = p3D ? Color.FromArgb(pColor.A, (byte)((pColor.R + 255) / 2), (byte)((pColor.G + 255) / 2), (byte)((pColor.B + 255) / 2))
                            : pColor;
            // At 90 degrees the gradient runs from top to bottom, so the lighter color is on top.
            return new LinearGradientBrush(top, pColor, 90.0);
        }
    }
}
