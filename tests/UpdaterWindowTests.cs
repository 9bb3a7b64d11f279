/*
 * Hosts a real Updater window on its own STA thread in the test process and drives it through
 * Invoke, so every control is touched on that thread. Show must run first: it sets the install
 * folder, starts the window and waits for it to be shown with its cancel button visible. Close
 * must end each test so the window thread exits.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace PelviTo.Tests
{
    // The real Updater window in this process, up to the point where it would launch.
    [Collection("launcher")]
    public class UpdaterWindowTests
    {
        Updater updater;
        Thread ui;

        void Show()
        {
            // Set before the Updater is created, so it takes the test's output folder as its
            // install folder.
            Environment.SetEnvironmentVariable("PELVITO_INSTALL_FOLDER", Application.StartupPath);
            var shown = new ManualResetEventSlim();
            ui = new Thread(() =>
            {
                updater = new Updater(new string[0]);
                updater.Shown += (s, e) => shown.Set();
                Application.Run(updater);
            });
            // WinForms windows need a single-threaded apartment thread.
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // Waits up to 60 s for the Shown event.
            Assert.True(shown.Wait(60000));
            // Visible is read through Invoke, on the window thread, for up to 10 s.
            Install.WaitFor(() => (bool)updater.Invoke((Func<bool>)(() => Find("btnCancelAutoLogin").Visible)), 10);
        }

        void CancelAutoLogin()
        {
            // PerformClick runs the button's click handler as a user click would.
            updater.Invoke((Action)(() => ((Button)Find("btnCancelAutoLogin")).PerformClick()));
        }

        Control Find(string name)
        {
            return updater.Controls.Find(name, true)[0];
        }

        void Close()
        {
            updater.Invoke((Action)(() => updater.Close()));
            // Run returns once the window closes, so the thread must end within 10 s.
            Assert.True(ui.Join(10000));
        }

        [Fact]
        public void ShownWindowCountsDownAndCancelStopsIt()
        {
            Show();
            updater.Invoke((Action)(() =>
            {
                Assert.StartsWith("Вход через: ", Find("lblAutoLoginContdown").Text);
                Assert.True(Find("btnLogin").Visible);
                Assert.False(Find("gbExtraAction").Enabled);
            }));
            CancelAutoLogin();
            updater.Invoke((Action)(() => Assert.True(Find("gbExtraAction").Enabled)));
            // With the countdown cancelled, after six seconds the action label must read as
            // waiting for login.
            Thread.Sleep(6000);
            updater.Invoke((Action)(() => Assert.Equal("Текущее действие: Ожидание входа", Find("lblAction").Text)));
            Close();
        }

        [Fact]
        public void InvokeIfNeededRunsTheActionOnTheWindowThread()
        {
            Show();
            CancelAutoLogin();

            // A control still hidden has no handle of its own: the action runs on the window's thread all the same.
            Thread ran = null;
            Find("btnErrorRun").InvokeIfNeeded(() => ran = Thread.CurrentThread);
            // ran is read straight after the call, so InvokeIfNeeded must also have finished the
            // action before returning.
            Assert.Same(ui, ran);
            Close();
        }
    }
}
