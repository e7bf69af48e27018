/*
 * Keeps the calendar's color choices as index numbers into shared static color tables, and turns
 * them into colors and brushes on request. The Sunday index also selects the Saturday color, and
 * the month-header index also selects the header foreground and NCY color. The DesignN triples
 * hold preset index combinations: the constructor applies Design5, and the IsDesignN methods check
 * whether the current indices match one. LoadFromXML and SaveToXML persist the settings as XML at
 * Global.ColorSetupFilePath through PrivoVan.Util, and a failed write leaves a message in the
 * shared ErrorText.
 */
using System;
using System.Windows.Media;

namespace Kalender1.Data {
	public class ColorSetup {
		private const bool OK = true, ERROR = false;
    private const int VAL_SW = 80;   // 80 = Schwellwert siehe MyPalette gleiche Konstante!
    private const int OFFS_SUN = 90;   // 90 = Offset für Sonntagsfarb im MonatsKopf
    private const int CNT_DESIGNS = 4; // 4 = Anzahl der Designs auf der Oberfläche
    private const byte ALPHA_SAT = 80;
    private const byte ALPHA_MH = 100;

    /// <summary>
    /// Each triple is {MonthHeaderColorIdx, SundayColorIdx, TodayColorIdx}, as the constructor and
    /// IsDesignN read them; for example Design5 {1, 0, 2} gives a DarkSlateGray header, a Khaki
    /// Sunday and a MediumSeaGreen today.
    /// </summary>
    public static int[] Design1 = new int[3] { 04, 05, 0 };
    public static int[] Design2 = new int[3] { 00, 01, 04 };
    public static int[] Design3 = new int[3] { 01, 02, 03 };
    public static int[] Design4 = new int[3] { 02, 03, 0 };
    public static int[] Design5 = new int[3] { 01, 00, 02 };
    public static int[] Design6 = new int[3] { 03, 04, 02 };

    public enum Design {
      Yellow = 0, Red = 1, Green = 2, Blue = 3
    }
    public static Color[] MonthHeaderColors = new Color[] { Colors.Firebrick, Colors.DarkSlateGray, Colors.DarkSlateBlue, Colors.Salmon, Color.FromRgb(VAL_SW, VAL_SW, VAL_SW) };
    public static Color[] SundayColors = new Color[] { Colors.Khaki, Color.FromRgb(216, 134, 136), Color.FromRgb(155, 181, 152), Color.FromRgb(147, 176, 190), Colors.LightSalmon, Color.FromRgb(170, 170, 170) };
    public static Color[] SundayFgColors = new Color[] { Colors.Red, Colors.White, Colors.Red, Colors.White, Colors.White, Colors.White };
    public static Color[] TodayColors = new Color[] { Colors.Orange, Colors.Firebrick, Colors.MediumSeaGreen, Colors.LightSkyBlue, Color.FromRgb(VAL_SW, VAL_SW, VAL_SW) };
    /// <summary>
    /// Each Saturday color is the Sunday color at the same index with alpha VAL_SW (80 of 255),
    /// which is why SaturdayColor and SaturdayScb are indexed by SundayColorIdx.
    /// </summary>
    public static Color[] SaturdayColors = new Color[] { 
            Color.FromArgb(VAL_SW, SundayColors[0].R, SundayColors[0].G, SundayColors[0].B) ,
            Color.FromArgb(VAL_SW, SundayColors[1].R, SundayColors[1].G, SundayColors[1].B) ,
            Color.FromArgb(VAL_SW, SundayColors[2].R, SundayColors[2].G, SundayColors[2].B) ,
            Color.FromArgb(VAL_SW, SundayColors[3].R, SundayColors[3].G, SundayColors[3].B) ,
            Color.FromArgb(VAL_SW, SundayColors[4].R, SundayColors[4].G, SundayColors[4].B) ,
            Color.FromArgb(VAL_SW, SundayColors[5].R, SundayColors[5].G, SundayColors[5].B)
    };


    public static Color[] MonthHeaderFgColors = new Color[] { Colors.White, Colors.White, Colors.White, Colors.White, Colors.White };
    /// <summary>
    /// The entries have the same RGB as MonthHeaderColors with alpha 100 of 255, so both tables
    /// must keep the same order and length for MonthHeaderColorIdx to pair them.
    /// </summary>
    public static Color[] MonthHeadNCYColors = new Color[] {
            Color.FromArgb(100, MonthHeaderColors[0].R,  MonthHeaderColors[0].G,  MonthHeaderColors[0].B)
          , Color.FromArgb(100, MonthHeaderColors[1].R,  MonthHeaderColors[1].G,  MonthHeaderColors[1].B) // aus ALPHA_MH wird 100 weil ColorConvert nicht mit 80 umgehen kann
          , Color.FromArgb(100, MonthHeaderColors[2].R,  MonthHeaderColors[2].G,  MonthHeaderColors[2].B)
          , Color.FromArgb(100, MonthHeaderColors[3].R,  MonthHeaderColors[3].G,  MonthHeaderColors[3].B)
          , Color.FromArgb(100, MonthHeaderColors[4].R,  MonthHeaderColors[4].G,  MonthHeaderColors[4].B)
    };


    

		/// <summary>
		/// The field is static, so every instance shares it, and each constructor call clears it,
		/// including the one Clone makes.
		/// </summary>
		private static string _errorText;

    /// <summary>
    /// Defaults are the Design5 indices with Saturday marking on, so a fresh instance satisfies
    /// IsDesign5().
    /// </summary>
    public ColorSetup () {
      MonthHeaderColorIdx = Design5[0];
      SundayColorIdx = Design5[1];
      TodayColorIdx = Design5[2];
      CurTextmarkerColorIdx = Constants.Consts.TM.Yellow;
			MarkSaturdays = true;
      MonthHeader3D = false;
			_errorText = "";
		}

		public int SundayColorIdx { get; set; }
		public int MonthHeaderColorIdx { get; set; }
		public int TodayColorIdx { get; set; }
		public bool MarkSaturdays { get; set; }

		/// <summary>
		/// The lookups below do no range check, so an index outside its table (5 entries for header
		/// and today colors, 6 for Sunday colors) throws IndexOutOfRangeException.
		/// </summary>
		public Color SundayColor {
			get { return SundayColors[SundayColorIdx]; }
		}
		public Color SundayFgColor {
			get { return SundayFgColors[SundayColorIdx]; }
		}
    public Color SaturdayColor {
      get { return SaturdayColors[SundayColorIdx]; }
    }
    public Color MonthHeaderColor {
			get { return MonthHeaderColors[MonthHeaderColorIdx]; }
		}
    public Color MonthHeaderFgColor {
      get { return MonthHeaderFgColors[MonthHeaderColorIdx]; }
    }
    public Color MonthHeadNCYColor {
      // NCY: "not contains year", Farbe für die MonthHeader, die NICHT das angezeigte Jahr enthalten. Sie sind alpha-transparent.
      get { return MonthHeadNCYColors[MonthHeaderColorIdx]; }
    }
		public Color TodayColor {
			get { return TodayColors[TodayColorIdx]; }
		}
		/// <summary>
		/// Every read creates a new brush, so callers never share one brush instance.
		/// </summary>
		public SolidColorBrush SundayScb {
			get { return new SolidColorBrush(SundayColor); }
		}
		public SolidColorBrush MonthHeaderScb {
			get { return new SolidColorBrush(MonthHeaderColors[MonthHeaderColorIdx]); }
		}
		public SolidColorBrush TodayColorScb {
			get { return new SolidColorBrush(TodayColors[TodayColorIdx]); }
		}
		public SolidColorBrush SaturdayScb {
			get { return new SolidColorBrush(SaturdayColors[SundayColorIdx]); }
		}
    public Constants.Consts.TM CurTextmarkerColorIdx {get; set;}
    public bool MonthHeader3D { get; set;}



		public string ErrorText {
			get { return _errorText; }
		}

		/// <summary>
		/// The result of the write is returned unchanged, and on failure ErrorText combines the
		/// file path with the utility's own error text.
		/// </summary>
		public bool SaveToXML() {
      bool ok = PrivoVan.Util.WriteToXML<ColorSetup>(this, Global.ColorSetupFilePath);
      if (ok) {
        _errorText = "";
      } else {
        _errorText = "Fehler beim Schreiben der Farbeinstellung auf <" + Global.ColorSetupFilePath 
          + ">\n--------------------\n"
          + PrivoVan.Util.ErrorText;
      }
      return ok;
		}

    /// <summary>
    /// When the reader returns null, the file is deleted with any exception ignored, and defaults
    /// are written back so the next start finds a file. The result of that save is ignored, and any
    /// failure stays only in ErrorText.
    /// </summary>
    public static ColorSetup LoadFromXML() { // !Statisch
		  ColorSetup cs = PrivoVan.Util.ReadFromXML<ColorSetup>(Global.ColorSetupFilePath);

      if (cs == null) {
        try { System.IO.File.Delete(Global.ColorSetupFilePath); } catch (Exception ) { }  
          
        cs = new ColorSetup();
        cs.SaveToXML();
      }
      return cs;
    }

    /// <summary>
    /// Only the six settable properties are copied, because every color and brush property is
    /// derived from them.
    /// </summary>
    public ColorSetup Clone() { 
      return new ColorSetup { 
          SundayColorIdx=this.SundayColorIdx
        , MonthHeaderColorIdx=this.MonthHeaderColorIdx
        , TodayColorIdx=this.TodayColorIdx
        , MarkSaturdays=this.MarkSaturdays
        , CurTextmarkerColorIdx = this.CurTextmarkerColorIdx
        , MonthHeader3D = this.MonthHeader3D
      };
    }

    /// <summary>
    /// This is an overload, not an override of object.Equals, and a null argument throws
    /// NullReferenceException on the first access.
    /// </summary>
    public Boolean Equals(ColorSetup cs) {
      return    cs.SundayColorIdx == this.SundayColorIdx 
             && cs.MonthHeaderColorIdx == this.MonthHeaderColorIdx
             && cs.TodayColorIdx == this.TodayColorIdx
             && cs.MarkSaturdays == this.MarkSaturdays
             && cs.CurTextmarkerColorIdx == this.CurTextmarkerColorIdx
             && cs.MonthHeader3D == this.MonthHeader3D;
    }

    /// <summary>
    /// A match needs MarkSaturdays to be true as well, while CurTextmarkerColorIdx and
    /// MonthHeader3D are not checked.
    /// </summary>
    public Boolean IsDesign1() {
      return this.MonthHeaderColorIdx == Design1[0]
          && this.SundayColorIdx == Design1[1]
          && this.TodayColorIdx == Design1[2]
          && this.MarkSaturdays;
    }
    public Boolean IsDesign2() {
      return this.MonthHeaderColorIdx == Design2[0]
          && this.SundayColorIdx == Design2[1]
          && this.TodayColorIdx == Design2[2]
          && this.MarkSaturdays;
    }
    public Boolean IsDesign3() {
      return this.MonthHeaderColorIdx == Design3[0]
          && this.SundayColorIdx == Design3[1]
          && this.TodayColorIdx == Design3[2]
          && this.MarkSaturdays;
    }
    public Boolean IsDesign4() {
      return this.MonthHeaderColorIdx == Design4[0]
          && this.SundayColorIdx == Design4[1]
          && this.TodayColorIdx == Design4[2]
          && this.MarkSaturdays;
    }
    public Boolean IsDesign5() {
      return this.MonthHeaderColorIdx == Design5[0]
          && this.SundayColorIdx == Design5[1]
          && this.TodayColorIdx == Design5[2]
          && this.MarkSaturdays;
    }
    public Boolean IsDesign6() {
      return this.MonthHeaderColorIdx == Design6[0]
          && this.SundayColorIdx == Design6[1]
          && this.TodayColorIdx == Design6[2]
          && this.MarkSaturdays;
    }
 
	}
}
