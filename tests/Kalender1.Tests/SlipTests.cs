/*
 * Covers two separate cases with temporary files: turning a public group into a private one, and
 * reading a version from an HTML table cell whose closing tag sits on the next line. The first
 * test loads a private entry file and registers the public group in the global info list and its
 * file path. It then checks the resulting group and the saved status.
 */
using System;
using System.IO;
using System.Text;
using Kalender1.Data;
using Kalender1.Entities;
using Kalender1.Handler;
using Xunit;

namespace Kalender1.Tests
{
  public class SlipTests
  {
    [Fact]
    public void MakePublicGroupToPrivate_KeepsBirthdayKind()
    {
      string path = Path.GetTempFileName();
      // Encoding.Unicode writes UTF-16 with a byte order mark.
      File.WriteAllText(path, "--------- Privat ---------\n  1.5.2026  Zahnarzt\n", Encoding.Unicode);
      var data = new CalEntryData();
      Assert.True(data.GetPrivateEntryFile(path));

      var publGr = new Group("G: Verein", Group.Kinds.Birthday, true) { PublGrFiInfo = new PublicGroupFileInfo(path + ".publ") };
      Global.PublicGroupFileInfosFilePath = path + ".xml";
      Global.PublicGroupFileInfos = new PublicGroupFileInfos();
      Global.PublicGroupFileInfos.Add(publGr.PublGrFiInfo);
      publGr.AddEntry(new Entry(publGr, new DateTime(1980, 5, 17), DateTime.MinValue, "Anna", ""));

      Assert.True(data.MakePublicGroupToPrivate(publGr));
      Assert.Equal(Group.Kinds.Birthday, data.Groups[0].Kind);
      Assert.Equal(PublicGroupFileInfo.StatusE.Deaktiviert, PublicGroupFileInfos.LoadFromXMLFile()[0].Status);   // gespeichert
    }

    [Fact]
    public void VersionPage_CellWithoutClosingTag_GivesItsVersion()
    {
      string path = Path.GetTempFileName();
      File.WriteAllText(path, "<table>\n<th>Version</th>\n<tr>\n<td>2.1.0\n</td>\n</tr>\n</table>\n");

      Assert.Equal(new Version(2, 1, 0), NewVersionChecker.GetVersionFromK1VersionFile(path, null));
    }
  }
}
