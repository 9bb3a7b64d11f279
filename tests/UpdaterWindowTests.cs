using System;
using System.Threading;
using System.Windows.Forms;
using PelviTo;
using Xunit;

namespace PelviTo.Tests
{
    public class UpdaterWindowTests
    {
        [Fact]
        public void ShownWindowCountsDownAndCancelStopsIt()
        {
            Environment.SetEnvironmentVariable("PELVITO_INSTALL_FOLDER", Application.StartupPath);
            Updater updater = null;
            var shown = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                updater = new Updater(new string[0]);
                updater.Shown += (s, e) => shown.Set();
                Application.Run(updater);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            Assert.True(shown.Wait(60000));
            Thread.Sleep(1500);

            Func<string, Control> find = name => updater.Controls.Find(name, true)[0];
            updater.Invoke((Action)(() =>
            {
                Assert.StartsWith("Вход через: ", find("lblAutoLoginContdown").Text);
                Assert.True(find("btnLogin").Visible);
                ((Button)find("btnCancelAutoLogin")).PerformClick();
                Assert.True(find("gbExtraAction").Enabled);
            }));
            Thread.Sleep(AutoLoginDelayMs);
            updater.Invoke((Action)(() =>
            {
                Assert.Equal("Текущее действие: Ожидание входа", find("lblAction").Text);
                updater.Close();
            }));
            Assert.True(ui.Join(10000));
        }

        const int AutoLoginDelayMs = 6000;
    }
}
