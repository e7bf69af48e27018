using System;
using System.Windows;
using Kalender1.Utilities;
using PrivoVan;

namespace Kalender1.Data
{
    public class CalUserSetup
    {
        #region -------------- constants ------------------------
        private const bool OK = true;
        private const bool ERROR = false;

        public const int MIN_CNT_MONTH = 3;
        public const int MAX_CNT_MONTH = 12;

        #endregion
        #region --------------- private member -------------------------
        private static string _userSetupFilePath;
        #endregion

        #region --------------- public properties -------------------
        public int StartYear { get; set; }            // Startyear during loading
        public int StartMonth { get; set; }           // Startmonth during loading       
        public int CntMonths { get; set; }            //  Number of months to be shown.
        public int CntMonthsInPast { get; set; }      // In infinity mode Stepwith to display months in the past 
        
        // Filter on Group level
        public string[] SelGroupNames { get; set; }    // Slelected Group names
        public string[] AllGroupNames { get; set; }    // All available group names

        public int[] FgColorIdxs { get; set; }               // Color of group in day    
        public int[] BgColorIdxs { get; set; }               // Period color of max 3 entries
        public int[] TextmarkerColorIdxs { get; set; }       // Color of diagonal left to earn attention for a task
        public bool[] IsBold { get; set; }                   // Bold code for group in day (needed for work time containing work and overtime e.g.)
        public bool[] ShowCollision { get; set; }            // Show group in collision mode        


        public double[] ColumnWidths { get; set; }     // Rescaling of  column headers

        #region Window and menu options: WindowTop .. HorScrollOffset

        // Window dimensions
        public double WindowTop { get; set;  }
        public double WindowLeft { get; set; }
        public double WindowWidth  { get; set; }
        public double WindowHeight { get; set; }

        //  Screen position for menu
        public double HorScrollOffset { get; set; }
        public double VertScrollOffset { get; set; }

        // and stated of window..
        public WindowState WindowState { get; set; }

        public string ErrorText { get; set; }

        #endregion
        #endregion

        #region --------------------------------       Contructors                     --------------------------------
        public CalUserSetup(int pStartYear, int pStartMonth, int pCntMonths, int pCntMonthsInPast, string[] pSelGroupNames, string[] pAllGroupNames,
                            int[] pColorIdx, int[] pPeriodColorIdx, int[] pTextmarkerColorIdx, bool[] pIsBold, bool[] pShowCollision,
                             double[] pColumnWidths, 
                             double pWindowTop, double pWindowLeft, double pWindowWidth, double pWindowHeight, WindowState pWindowState) {
            StartYear = pStartYear;
            StartMonth = pStartMonth;
            CntMonths = pCntMonths;
            CntMonthsInPast = pCntMonthsInPast;
            SelGroupNames = pSelGroupNames;
            AllGroupNames = pAllGroupNames;
            FgColorIdxs = pColorIdx;
            BgColorIdxs = pPeriodColorIdx;
            TextmarkerColorIdxs = pTextmarkerColorIdx;
            IsBold = pIsBold;
            ShowCollision = pShowCollision;
            ColumnWidths = pColumnWidths;
            WindowTop = pWindowTop;
            WindowLeft = pWindowLeft;
            WindowWidth = pWindowWidth;
            WindowHeight = pWindowHeight;
            WindowState = pWindowState;
            ErrorText = string.Empty;

            _userSetupFilePath = null;
        }
        // only some parameters given. no window size and state
        public CalUserSetup(int pStartYear, int pStartMonth, int pCntMonths, int pCntMonthsInPast, string[] pSelGroupNames, string[] pAllGroupNames,
                     int[] pColorIdx, int[] pPeriodColorIdx, int[] pTextmarkerColorIdx, bool[] pIsBold, bool[] pShowCollision, double[] pColumnWidths)
                     : this(pStartYear, pStartMonth, pCntMonths, pCntMonthsInPast, pSelGroupNames, pAllGroupNames,
                             pColorIdx, pPeriodColorIdx, pTextmarkerColorIdx, pIsBold, pShowCollision,
                             pColumnWidths,
                             -1, -1, -1, -1, WindowState.Normal) {
        }

        public CalUserSetup() {
            DateTime dt = DateTime.Now;

            dt = dt.Date;
            DateTime preMonth = dt.AddMonths(-1);

            StartYear = preMonth.Year;
            StartMonth = preMonth.Month;
            CntMonths = 5;
            CntMonthsInPast = 1;

            WindowHeight = WindowWidth = WindowLeft = WindowTop = -1;
            WindowState = WindowState.Normal;
            VertScrollOffset = HorScrollOffset = 0;
        }

        #endregion

        #region Serialization into and from XML file

        public static CalUserSetup LoadFromXML() {
            CalUserSetup setup = Util.ReadFromXML<CalUserSetup>(Global.UserSetupFilePath);
            if (setup == null) return null;                 // fehlt oder fehlerhaft: CheckUserSetup nimmt die Vorgabe

            if (setup.ColumnWidths.Length < MAX_CNT_MONTH) {
                setup.ColumnWidths = new double[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 };
            }

            if (setup.TextmarkerColorIdxs == null) {        // Initialize with default color
                setup.TextmarkerColorIdxs = new int[setup.AllGroupNames.Length];
                for (int i = 0; i < setup.TextmarkerColorIdxs.Length; i++) {
                    setup.TextmarkerColorIdxs[i] = 5;
                }
            }

            return setup;
        }

        public bool SaveToXML() {

            bool ok = Util.WriteToXML<CalUserSetup>(this, Global.UserSetupFilePath);
            if (ok) {
                ErrorText = string.Empty;
            }
            else {
                ErrorText = "Fehler beim Schreiben auf <" + Global.UserSetupFilePath + ">\n--------------------\n" + Util.ErrorText;

            }
            return ok;

        }

        #endregion

        #region --------------------------------   Calendar time params --------------------------------
        
        public CalendarTimeParams CreateCalTimeParams() {

            // Calculate only relevant for semi fix. In both other cases internal values are used.
            // In semi fix Start and end of displayed calendar range is independet of sart time of programm.

            // In original user setup start year and month are independent of options and assumed unchanged. Important for calue of CntMonthsInPast.
            // But in order to make user personalisation more stable correct timeparameter found here will be stored as well.

            DateTime dStart;

            if (Global.CalendarOptions.TimeRange_SemiFix || Global.CalendarOptions.TimeRange_Fix) {
                dStart = new DateTime(StartYear, StartMonth, 1).Date;
                if (Global.CalendarOptions.TimeRange_SemiFix) {
                    DateTime dEnd = dStart.AddMonths(CntMonths);
                    if (dEnd <= Global.Today) {
                        while (dEnd <= Global.Today) {
                            dEnd = dEnd.AddMonths(CntMonths);    // shift furter one period
                        }

                        dStart = dEnd.AddMonths(CntMonths * -1);  // one set back to contain today
                    }
                    else if (dStart > Global.Today) {   // its possible that user navigates far away into the past. Display  would start after todays date.
                        while (dStart > Global.Today) {
                            dStart = dStart.AddMonths(CntMonths * -1);
                        }
                    }
                }
                // Do nothing For fix mode. No shift alow. so even today shall not be visible.
            }
            else { // Infinity mode
                dStart = new DateTime(Global.Today.Year, Global.Today.Month, 1).AddMonths(CntMonthsInPast * -1);
            }

            StartYear = dStart.Year;
            StartMonth = dStart.Month;
           
            return new CalendarTimeParams(StartYear, StartMonth, CntMonths);
        }

        #endregion

        #region --------------------------------       Getting initialized UserSetup                               --------------------------------

        // Get actual setup with the start month being the first of a quarter of year
        public static CalUserSetup GetInitialized() {
            
            DateTime preMonth = DateTime.Now.Date;
            do {
                preMonth = preMonth.AddMonths(-1);       // go back unitl the month is the start of a quarter of the year.
            } while ((preMonth.Month - 1) % 3 != 0);         // hold start of a quarter of year.

            int numMonths = MAX_CNT_MONTH / 2;      // diaplay only half of the year

            return new CalUserSetup(preMonth.Year, preMonth.Month, numMonths, 1, new string[0], new string[0],
                                        new int[] { }, new int[] { }, new int[] { }, new bool[] { }, new bool[] { },
                                        new double[] { -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1, -1 }, // columnsqidth
                                        -1, -1, -1, -1, WindowState.Normal )
                                        { HorScrollOffset = 0, VertScrollOffset = 0 };
        }

        #endregion
        #region -------------------------------  Window position and size -------------------------------------
        public void StoreWindowPosAndSize(Window pWindow) {

            WindowTop = pWindow.Top;
            WindowLeft = pWindow.Left;
            WindowWidth = pWindow.ActualWidth;
            WindowHeight = pWindow.ActualHeight;
        }
        public void ApplyWindowPosAndSize(Window pWindow) {
            pWindow.Top = WindowTop;
            pWindow.Left = WindowLeft;
            pWindow.Width = WindowWidth;
            pWindow.Height = WindowHeight;
            pWindow.WindowState = WindowState;
        }

        // set to -1, e.g. setup data were loaded with diffrent amount of month.. could happend when available column widths are removed and default setup witht new values is used
        public void ResetColumnWidths() {
            for (int i = 0; i < ColumnWidths.Length; i++ ) ColumnWidths[i] = -1;
        }

        //Expand width of columns by factor
        public void ExpandColWidths(double pNewWindowWidth, double pStandardWidth) {

            double candWidth = WindowWidth > pStandardWidth  ? WindowWidth : pStandardWidth;  // candiate for source

            double factor = (pNewWindowWidth-20) / (candWidth-16);

            for (int i = 0; i < ColumnWidths.Length; i++) {
                ColumnWidths[i] *= factor;
            }

        }
        #endregion

        public void SetCntMonthsInPast(CalendarTimeParams pCurTimeParams) {
            int cntMonths = (Global.Today.Year -1) * MAX_CNT_MONTH + Global.Today.Month - ((pCurTimeParams.StartYear -1) * MAX_CNT_MONTH + pCurTimeParams.StartMonth);
            CntMonthsInPast = cntMonths;
        }

        public static CalUserSetup CreateExampleSetup() {

            DateTime dt = Global.Today.AddMonths(-1);

            int cntMonths = 5;

            string[] selGroupNames = new string[] { "Privat", "Firma", "Familie", "Arbeitskollegen", "Urlaub" };
            string[] allGroupNames = new string[] { "Privat", "Firma", "Familie", "Arbeitskollegen", "Urlaub" };
            int[] clrIdxs = new int[] { 5, 2, 7, 11, 0 };
            int[] bgClrIdxs = new int[] { 1, 4, 0, 0, 2 };
            int[] tmClrIdxs = new int[] { 5, 5, 5, 5, 5 };
            bool[] isBolds = new bool[] { true, false, true, false, false };
            bool[] showCollisions = new bool[] { false, false, false, false, false };

            double[] colWidths = new double[] { -1, -1, -1, -1, -1 };


            return new CalUserSetup(dt.Year, dt.Month, cntMonths, 1,
                                    selGroupNames,
                                    allGroupNames,
                                    clrIdxs,
                                    bgClrIdxs,
                                    tmClrIdxs,
                                    isBolds,
                                    showCollisions,
                                    colWidths 
                                    );
        }
    }

    #region ----------------------------    Support types       -------------------------------
    public struct CalendarTimeParams
    {
        public int StartYear;
        public int StartMonth;
        public int CntMonth;

        public CalendarTimeParams(int pStartYear, int pStartMonth, int pCntMonth) {
            StartYear = pStartYear;
            StartMonth = pStartMonth;
            CntMonth = pCntMonth;
        }

        /// <summary>
        /// Increment calendar by given cnt of month forward in contious time line
        /// </summary>
        /// <param name="pCntMonth">The count of months.</param>
        public void IncrCal(int pCntMonth) {
            StartMonth += pCntMonth;
            if (StartMonth > 12) {
                StartMonth -= 12;
                ++StartYear;
            }
        }
        /// <summary>
        /// Decrement calendar by givencnt of month bacward.
        /// </summary>
        public void DecrCal(int pCntMonth) {
            StartMonth -= pCntMonth;
            if (StartMonth < 1) {
                StartMonth += 12;
                --StartYear;
            }
        }

        public override string ToString() {
            return "CalTimeParams: " + StartYear + " / " + StartMonth + " /  Anz Mon.: " + CntMonth;
        }
    }

    #endregion
}
