using System.Linq;
using Kalender1.Entities;
using Kalender1.Handler;

namespace Kalender1.Data
{
  /// <summary>
  /// Die Daten der Länderdatei K1_Country_&lt;Kürzel&gt;.txt (Land, Bundesländer, Feiertagsbeschreibungen),
  /// gelesen über den CountryFileParser.
  /// </summary>
  public static class CountryFileData
  {
    public static bool OK { get; private set; }
    public static string ErrorText { get; private set; }
    public static bool HasError { get { return !string.IsNullOrEmpty(ErrorText); } }
    public static string CountryName { get; private set; }
    public static string[] StateNames { get; private set; }
    public static string[] StateShortCuts { get; private set; }
    public static HolidayDescr[] HolidayDescriptions { get; private set; }

    public static void ReadInCountryTextFile(string pShortCut)
    {
      string fileName = "K1_Country_" + pShortCut + ".txt";
      StateNames = new string[0];
      StateShortCuts = new string[0];
      HolidayDescriptions = new HolidayDescr[0];

      // liest die Datei (Server, sonst Resources), falls sie noch nicht vorbereitet ist
      CountryName = CountryFileParser.GetCountryName(fileName);
      OK = CountryName != null;
      if (OK)
      {
        StateNames = CountryFileParser.GetStateNames().ToArray();   // legt auch die Kurznamen ab
        StateShortCuts = CountryFileParser.GetStateShortCuts();
        HolidayDescriptions = CountryFileParser.GetHolidayDescriptions().ToArray();
      }
      ErrorText = CountryFileParser.ErrorText;
      if (!OK && ErrorText.Length == 0)
        ErrorText = "Länderdatei [" + fileName + "]: Ländername (" + CountryFileParser.COUNTRY_NAME_TAG + ") fehlt.";
    }
  }
}
