/*
 * Checks the trial-period logic of ExpirationChecker, each test against its own empty temporary
 * data folder. The constructor creates the folder and points the static Global.ApplDir at it, and
 * Dispose removes it again. Each test writes the start-date file or other files first, then calls
 * IsExpired and only afterwards reads ExpireStatus and DaysLeft.
 */
using System;
using System.IO;
using Kalender1.Data;
using Kalender1.Handler;
using Xunit;

namespace Kalender1.Tests
{
  // Global.ApplDir ist statisch: alle Tests, die es setzen, in einer Collection (nacheinander)
  [Collection("Global.ApplDir")]
  public class ExpirationCheckerTests : IDisposable
  {
    /// <summary>
    /// Format "N" gives 32 hex digits without hyphens, and xUnit builds a new instance per test, so
    /// every test gets a fresh folder.
    /// </summary>
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "K1Test_" + Guid.NewGuid().ToString("N"));

    public ExpirationCheckerTests()
    {
      Directory.CreateDirectory(_dir);
      Global.ApplDir = _dir;       // der Datenordner, wie CalendarStarter ihn setzt
    }

    public void Dispose()
    {
      // Recursive, because the tests leave files in the folder and a non-recursive delete would
      // throw.
      Directory.Delete(_dir, true);
    }

    [Fact]
    public void FreshDataFolder_IsTestingWithFullPeriod()
    {
      Assert.False(ExpirationChecker.IsExpired());
      Assert.Equal(ExpirationChecker.ExpirationStatus.Testing, ExpirationChecker.ExpireStatus);
      Assert.Equal(ExpirationChecker.TESTPERIOD_DAYS, ExpirationChecker.DaysLeft);
    }

    [Fact]
    public void FirstStartRecordedLongerAgoThanPeriod_IsExpired()
    {
      // One day past the period, written as plain yyyy-MM-dd text.
      string start = DateTime.Now.Date.AddDays(-ExpirationChecker.TESTPERIOD_DAYS - 1).ToString("yyyy-MM-dd");
      File.WriteAllText(Path.Combine(_dir, "K1_Testbeginn.txt"), start);

      Assert.True(ExpirationChecker.IsExpired());
      Assert.Equal(ExpirationChecker.ExpirationStatus.Expired, ExpirationChecker.ExpireStatus);
      Assert.Equal(0, ExpirationChecker.DaysLeft);
    }

    [Fact]
    public void ClockSetBackIntoPeriod_IsExpired()
    {
      File.WriteAllText(Path.Combine(_dir, "K1_Testbeginn.txt"), DateTime.Now.Date.AddDays(-5).ToString("yyyy-MM-dd"));
      string entryFile = Path.Combine(_dir, "K1_Eintraege.txt");     // geschrieben, bevor die Uhr zurückgestellt wurde
      File.WriteAllText(entryFile, "");
      // The entry file's write time lies TESTPERIOD_DAYS days ahead while the recorded start is
      // only five days back, and expiry is still expected.
      File.SetLastWriteTime(entryFile, DateTime.Now.AddDays(ExpirationChecker.TESTPERIOD_DAYS));

      Assert.True(ExpirationChecker.IsExpired());
    }

    [Fact]
    public void KeyFileCheck_RefusesKeyFile()
    {
      string keyFile = Path.Combine(_dir, "K1_Key.txt");
      File.WriteAllText(keyFile, "631.152.000.000.000.000");

      Assert.False(ExpirationChecker.CheckKeyFile(keyFile));
    }
  }
}
