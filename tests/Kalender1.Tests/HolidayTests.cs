using System;
using System.IO;
using System.Reflection;
using System.Text;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Handler;
using Xunit;

namespace Kalender1.Tests
{
  public class HolidayTests
  {
    // Prepare (Download über TG.get, WPF-Resource) kann unter Linux nicht laufen: die Zeilen der
    // ausgelieferten Länderdatei werden in die Felder des Parsers gelegt, ab da läuft der Code des Programms.
    static void LoadShippedCountryFile(string pShortCut)
    {
      string fileName = "K1_Country_" + pShortCut + ".txt";
      string dir = AppContext.BaseDirectory;
      while (!File.Exists(Path.Combine(dir, "src", "Resources", fileName)))
        dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
      const BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Static;
      typeof(CountryFileParser).GetField("_filePath", bf).SetValue(null, fileName);
      typeof(CountryFileParser).GetField("_lines", bf).SetValue(null, File.ReadAllLines(Path.Combine(dir, "src", "Resources", fileName)));
      typeof(CountryFileParser).GetField("_errorSb", bf).SetValue(null, new StringBuilder());
      CountryFileData.ReadInCountryTextFile(pShortCut);
    }

    [Fact]
    public void HdsOfYears_Sachsen2026_MovableAndStateOnlyHolidays()
    {
      LoadShippedCountryFile("GER");
      Assert.True(CountryFileData.OK);
      Assert.False(CountryFileData.HasError);

      int sachsen = Array.IndexOf(CountryFileData.StateShortCuts, "SN");
      Assert.True(HdsOfYears.SetHolidayDescriptions(sachsen, HolidayDetailLevelEn.High));

      // beweglich: Ostersonntag 5.4.2026 + 50
      Assert.Contains(HdsOfYears.GetHolidays(new DateTime(2026, 5, 25)), h => h.Name == "Pfingstmontag" && h.IsFree);
      // nur Sachsen: Buß- und Bettag = 4. Advent (20.12.2026) - 32
      Assert.Contains(HdsOfYears.GetHolidays(new DateTime(2026, 11, 18)), h => h.Name == "Buß- und Bettag" && h.IsFree);
      // Fronleichnam (BW BY HE NW RP SL) nicht in Sachsen
      Assert.Empty(HdsOfYears.GetHolidays(new DateTime(2026, 6, 4)));
    }

    [Fact]
    public void HolidaysOfYear_StateIndexChanged_SameYearFollowsNewState()
    {
      Kalender1.Utilities.HolidaysOfYear.StateIndex = 1; // Baden-Württemberg: Heilige Drei Könige frei
      Assert.True(Kalender1.Utilities.HolidaysOfYear.GetInstance(2026).Holidays.Find(h => h.Name == "Heilige Drei Könige").IsFree);
      Kalender1.Utilities.HolidaysOfYear.StateIndex = 3; // Berlin: nicht frei
      Assert.False(Kalender1.Utilities.HolidaysOfYear.GetInstance(2026).Holidays.Find(h => h.Name == "Heilige Drei Könige").IsFree);
    }
  }
}
