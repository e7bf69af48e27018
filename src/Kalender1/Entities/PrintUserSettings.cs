/*
 * Stores the user's print options: title and footer text and flags, font size, group selectors,
 * the next-period option, margins and four corner icons. It persists them as an XML file in the
 * application directory. The constructor supplies the defaults. LoadFromXML falls back to those
 * defaults whenever reading returns null, so callers always get an object. SaveToXML reports
 * failure through ErrorText.
 */
using System;
using System.IO;
using System.Windows;
using System.Xml.Serialization; 

using Kalender1.Data;
using Kalender1.Utilities;

using PrivoVan;

namespace Kalender1.Entities
  { //=========================
  public class PrintUserSettings
    { //=====================
    #region ------------- Defines -------------------

    /// <summary>
    /// Combined with Global.ApplDir in both save and load, so both use the same path.
    /// </summary>
    private const string XMLFilename = "K1_PrintUserSettings.xml";

    /// <summary>
    /// These defaults go into all four icons created by the constructor.
    /// </summary>
    public const double SizeFactorDefault = 2.0;
    public const int IconMarginHorDefault = 5;
    public const int IconMarginVerDefault = 2;

    #endregion ---- Defines -------

    #region Properties

    public bool HasTitle { get; set; }
    public string UserTitle { get; set; }
    public bool HasFooter { get; set; }
    public string UserFooter { get; set; }
    public bool IsBigFont { get; set; }
    public bool ShowGroupSelectors { get; set; }
    public bool NextPeriodToo { get; set; }
    /// <summary>
    /// Kept separately from Margin; the constructor sets "5" and 18.9 independently, and nothing
    /// here keeps the two in step.
    /// </summary>
    public string MarginStr { get; set; }

    public Thickness Margin { get; set; }
    public IconInfo IconTL { get; set; }
    public IconInfo IconTR { get; set; }
    public IconInfo IconBL { get; set; }
    public IconInfo IconBR { get; set; }  

    /// <summary>
    /// Null after construction or a successful save. After a failed save it holds the message.
    /// </summary>
    public string ErrorText { get; set; }

    #endregion  Properties

    //===========================
    public PrintUserSettings()
      { //-------------
      // Default-Werte setzen für den Fall, dass noch nicht initialisiert.
      HasTitle = true;
      UserTitle = String.Empty;
      HasFooter = true;
      UserFooter = String.Empty;
      IsBigFont = true;
      ShowGroupSelectors = false;
      NextPeriodToo = false;

      MarginStr = 5.ToString();
      Margin = new Thickness(18.9);
      // Each icon gets its name from TG.get with its own key, and all four start with an empty
      // file path. Only the top-left one starts enabled.
      IconTL = new IconInfo(TG.get ("Print_lbl_CbxLogoTL"), true, String.Empty, SizeFactorDefault, IconMarginHorDefault, IconMarginVerDefault);
      IconTR = new IconInfo(TG.get ("Print_lbl_CbxLogoTR"), false, String.Empty, SizeFactorDefault, IconMarginHorDefault, IconMarginVerDefault);
      IconBL = new IconInfo(TG.get ("Print_lbl_CbxLogoBL"), false, String.Empty, SizeFactorDefault, IconMarginHorDefault, IconMarginVerDefault);
      IconBR = new IconInfo(TG.get ("Print_lbl_CbxLogoBR"), false, String.Empty, SizeFactorDefault, IconMarginHorDefault, IconMarginVerDefault);

      ErrorText = null;
      } //---------------

    #region --------- XML-Serializer and Deserializer ---------

    //========================
    public bool SaveToXML()
      { //-------------
      string lFilePath = Path.Combine(Global.ApplDir, XMLFilename);
      // On failure the message combines the file path with PrivoVan.Util.ErrorText.
      bool lOK = PrivoVan.Util.WriteToXML<PrintUserSettings>(this, lFilePath);
      if (lOK == true)
        ErrorText = null;
      else
        ErrorText = "Error saving print settings on <" + lFilePath + "> !\n-------------------\n" +
                      PrivoVan.Util.ErrorText;
      return lOK;
      } //-------------


    //========================
    public static PrintUserSettings LoadFromXML()
      { //-------------
      string lFilePath = Path.Combine(Global.ApplDir, XMLFilename);
      PrintUserSettings lPrintSettings = PrivoVan.Util.ReadFromXML<PrintUserSettings>(lFilePath);
      // A null read result is replaced by a fresh default object, and ErrorText stays null in that
      // case.
      if (lPrintSettings == null)
        lPrintSettings = new PrintUserSettings();                     // Create with default-Values

      return lPrintSettings;
      } //-------------
    
    #endregion XML-Serializer and Deserializer

    } //=====================
  } //================
