/*
 * Checks VersionX reading a version from an HTML cell that is closed on a later line. Also checks
 * that EMail.Send refuses a missing attachment with an error text naming the file.
 */
using System;
using System.IO;
using Kalender1.Utilities;
using Xunit;

namespace Kalender1.Tests
{
  public class UtilitiesTests
  {
    [Fact]
    public void VersionX_CellClosedOnLaterLine_GivesVersion()
    {
      string path = Path.GetTempFileName();
      File.WriteAllLines(path, new[] { "<table>", "<td class=\"v\">2.5.1", "</td>" });
      try
      {
        Assert.Equal(new Version(2, 5, 1), new VersionX().GetFromHtmlFile(path));
      }
      finally
      {
        // Deleted in finally, so the file is removed even when the assertion fails.
        File.Delete(path);
      }
    }

    [Fact]
    public void EMail_MissingAttachment_GivesFalseWithErrorText()
    {
      EMail.Init("localhost", "absender@example.org");
      Assert.False(EMail.Send("empfaenger@example.org", "Betreff", "Text", Path.Combine(Path.GetTempPath(), "k1_fehlt.txt")));
      Assert.Contains("k1_fehlt.txt", EMail.ErrorText);
    }
  }
}
