/*
 * Prepares the application's startup. It builds every data file path under the local application
 * data folder. On the very first run it creates that folder, copying files from a sibling "-Free"
 * folder when one exists. It then loads the basic setup, entry file, country file, holiday
 * descriptions and the remaining XML setups into Data.Global. GetSetupAndEntryData must run first
 * and return Ok before CreateCalendarWdw is called, because the window is built from the entry
 * data and user setup kept in static fields.
 */
using System;
using System.IO;
using System.Windows;
using PrivoVan;

using Kalender1.Constants;
using Kalender1.Data;
using Kalender1.Utilities;
using Kalender1.Handler;
using Kalender1.Windows;

namespace Kalender1 { 
    public class CalendarStarter {

        public enum Result { Ok, Warning, Error, Expired, Undef };
        /// <summary>
        /// Name of the text file inside ApplDir that records the date of the last start; it is used
        /// to detect the first start of each day.
        /// </summary>
        const string LastK1StartDateFn = "K1_LastRunDate.txt";
        static CalendarWdw _calendarWdw = null;
        public static CalendarWdw CalendarWdw { get { return _calendarWdw; } }

        static CalEntryData _calEntryData = null;
        public static CalEntryData CalEntryData { get { return _calEntryData; } }

        string _errorText;
        public string ErrorText { get { return _errorText; } private set { _errorText = value; } }

        static bool _isFirstK1StartEver;
        public static bool IsFirstK1StartEver { get { return _isFirstK1StartEver; } private set { _isFirstK1StartEver = value; } }

        static bool _isFirstK1StartOfDay;
        public static bool IsFirstK1StartOfDay { get { return _isFirstK1StartOfDay; } private set { _isFirstK1StartOfDay = value; } }



        public Result GetSetupAndEntryData() {

            bool copiedFromFree = false;
            string appData= Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            Data.Global.ApplDir = Path.Combine(appData, Consts.ApplName);
            Data.Global.EntryFilePath = Path.Combine(Data.Global.ApplDir, "K1_Eintraege.txt");
            Data.Global.UserSetupFilePath = Path.Combine(Data.Global.ApplDir, "K1_Starteinstellung.xml");
            Data.Global.BasicSetupFilePath = Path.Combine(Data.Global.ApplDir, "K1_Grundeinstellungen.xml");
            Data.Global.CalendarOptionsFilePath = Path.Combine(Data.Global.ApplDir, "K1_Optionen.xml");
            Data.Global.ColorSetupFilePath= Path.Combine(Data.Global.ApplDir, "K1_Farbeinstellungen.xml");
            Data.Global.PublicGroupFileInfosFilePath = Path.Combine(Data.Global.ApplDir, "K1_OeffentlicheGruppen.xml");


            // The expiry check runs before any folder is created or file is read, so an expired
            // copy touches nothing on disk.
            if (ExpirationChecker.IsExpired()) { return Result.Expired; }

            // A missing application folder is taken to mean the program has never run on this
            // account.
            IsFirstK1StartEver = !Directory.Exists(Data.Global.ApplDir);

            if (IsFirstK1StartEver) {
                bool ok= CreateDir(Data.Global.ApplDir);
                // CreateDir has already put the exception message into ErrorText for the caller.
                if (!ok) return Result.Error;

                string kalender1FreeDir = Data.Global.ApplDir + "-Free";
                if (Directory.Exists(kalender1FreeDir)) { 
                    // This copy runs before any setup is loaded, so the loaders below read the
                    // copied files. The targets cannot exist yet because the folder was just
                    // created.
                    copiedFromFree = Copy_K1Free_SetupAndData(kalender1FreeDir);
                }
            }

            //read or set global objects for setup

            // Basic-Setup
            Data.Global.BasicSetup = BasicSetup.LoadFromXML();

            // Calendar entry list
            _calEntryData = new CalEntryData();
            bool readOk = _calEntryData.GetPrivateEntryFile(Data.Global.EntryFilePath);
            if (!readOk) {
                ErrorText = _calEntryData.ErrorText;
                return Result.Error;
            }

            // read country file if exist
            CountryFileData.ReadInCountryTextFile(Data.Global.BasicSetup.CountryShortcut);
            // On any country file problem the shortcut falls back to the first entry of
            // COUNTRY_SHORTNAMES. That choice is saved so the next start uses it, and the file is
            // read again; the second read is not checked.
            if (CountryFileData.HasError || !CountryFileData.OK) {
                MsgBoxes.Warning(CountryFileData.ErrorText);
                Data.Global.BasicSetup.CountryShortcut = Data.Global.COUNTRY_SHORTNAMES[0];

                Data.Global.BasicSetup.SaveToXML();

                CountryFileData.ReadInCountryTextFile(Data.Global.BasicSetup.CountryShortcut);
            }



            //Set Holidaydescriptions => Hds-Arrays       ***************************************
            bool setHdsOK = false;
            // A negative StateIndex leaves setHdsOK false, so an error box is shown and startup
            // stops with Error.
            if (Data.Global.BasicSetup.StateIndex >= 0) {
                setHdsOK = HdsOfYears.SetHolidayDescriptions(Data.Global.BasicSetup.StateIndex,
                                                             Data.Global.BasicSetup.DetailLevel);
                if (!string.IsNullOrEmpty(HdsOfYears.ErrorText)) {
                    MsgBoxes.Warning(
                        TG.get("Prob_In_CountryFile", Data.Global.BasicSetup.CountryShortcut, HdsOfYears.ErrorText));
                }

            }
            else  //  (Data.Global.BasicSetup.StateIndex < 0)
            {
                MsgBoxes.Error(TG.get("Wrong or no state index in setup file", Data.Global.BasicSetup.StateIndex.ToString()));
            }
            if (!setHdsOK) return Result.Error;

            //calendar Options
            Data.Global.CalendarOptions = CalendarOptions.LoadFromXML();

            // Color Setup
            Data.Global.ColorSetup = ColorSetup.LoadFromXML();

            // UserSetup
            Data.Global.CalUserStartSetup = CalUserSetup.LoadFromXML();

            // PublicGroupFileInfos
            Data.Global.PublicGroupFileInfos = PublicGroupFileInfos.LoadFromXMLFile();

            // Alarmjobs
            Data.Global.AlarmJobs = AlarmJobs.LoadFromXMLFile();

            // Sticker Setup
            Data.Global.StickerSetup = StickerSetup.LoadFromXML();


            Data.Global.WindowDataTable = new WindowDataTable();
            Data.Global.ViewSetups = ViewSetups.LoadFromXML();

            // Any failed check in CheckUserSetup yields Error, which quietly replaces the loaded
            // user setup with a freshly initialized one.
            Result res = CheckUserSetup(Data.Global.CalUserStartSetup);
            if (res == Result.Warning) {
                MsgBoxes.Warning(TG.get("Wrong user setup - use intialized one"));
                Data.Global.CalUserStartSetup = CalUserSetup.GetInitialized();
            }
            else if (res == Result.Error) {  // fatal error
                Data.Global.CalUserStartSetup = CalUserSetup.GetInitialized();
            }
            
            // constans for different setups
            Consts.Setup();
            
            // The welcome dialog is modal and is told whether the data was copied from the "-Free"
            // folder.
            if (IsFirstK1StartEver) {
                var wWdw = new WelcomeK1Wdw(copiedFromFree);
                wWdw.ShowDialog();

            }

            Data.Global.WorkingInternetConnection= true;

            // In the alarm clock popup run mode the full entry list is not loaded; only the entry
            // file read above has happened.
            if (Data.Global.RunMode != Data.Global.RunModeEn.AlarmClockPopup) {
                _calEntryData.LoadEntries(); // Load all calEntries
            }

            return Result.Ok;
        }

        /// <summary>
        /// Needs GetSetupAndEntryData to have returned Ok first, because it uses the static entry
        /// data and CalUserStartSetup.
        /// </summary>
        public void CreateCalendarWdw() {
            _calendarWdw = new CalendarWdw(_calEntryData, Data.Global.CalUserStartSetup);
            Application.Current.MainWindow = _calendarWdw;

            // update last K1 startday if readings is successfully
            IsFirstK1StartOfDay = ReadLastK1StartDate() < DateTime.Now.Date;
            if (IsFirstK1StartOfDay) WriteLastK1StartDate();

            _calendarWdw.Show();
        }

        /// <summary>
        /// Returns false instead of throwing and leaves the reason in ErrorText.
        /// </summary>
        private bool CreateDir(string pPath) {
            bool ok = true;
            try {
                Directory.CreateDirectory(pPath);
            }
            catch (Exception ex) {
                ok = false;
                ErrorText = "Error creating Applikation Directory [" + pPath + "]\n----------------------------------\n" + ex.Message;
            }
            return ok;
        }

        /// <summary>
        /// Every colour index must lie within the matching constant colour table. For example, with
        /// 8 foreground colours an index of 8 or -1 fails. Any null list also fails. This method
        /// only ever returns Ok or Error.
        /// </summary>
        private Result CheckUserSetup(CalUserSetup pSetup) {
            if (pSetup == null) return Result.Error;
            if (pSetup.FgColorIdxs == null) return Result.Error;
            foreach (var idx in pSetup.FgColorIdxs) {
                if (idx < 0 || idx >= Consts.GroupFgColors.Length) return Result.Error;
            }
            if (pSetup.BgColorIdxs == null) return Result.Error;
            foreach (var idx in pSetup.BgColorIdxs) {
                if (idx < 0 || idx >= Consts.GroupBgScbs.Length) return Result.Error;
            }
            if (pSetup.IsBold == null) return Result.Error;
            if (pSetup.ShowCollision == null) return Result.Error;
            if (pSetup.ColumnWidths == null) return Result.Error;

            return Result.Ok;
        }


        public static bool WriteLastK1StartDate() {
            string path = Path.Combine(Data.Global.ApplDir, LastK1StartDateFn);
            // The date is written between blank and indented lines; the reader trims each line and
            // skips empty ones, so this padding does not matter.
            string text = "\n  ";

            // The "d" format uses the current culture's short date pattern, and the reader parses
            // with the current culture too. A change of regional settings between runs can
            // therefore make the stored date unreadable.
            text += DateTime.Now.Date.ToString("d") + "\n";

            var res = Util.WriteToTextFile(path, Util.FileWriteMode.Overwrite, System.Text.Encoding.Unicode, text);
            return (res == Util.Result.Ok);
        }

        /// <summary>
        /// Returns the first line of the file that parses as a date. A missing file, an exception
        /// or no parsable line gives DateTime.MinValue, because a failed TryParse also sets
        /// lastDate to MinValue.
        /// </summary>
        static DateTime ReadLastK1StartDate() {

            DateTime defDate = DateTime.MinValue;
            DateTime lastDate = defDate;

            string path = Path.Combine(Data.Global.ApplDir, LastK1StartDateFn);

            if (File.Exists(path)) {
                try {
                    string[] lines = File.ReadAllLines(path, System.Text.Encoding.Unicode);
                    foreach (var line in lines) {
                        string s = line.Trim();
                        if (string.IsNullOrEmpty(s)) continue;

                        bool ok = DateTime.TryParse(s, out lastDate);
                        if (ok) break;

                    }
                }
                catch (Exception) {

                }
            }
            return lastDate;


        }



        //------------------ helpers ****************************
        bool Copy_K1Free_SetupAndData(string pSourceDir) {
            bool ok = true;
            try {
                File.Copy(Path.Combine(pSourceDir, "K1_Eintraege.txt"),
                          Data.Global.EntryFilePath);

                File.Copy(Path.Combine(pSourceDir, "K1_Starteinstellung.xml"),
                          Data.Global.UserSetupFilePath);

                File.Copy(Path.Combine(pSourceDir, "K1_Grundeinstellungen.xml"), 
                          Data.Global.BasicSetupFilePath);

                File.Copy(Path.Combine(pSourceDir, "K1_Farbeinstellungen.xml"),
                          Data.Global.ColorSetupFilePath);

                string srcPublicGroupsPath = Path.Combine(pSourceDir, "K1_OeffentlicheGruppen.xml");
                if (File.Exists(srcPublicGroupsPath)) File.Copy(srcPublicGroupsPath, Data.Global.PublicGroupFileInfosFilePath);

                string srcStickerPath = Path.Combine(pSourceDir, "K1_StickerWindow.xml");
                if (File.Exists(srcStickerPath)) File.Copy(srcStickerPath, 
                                                          Path.Combine(Data.Global.ApplDir, "K1_StickerWindow.xml"));

                ok = true;
            }
            catch (Exception ex) {

                ok = false;
                MsgBoxes.Warning(TG.get("Msg_ErrorCopyDataFromFreeVersion") + "\n------\n" + ex.Message);
            }

            return ok;

        }



    }

}
