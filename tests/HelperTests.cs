/*
 * Calls Updater's static download, unpack and progress helpers directly, against files from the
 * shared Served fixture, and checks what they leave on disk and in the controls. Each test works
 * in a fresh folder from Served.NewFolder.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelviTo.Tests
{
    // Updater's public helpers as a caller uses them, in this process.
    [Collection("launcher")]
    public class HelperTests
    {
        readonly Served served;

        public HelperTests(Served served)
        {
            this.served = served;
        }

        [Fact]
        public void DownloadAndUnpackUpateFetchesTheFileAndReturnsKilobytesPerSecond()
        {
            string folder = Served.NewFolder();
            long length = new FileInfo(served.Launcher("update.upd")).Length;

            // The rate is checked against the file length in kilobytes, so a 30720-byte file that
            // arrives within a second must give 30.
            int rate = Updater.DownloadAndUnpackUpate("update.upd", false, folder);

            Assert.Equal(length, new FileInfo(Path.Combine(folder, "update.upd")).Length);
            // A small file on this machine takes under a second, which counts as one.
            Assert.Equal((int)Math.Round(length / 1024f), rate);
        }

        [Fact]
        public void UnpackUpdateZipExtractsOverExistingFilesAndFillsTheBar()
        {
            string folder = Served.NewFolder();
            string client = Path.Combine(folder, "Plugins", "[7cf9e6a1-3ece-4c3f-b526-628f62f19055]", "Files", "TIT_Client.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(client));
            // A file already at the client's path checks that unpacking overwrites it instead of
            // failing or keeping it.
            File.WriteAllText(client, "old");

            var bar = new ProgressBar();
            Updater.UnpackUpdateZip(served.Launcher("update.upd"), folder, bar);

            Assert.Equal(bar.Maximum, bar.Value);
            // The unpacked TIT_Client.exe must hold the same bytes as the built Client.exe under
            // stubs/client, which the archive carries under that name.
            Assert.Equal(File.ReadAllBytes(Path.Combine(Served.Top, "stubs", "client", "bin", "Debug", "net48", "Client.exe")), File.ReadAllBytes(client));
        }

        [Fact]
        public void ShowProgressFtpDownloadFollowsTheFileUntilItsFullSize()
        {
            string file = Path.Combine(Served.NewFolder(), "download.part");
            // Half of the 4096-byte full size is present from the start, so the bar is expected at
            // 2 first, counting kilobytes.
            File.WriteAllBytes(file, new byte[2048]);
            var bar = new ProgressBar { Maximum = 100 };
            var speed = new TextBox();

            Updater.ShowProgressFtpDownload(4096, file, bar, speed);

            Install.WaitFor(() => bar.Value == 2, 10);
            using (var stream = new FileStream(file, FileMode.Append))
                stream.Write(new byte[2048], 0, 2048);
            // After 2048 more bytes the bar reads 4, and the speed box shows the 2 KB gained.
            Install.WaitFor(() => bar.Value == 4, 10);
            Assert.Equal("2 Кбайт/сек", speed.Text);

            // Growing past the full size must leave the bar at 4; the two-second wait gives the
            // follower time to move it if it kept going.
            using (var stream = new FileStream(file, FileMode.Append))
                stream.Write(new byte[4096], 0, 4096);
            Thread.Sleep(2000);
            Assert.Equal(4, bar.Value);
        }
    }
}
