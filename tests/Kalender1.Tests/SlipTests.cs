using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Kalender1.Data;
using Kalender1.Entities;
using PrivoVan;
using Xunit;

namespace Kalender1.Tests
{
  public class SlipTests
  {
    [Fact]
    public void MakePublicGroupToPrivate_KeepsBirthdayKind()
    {
      string path = Path.GetTempFileName();
      File.WriteAllText(path, "--------- Privat ---------\n  1.5.2026  Zahnarzt\n", Encoding.Unicode);
      var data = new CalEntryData();
      Assert.True(data.GetPrivateEntryFile(path));

      var publGr = new Group("G: Verein", Group.Kinds.Birthday, true) { PublGrFiInfo = new PublicGroupFileInfo(path + ".publ") };
      publGr.AddEntry(new Entry(publGr, new DateTime(1980, 5, 17), DateTime.MinValue, "Anna", ""));

      Assert.True(data.MakePublicGroupToPrivate(publGr));
      Assert.Equal(Group.Kinds.Birthday, data.Groups[0].Kind);
      Assert.Equal(PublicGroupFileInfo.StatusE.Deaktiviert, publGr.PublGrFiInfo.Status);
    }

    [Fact]
    public void DownLoadFilePlus_ProxyErrorAfterProxyDialog_IsNoSuccess()
    {
      var tcp = new TcpListener(IPAddress.Loopback, 0);
      tcp.Start();
      int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
      tcp.Stop();
      var listener = new HttpListener();
      listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
      listener.Start();
      Task serve = Task.Run(() => {
        HttpListenerContext ctx = listener.GetContext();
        ctx.Response.StatusCode = 407;
        ctx.Response.Close();
      });
      // der Proxy-Dialog wurde in dieser Sitzung schon einmal gezeigt
      typeof(Util).GetField("_proxyOneTimeOpened", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);

      Util.InternetResult result = Util.DownLoadFilePlus("http://127.0.0.1:" + port + "/gruppe.txt", Path.GetTempFileName());
      serve.Wait(5000);
      listener.Stop();

      Assert.Equal(Util.InternetResult.ProxyAuthentificatonRsequired, result);
      Assert.NotEmpty(Util.ErrorText);
    }
  }
}
