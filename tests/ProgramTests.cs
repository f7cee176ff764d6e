using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Xunit;

namespace Tests
{
    // One class, so that no two tests share the settings path or Console at once.
    public class ProgramTests
    {
        /// <summary>
        /// Rows B and C are the ones left after either program runs, and the stub rewrites its file
        /// without spaces, so the expected file is exactly this text in brackets.
        /// </summary>
        const string Kept = "[\"B\",201,\"part\",100,500,50],[\"C\",201,\"empty\",0,0,0]";

        static string Run(string program)
        {
            var output = new StringWriter();
            Console.SetOut(output);
            Assembly.Load(program).EntryPoint.Invoke(null, new object[] { new string[0] });
            return output.ToString();
        }

        static void InNewFolder() => Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);

        // Four torrents: full, part downloaded, empty, and stopped (Started bit clear).
        static void StartWebUI()
        {
            InNewFolder();
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            string prefix = $"http://127.0.0.1:{port}/gui/", file = Path.GetFullPath("torrents.json");
            File.WriteAllText(file, "[[\"A\",201,\"full\",100,1000,100]," + Kept + ",[\"D\",136,\"stopped\",100,500,50]]");
            File.WriteAllText(@"C:\FTR\uSettings.xml", "<settings><utorrent><username>admin</username>" +
                $"<password>secret</password><address>{prefix}</address></utorrent></settings>");
            // IsBackground lets the test process end even though the stub's loop never returns.
            new Thread(() => WebUI.Program.Main(new[] { prefix, "admin", "secret", file })) { IsBackground = true }.Start();
            // The stub starts listening on its own thread, so the connection is retried every 50
            // ms until the stub is up.
            while (true)
            {
                try { new TcpClient("127.0.0.1", port).Dispose(); return; }
                catch (SocketException) { Thread.Sleep(50); }
            }
        }

        [Fact]
        public void WithoutSettingsFileBothSaySo()
        {
            InNewFolder();
            Assert.Contains("uSettings file not created", Run("UFTR"));
            Assert.Contains("Settings file not detected", Run("BFTR"));
        }

        [Fact]
        public void UftrRemovesFinishedTorrentsWithTheirFiles()
        {
            StartWebUI();
            Assert.Equal("removedatatorrent A\nremovedatatorrent D\n", Run("UFTR"));
            Assert.Equal("[" + Kept + "]", File.ReadAllText("torrents.json"));
        }

        [Fact]
        public void BftrListsEveryTorrentAndRemovesFinishedOnes()
        {
            StartWebUI();
            Assert.Equal("C:\\FTR\\uSettings.xml\nSettings exists\n" +
                "full\nSize in Bytes:100\nDownloaded Bytes:100\nStarted\nremovedata A\n" +
                "part\nSize in Bytes:100\nDownloaded Bytes:50\nStarted\n" +
                "empty\nSize in Bytes:0\nDownloaded Bytes:0\nStarted\n" +
                "stopped\nSize in Bytes:100\nDownloaded Bytes:50\nFinishedOrStopped\nremovedata D\n", Run("BFTR"));
        }
    }
}
