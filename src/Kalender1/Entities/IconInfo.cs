/*
 * Holds the settings for one print icon: display name, enabled flag, image file path, size factor,
 * and horizontal and vertical margins. The constants give the intended ranges for size factor and
 * margin.
 */
namespace Kalender1.Entities
  { //=========================
  public class IconInfo
    { //=====================
    //-------------
    // Class variables

    public const double SizeFactorMin = 1;
    /// <summary>
    /// The class does not clamp values to these limits, so callers that edit SizeFactor or the
    /// margins must keep them within range.
    /// </summary>
    public const double SizeFactorMax = 3;

    public const int IconMarginMin = 0;
    public const int IconMarginMax = 30;

    #region Properties

    public string Name { get; set; }
    public bool IsEnabled { get; set; }
    public string FilePath { get; set; }
    public double SizeFactor { get; set; }
    public int MarginHor { get; set; }       // Left & Right margin
    public int MarginVer { get; set; }       // Top & Bottom margin

    #endregion  Properties

    //====================
    public IconInfo()
      { //------------
      // Starts disabled, with an empty name, no file path, and zero size and margins.
      Name = string.Empty;
      IsEnabled = false;
      FilePath = null;
      SizeFactor = 0;
      MarginHor = MarginVer = 0;
      } //------------

    //========================
    public IconInfo(string pName, bool pIsEnabled, string pFilePath, double pSizeFactor, 
                     int pMarginHor, int pMarginVer)
      { //------------
      Name = pName;
      IsEnabled = pIsEnabled;
      FilePath = pFilePath;
      SizeFactor = pSizeFactor;
      MarginHor = pMarginHor;
      MarginVer = pMarginVer;
      } //------------

    #region ---------------- some methods ------------------------

    //========================
    public override string ToString()
      { //----------------
      // Produces e.g. "<Logo> <True> <a.png> <2.0>", with the size factor at one decimal. The
      // margins are left out.
      return "<" + Name + "> <" + IsEnabled.ToString() + "> <" + FilePath + "> <" + SizeFactor.ToString("0.0") + ">";
      } //---------------

    #endregion ------ some methods -------
    } //======================
  } //=====================
