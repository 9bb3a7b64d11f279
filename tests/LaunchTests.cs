/*
 * Runs the built launcher end to end as separate mono processes in fresh Install folders. Each
 * test resets the served config so request counts start at zero, starts the launcher, sometimes
 * clicks its buttons through xdotool, and waits for a started program to write its line. The
 * checks use those lines, the files left behind and the server's request counts. The cases cover a
 * first install, an up-to-date launch, update and reinstall triggers, remote users,
 * argument-chosen programs, an unreachable server and a failed launch.
 */
using System;
using System.IO;
using Xunit;

namespace PelviTo.Tests
{
    // Each test starts the built PelviTo.exe as its own process (it restarts itself, shows message
    // boxes and starts other programs) and reads what it leaves on disk and in the server's log.
    [Collection("launcher")]
    public class LaunchTests
    {
        readonly Served served;

        public LaunchTests(Served served)
        {
            this.served = served;
        }

        [Fact]
        public void FirstStartOutsideTheInstallFolderCopiesItselfThereAndInstallsTheFullUpdate()
        {
            served.Reset();
            using (var install = new Install(served, populated: false))
            {
                string download = Directory.CreateDirectory(Path.Combine(install.Base, "download")).FullName;
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PelviTo.exe"), Path.Combine(download, "PelviTo.exe"));
                // A local config whose new-launcher address shows in the server's log once the copy reads it.
                served.Set("launchexehttp", "/launcher/PelviTo.exe?local");
                // The copy into download keeps the ?local address.
                File.Copy(served.Launcher("launch_config.xml"), Path.Combine(download, "launch_config.xml"));
                // This reset puts back the served config without ?local and zeroes the counts, so
                // any PelviTo.exe?local request must come from the copied file.
                served.Reset();

                // The run starts from download, outside PELVITO_INSTALL_FOLDER, with MO2 as its
                // only argument.
                install.Start(download, "MO2");

                // No starter yet: the full update, then the restarted launcher finds it up to date.
                string mo2 = Path.Combine(install.Folder, "MO2");
                Install.WaitFor(() => served.Asked("launch_config.xml") == 2 && install.Started(mo2).Length > 0);
                Assert.True(File.Exists(Path.Combine(install.Folder, "PelviTo.exe")));
                Assert.Equal(1, served.Asked("PelviTo.exe?local"));
                Assert.Equal(1, served.Asked("update_full.upd"));
                // A log line is file name, arguments and working folder joined by tabs; here the
                // arguments are empty.
                Assert.Equal("MO2.exe\t\t" + install.Folder, install.Started(mo2)[0]);
            }
        }

        [Fact]
        public void UpToDateLaunchAfterTheCountdownSavesTheShortcutAndStartsTheClient()
        {
            served.Reset();
            using (var install = new Install(served, populated: true))
            {
                install.Start(install.Folder);

                Install.WaitFor(() => install.Started(install.Plugin).Length > 0);
                Assert.Equal(new[] { "TIT_Client.exe\t\t" + install.Folder }, install.Started(install.Plugin));
                // One config and one PelviTo.exe request, and no update archive at all, mark the
                // install as up to date.
                Assert.Equal(1, served.Asked("launch_config.xml"));
                Assert.Equal(1, served.Asked("PelviTo.exe"));
                Assert.Equal(0, served.Asked("update.upd") + served.Asked("update_full.upd"));
                // The launcher file fetched from the server is kept beside the running one under
                // the _new name.
                Assert.True(File.Exists(Path.Combine(install.Folder, "PelviTo_new.exe")));
                // The shortcut lands under Home because HOME points there; its lines are target,
                // working folder and description.
                Assert.Equal(new[] { install.Folder + @"\PelviTo.exe", install.Folder, "TT" },
                    File.ReadAllLines(Path.Combine(install.Home, "Desktop", "PelviTo.lnk")));
            }
        }

        [Theory]
        [InlineData("app_verison")]
        [InlineData("_IC.dll")]
        [InlineData("btnForceUpdate")]
        public void UpdateIsUnpackedOverTheInstall(string cause)
        {
            served.Reset();
            using (var install = new Install(served, populated: true))
            {
                string library = Path.Combine(install.Plugin, "_IC.dll");
                // The "old" contents let the test see the library replaced by the unpack.
                File.WriteAllText(library, "old");
                if (cause == "app_verison")
                    served.Set("app_verison", "3.2.0.99");
                if (cause == "_IC.dll")
                    File.Delete(library);

                install.Start(install.Folder);
                if (cause == "btnForceUpdate")
                {
                    // Cancelling the countdown first enables the extra-action buttons and keeps
                    // the launcher from going ahead on its own.
                    Install.Click("Отменить вход");
                    Install.Click("Принудительное обновление");
                }

                Install.WaitFor(() => install.Started(install.Plugin).Length > 0);
                // Exactly one partial update and no full one, whatever the cause.
                Assert.Equal(1, served.Asked("update.upd"));
                Assert.Equal(0, served.Asked("update_full.upd"));
                Assert.NotEqual("old", File.ReadAllText(library));
            }
        }

        [Theory]
        [InlineData("clear_directory")]
        [InlineData("btnReinstall")]
        public void FullUpdateIsUnpackedAndTheLauncherRestarts(string cause)
        {
            // Only the clear_directory case changes the served config; btnReinstall uses it as
            // shipped.
            served.Reset(cause == "clear_directory" ? new[] { "clear_directory", "1" } : new string[0]);
            using (var install = new Install(served, populated: true))
            {
                string stale = Path.Combine(install.Plugin, "stale.txt");
                // The stale file shows whether the plugin folder was emptied before unpacking.
                File.WriteAllText(stale, "stale");

                install.Start(install.Folder);
                if (cause == "btnReinstall")
                {
                    Install.Click("Отменить вход");
                    Install.Click("Переустановка программы");
                }

                // A clear_directory of 1 stays on the server: the restarted launcher has it in its
                // own config already, so it neither clears nor updates again.
                Install.WaitFor(() => served.Asked("launch_config.xml") == 2 && install.Started(install.Plugin).Length > 0);
                // Waiting for every process from this install to end makes the single-line check
                // final rather than early.
                Install.WaitFor(() => !install.Running(), 30);
                Assert.Equal(1, served.Asked("update_full.upd"));
                Assert.Single(install.Started(install.Plugin));
                // Only clearing the directory removes stale.txt; a reinstall from the button
                // unpacks over it.
                Assert.Equal(cause == "clear_directory", !File.Exists(stale));
            }
        }

        [Fact]
        public void RemoteUserIsMarkedInTheRegistryAndTheClientGetsRemoteUser()
        {
            served.Reset();
            using (var install = new Install(served, populated: true))
            {
                // The mere presence of install_config.xml is what this test uses to make the user
                // remote.
                File.WriteAllText(Path.Combine(install.Folder, "install_config.xml"), "<config/>");

                install.Start(install.Folder);

                Install.WaitFor(() => install.Started(install.Plugin).Length > 0);
                // The client gets remote_user as its only argument.
                Assert.Equal("TIT_Client.exe\tremote_user\t" + install.Folder, install.Started(install.Plugin)[0]);
                // Mono keeps the registry under HOME/.mono/registry, with key names in lower case.
                string values = File.ReadAllText(Path.Combine(install.Home, ".mono", "registry", "CurrentUser", "software", "pelvito", "values.xml"));
                Assert.Matches(@"name=""isRemote""\s+type=""string"">1<", values);
            }
        }

        [Theory]
        [InlineData("MO2", "MO2", "MO2.exe")]
        [InlineData("ARM", "ARM Operator", "operator.exe")]
        [InlineData("ZOIPER", "Zoiper", "Zoiper.exe")]
        public void ArgumentStartsItsProgramInsteadOfTheClient(string argument, string folder, string program)
        {
            served.Reset();
            using (var install = new Install(served, populated: true))
            {
                // The argument picks the program; the folder and exe name each one maps to come
                // from the InlineData.
                install.Start(install.Folder, argument);

                Install.WaitFor(() => install.Started(Path.Combine(install.Folder, folder)).Length > 0);
                Assert.Equal(program + "\t\t" + install.Folder, install.Started(Path.Combine(install.Folder, folder))[0]);
                // The launcher must have exited before the empty client log proves the client was
                // never started.
                Install.WaitFor(() => !install.Running(), 30);
                Assert.Empty(install.Started(install.Plugin));
            }
        }

        [Fact]
        public void ServerDownShowsTheMessageAndTheLaunchGoesOnWithTheLocalConfig()
        {
            served.Reset();
            using (var install = new Install(served, populated: true))
            {
                // A local config lets the launch go on after the server cannot be reached.
                File.Copy(served.Launcher("launch_config.xml"), Path.Combine(install.Folder, "launch_config.xml"));

                // Nothing answers at this address, so the launcher's requests to the server fail.
                install.Start(install.Folder, httpBase: "http://127.0.0.1:9");
                // Dismisses the message box about the server.
                Install.Click("OK");

                Install.WaitFor(() => install.Started(install.Plugin).Length > 0);
                // The local config is still there after the failed fetch.
                Assert.True(File.Exists(Path.Combine(install.Folder, "launch_config.xml")));
            }
        }

        [Fact]
        public void LaunchThatFailsShowsTheErrorAndItsButtonStartsTheClientAnyway()
        {
            // pluginexe names the program to start, here one the update does not contain.
            served.Reset("pluginexe", "Missing.exe");
            using (var install = new Install(served, populated: true))
            {
                install.Start(install.Folder);
                Install.Click("Отменить вход");
                // Logging in by hand runs the update and then tries to start Missing.exe.
                Install.Click("Войти");

                // The update has no Missing.exe, so starting it throws, and the window stays.
                Install.Shown("Запустить не смотря на ошибки");
                Assert.Equal(1, served.Asked("update.upd"));
                // The launcher still runs, keeping its error window open.
                Assert.True(install.Running());

                // The missing program is put in place so that the retry can succeed.
                File.Copy(Path.Combine(install.Plugin, "TIT_Client.exe"), Path.Combine(install.Plugin, "Missing.exe"));
                Install.Click("Запустить не смотря на ошибки");
                Install.WaitFor(() => install.Started(install.Plugin).Length > 0, 10);
                // The button starts the configured program, now present.
                Assert.StartsWith("Missing.exe\t", install.Started(install.Plugin)[0]);
            }
        }
    }
}
