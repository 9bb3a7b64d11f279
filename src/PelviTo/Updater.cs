/*
 * Makes sure the launcher runs from one fixed install folder, copying itself there and starting
 * that copy if it was started anywhere else. It then loads a local XML config, counts down on a
 * background task and calls OnLaunch. OnLaunch downloads the remote config over HTTP, decides
 * whether an incremental or full update archive is needed, unpacks it, and starts the client
 * program or an alternative one chosen by the first argument. InitLauncher must run before
 * OnLaunch because OnLaunch reads LocalConfigXML. The countdown task and the button handlers all
 * end up in OnLaunch, and isLaunched under lauchLock lets only one of those calls proceed.
 */
namespace PelviTo
{
    using System;
    using Ionic.Zip;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml.Linq;
    using System.Diagnostics;
    using DotRas;
    using Microsoft.Win32;
    using System.Security.AccessControl;
    using System.Security.Principal;
    using System.Security.Cryptography;

    public partial class Updater : Form
    {
        public static int TimeoutFTP = 30000;
        /// <summary>
        /// Every HTTP URL is built by concatenating this prefix with a path from the config or with
        /// "/launcher/" plus a file name; the environment variable overrides the built-in address.
        /// </summary>
        static string httpBasePath = Environment.GetEnvironmentVariable("PELVITO_HTTP_BASE") ?? "http://203.0.113.10/";
        /// <summary>
        /// One shared client serves the config, launcher and archive downloads; it is static so the
        /// static download method and its progress handler can use it.
        /// </summary>
        public static WebClient client = new WebClient();
        /// <summary>
        /// Read from the startup folder by InitLauncher and overwritten by OnLaunch with the
        /// downloaded remote copy, so on the next start "local" means the last remote config that
        /// was downloaded.
        /// </summary>
        string configFileName = "launch_config.xml";
        /// <summary>
        /// Set by OnLaunch from the config's destpath; btnErrorRun_Click reads it together with
        /// plugin_exe, so that button only has a target after OnLaunch has reached that point.
        /// </summary>
        string destPath;
        string plugin_exe;
        string[] args;
        /// <summary>
        /// Number of one-second countdown steps before the automatic launch.
        /// </summary>
        int AutoLoginDelay = 5;
        RasHandle handle;
        XElement LocalConfigXML;

        /// <summary>
        /// Set on the UI thread by the login and cancel buttons and polled by the countdown task
        /// after each one-second sleep.
        /// </summary>
        bool CancelAutolog = false;
        /// <summary>
        /// Becomes true once a launch has started. OnLaunch resets it to false only when it fails,
        /// so a later click can try again.
        /// </summary>
        bool isLaunched = false;
        /// <summary>
        /// Progress bar that the static DownloadProgressChanged handler updates; it is replaced on
        /// each DownloadAndUnpackUpate call.
        /// </summary>
        static ProgressBar curPb;
        /// <summary>
        /// True when install_config.xml sits beside the executable; it makes OnLaunch write a
        /// registry flag, pass "remote_user" and start the client with elevation.
        /// </summary>
        bool isRemoteUser = false;

        /// <summary>
        /// Guards the check-and-set of isLaunched so that the countdown task and a button task
        /// cannot both pass it.
        /// </summary>
        object lauchLock = new object();
        public Updater(string[] args)
        {
            InitializeComponent();
                       
            // Kept to forward to the relaunched copy and to let OnLaunch choose an alternative
            // program by args[0].
            this.args = args;
        }

        /// <summary>
        /// Runs once the form is first shown, so the window is visible while the files are copied
        /// and the countdown runs.
        /// </summary>
        private void Updater_Shown(object sender, EventArgs e)
        {
            // The environment variable overrides the default install folder. The check below
            // compares the paths as plain strings, so any textual difference, such as letter case
            // or a trailing separator, counts as a different folder.
            string targetFolder = Environment.GetEnvironmentVariable("PELVITO_INSTALL_FOLDER") ?? @"C:\Program Files\Oktell\Client";


            //если запускается не из Program Files, то в эту папку скопировать все данные
            //это возможно только если есть права администратора, ибо будет ошибка записи в эту папку
            if (Application.StartupPath != targetFolder)
            {
                // A newly created folder gets an access rule for the well-known Everyone SID,
                // inherited by both files and subfolders, so any user can later overwrite the
                // files during updates.
                if (!Directory.Exists(targetFolder))
                {
                    DirectorySecurity ds = new DirectorySecurity();

                    // Broadcasting Full Access to all users
                    var securityIdentifier = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                    // The SID is translated to an account name because the name of this group
                    // depends on the system language.
                    var everyoneAccountName = securityIdentifier.Translate(typeof(NTAccount)).Value;
                    ds.AddAccessRule(new FileSystemAccessRule(everyoneAccountName, FileSystemRights.FullControl, InheritanceFlags.ObjectInherit | InheritanceFlags.ContainerInherit, PropagationFlags.None, AccessControlType.Allow));

                    // The same security descriptor is passed at creation and applied again
                    // afterwards.
                    Directory.CreateDirectory(targetFolder, ds).SetAccessControl(ds);
                }

                // The launcher and both optional configs are copied with overwrite enabled, so
                // repeated starts from the source folder refresh the installed copies.
                string destLauncherFile = Path.Combine(targetFolder, "PelviTo.exe");
                File.Copy(Path.Combine(Application.StartupPath, "PelviTo.exe"), destLauncherFile, true);
                if (File.Exists(Path.Combine(Application.StartupPath, "install_config.xml")))
                    File.Copy(Path.Combine(Application.StartupPath, "install_config.xml"), Path.Combine(targetFolder, "install_config.xml"), true);
                if (File.Exists(Path.Combine(Application.StartupPath, "launch_config.xml")))
                    File.Copy(Path.Combine(Application.StartupPath, "launch_config.xml"), Path.Combine(targetFolder, "launch_config.xml"), true);

                // The installed copy gets the same arguments and a working directory set to the
                // install folder, so its StartupPath matches targetFolder and it does not copy
                // itself again.
                Process installedLauncher = new Process();
                installedLauncher.StartInfo.FileName = destLauncherFile;
                installedLauncher.StartInfo.WorkingDirectory = targetFolder;
                installedLauncher.StartInfo.Arguments = string.Join(" ", args);
                installedLauncher.Start();
                Application.Exit();
            }

            // The presence of install_config.xml is the only signal for remote-user mode; the task
            // below checks it again.
            if (File.Exists(Path.Combine(Application.StartupPath, "install_config.xml")))
            {
                isRemoteUser = true;
            }


            // Must finish before the task starts, because OnLaunch reads LocalConfigXML without
            // checking it for null.
            InitLauncher();

            // The countdown runs off the UI thread, so every control change goes through
            // InvokeIfNeeded.
            Task t = new Task(() =>
            {
                if (File.Exists(Path.Combine(Application.StartupPath, "install_config.xml")))
                {
                    isRemoteUser = true;
                }

                lblAction.InvokeIfNeeded(() => { lblAction.Text = "Текущее действие: Ожидание входа"; });
                btnLogin.InvokeIfNeeded(() => { btnLogin.Visible = true; });                
                btnCancelAutoLogin.InvokeIfNeeded(() => { btnCancelAutoLogin.Visible = true; });

                gbExtraAction.InvokeIfNeeded(() => { gbExtraAction.Visible = true; });

                // With AutoLoginDelay = 5 the label shows 5, 4, 3, 2, 1, one second apart.
                // Cancellation is checked after each sleep, so a click takes effect within about a
                // second; otherwise OnLaunch starts after about five seconds.
                for (int i = 0; i < AutoLoginDelay; i++)
                {
                    lblAutoLoginContdown.InvokeIfNeeded(() => { lblAutoLoginContdown.Text = "Вход через: "+(AutoLoginDelay-i).ToString() ; lblAutoLoginContdown.Visible = true; });
                    System.Threading.Thread.Sleep(1000);
                    if (CancelAutolog == true)
                    {
                        return;
                    }
                }

                //автоматический запуск
                OnLaunch();

            });
            t.Start();
        }

        /// <summary>
        /// If the file is missing or its XML cannot be parsed, the built-in config below is used
        /// instead, so LocalConfigXML is always set when this returns.
        /// </summary>
        public void InitLauncher()
        {
            try
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(Application.StartupPath, configFileName), FileMode.Open))
                {
                    LocalConfigXML = XElement.Load(fs);
                    fs.Close();
                }
            }
            catch
            {
                // The fallback holds the same elements that OnLaunch reads, so a first run without
                // a config file can still reach the download step.
                LocalConfigXML = XElement.Parse(@"<config>
	<app_verison>3.2.0.68</app_verison>
	<force_update>0</force_update>
	<clear_directory>0</clear_directory>
	<destpath>Plugins\[7cf9e6a1-3ece-4c3f-b526-628f62f19055]\Files\</destpath>
	<sourcepath>\\192.168.19.186\share\plugin_update\</sourcepath>
	<pluginexe>TIT_Client.exe</pluginexe>
	<launchexe>launcher\PelviTo.exe</launchexe>
	<launchexehttp>/launcher/PelviTo.exe</launchexehttp>


	<remotecomputer>192.168.19.186</remotecomputer>
	<domain>corp.example</domain>
	<username>share</username>
	<password>PASSWORD_PLACEHOLDER</password>
	<networkconfigfile>\\192.168.19.186\share\pelvito\launch_config.xml</networkconfigfile>
	<ftpconfigfile>launcher\launch_config.xml</ftpconfigfile>
	<httpconfigfile>/launcher/launch_config.xml</httpconfigfile>
	<ftp_data>
		<ftp_user>corp.example\share</ftp_user>
		<ftp_password>PASSWORD_PLACEHOLDER</ftp_password>
		<ftp_server>192.168.19.182</ftp_server>
		<ftp_port>21</ftp_port>
	</ftp_data>
</config>");
            }
        }

        void RemoteUserPrepare()
        {
        }


        /// <summary>
        /// pNeedUpdate forces the incremental archive. pIsFullUpdate forces the full archive
        /// followed by an application restart.
        /// </summary>
        public void OnLaunch(bool pNeedUpdate = false, bool pIsFullUpdate = false)
        {
            // The check and the set sit in one lock, so only the first caller continues and later
            // callers return at once.
            lock (lauchLock)
            {
                if (isLaunched)
                    return;
                isLaunched = true;
            }

            

            lblAction.InvokeIfNeeded(() => { lblAction.Text = "Текущее действие: Проверка обновлений"; });

            try
            {
                bool needUpdate = pNeedUpdate;
                bool isFullUpdate = pIsFullUpdate;

                #region Удаление предыдущих файлов обновлений
                // Archives left from an earlier run are removed first; failures here are ignored
                // and do not stop the launch.
                try
                {
                    if (File.Exists(Path.Combine(Application.StartupPath, "update_full.upd")))
                    {
                        File.Delete(Path.Combine(Application.StartupPath, "update_full.upd"));
                    }

                    if (File.Exists(Path.Combine(Application.StartupPath, "update.upd")))
                    {
                        File.Delete(Path.Combine(Application.StartupPath, "update.upd"));
                    }
                }
                catch { }
                #endregion

                // These values from the local config are all replaced after the remote config is
                // read. A missing element makes Element return null, and .Value then throws into
                // the outer catch.
                string sourcePath = LocalConfigXML.Element("sourcepath").Value;
                string destPathWithoutExe = LocalConfigXML.Element("destpath").Value;
                string actualSourcePathBase = Path.Combine(sourcePath, destPathWithoutExe);
                destPath = Path.Combine(Application.StartupPath, destPathWithoutExe);
                plugin_exe = LocalConfigXML.Element("pluginexe").Value;
                string launch_exe = "oktell.ClientStarter4.exe";
                int force_update = Convert.ToInt32(LocalConfigXML.Element("force_update").Value);
                Version localVersion = new Version(LocalConfigXML.Element("app_verison").Value);

                // This default applies when the local config has no httpconfigfile element; the
                // empty catch below swallows the resulting exception.
                string httpConfigFile = @"/launcher/launch_config.xml";

                try
                {
                    httpConfigFile = LocalConfigXML.Element("httpconfigfile").Value;
                }
                catch { }

                InitFTP(LocalConfigXML);

                try
                {
                    // The remote config overwrites the local file on disk. On failure a message is
                    // shown and the code goes on to read whatever file is already there.
                    File.WriteAllBytes(System.IO.Path.Combine(Application.StartupPath, configFileName), client.DownloadData(httpBasePath + httpConfigFile));
                }
                catch (System.Exception ex)
                {
                    MessageBox.Show("Ошибка скачивания конфига: " + ex.ToString());
                }


                XElement remoteConfigXML;
                // If the file does not exist at all this throws, and the error is shown in
                // txtError by the outer catch.
                using (System.IO.FileStream fs = new System.IO.FileStream(System.IO.Path.Combine(Application.StartupPath, configFileName), FileMode.Open))
                {
                    remoteConfigXML = XElement.Load(fs);
                    fs.Close();
                }

                // From here on every setting comes from the remote config, including localVersion,
                // which now holds the version the remote config asks for.
                sourcePath = remoteConfigXML.Element("sourcepath").Value;
                destPathWithoutExe = remoteConfigXML.Element("destpath").Value;
                actualSourcePathBase = Path.Combine(sourcePath, destPathWithoutExe);
                destPath = Path.Combine(Application.StartupPath, destPathWithoutExe);
                plugin_exe = remoteConfigXML.Element("pluginexe").Value;
                launch_exe = "oktell.ClientStarter4.exe";
                force_update = Convert.ToInt32(remoteConfigXML.Element("force_update").Value);
                localVersion = new Version(remoteConfigXML.Element("app_verison").Value);


                //Скачивание нового лаунчера
                try
                {
                    // The new launcher is saved beside this one as PelviTo_new.exe and is not run
                    // here. Its URL comes from the local config, and a failure is ignored.
                    string newLauncherFile = Path.Combine(Application.StartupPath, "PelviTo_new.exe");

                    client.DownloadFile(httpBasePath + LocalConfigXML.Element("launchexehttp").Value, newLauncherFile);
                }
                catch
                {

                }


                // The folder is cleared only when the flag changes. For example, local "0" with
                // remote "1" clears it; because the remote file has replaced the local one, the
                // next run sees "1" in both and skips this step. Only top-level files are deleted,
                // not subfolders.
                if (remoteConfigXML.Element("clear_directory").Value == "1" && LocalConfigXML.Element("clear_directory").Value != "1")
                {
                    DirectoryInfo dir = new DirectoryInfo(destPath);

                    foreach (FileInfo file in dir.GetFiles())
                    {
                        try
                        {
                            File.Delete(destPath + @"\" + file.Name);
                        }
                        catch
                        {
                        }
                    }
                    isFullUpdate = true;
                }

                // A missing starter executable in the startup folder forces the full archive.
                if (!File.Exists(Path.Combine(Application.StartupPath, launch_exe)))
                {
                    isFullUpdate = true;
                }


                // If the client executable is missing or has no version info, 1.0.0 is used, so
                // any other configured version triggers an update.
                Version curVersion = new Version("1.0.0");
                try
                {
                    // destPath is already rooted, so Path.Combine discards StartupPath and the
                    // path is destPath plus plugin_exe.
                    curVersion = new Version(FileVersionInfo.GetVersionInfo(Path.Combine(Application.StartupPath, destPath, plugin_exe)).FileVersion);
                }
                catch { }

                if (!needUpdate)
                    needUpdate = (localVersion != curVersion);

                // A missing _IC.dll in the client folder forces an update whatever the versions
                // say.
                if (!File.Exists(Path.Combine(Application.StartupPath, destPath, "_IC.dll")))
                {
                    needUpdate = true;
                }

                if (needUpdate || force_update == 1 || isFullUpdate)
                {
                    lblAction.InvokeIfNeeded(() => { lblAction.Text = "Текущее действие: скачивание"; });

                    // After a full update the process restarts, and the new instance does the
                    // launch. This call returns without starting the client.
                    if (isFullUpdate)
                    {
                        DownloadAndUnpackUpate("update_full.upd", true, "", pbMain, lblAction, null);
                        this.InvokeIfNeeded(() => { Application.Restart(); });
                        return;
                    }
                    else
                    {
                        // The incremental archive is unpacked and execution falls through to the
                        // launch below.
                        DownloadAndUnpackUpate("update.upd", true, "", pbMain, lblAction, null);
                    }

                }


                // args[0] picks an alternative program relative to the startup folder. It is
                // started after the update step, and the client itself is not launched.
                if (args != null && args.Length > 0)
                {
                    if (args[0] == "MO2")
                    {
                        Process.Start(Path.Combine(Application.StartupPath, @"MO2\MO2.exe"));
                        Application.Exit();
                        return;
                    }

                    if (args[0] == "ARM")
                    {
                        Process.Start(Path.Combine(Application.StartupPath, @"ARM Operator\operator.exe"));
                        Application.Exit();
                        return;
                    }

                    if (args[0] == "ZOIPER")
                    {
                        Process.Start(Path.Combine(Application.StartupPath, @"Zoiper\Zoiper.exe"));
                        Application.Exit();
                        return;
                    }

                }


                string sLaunchArgs = "";
                // Remote mode records a per-user registry flag and passes "remote_user" to the
                // client.
                if (isRemoteUser)
                {
                    string registryKeyPath = @"SOFTWARE\PelviTo";
                    RegistryKey registry = Registry.CurrentUser.CreateSubKey(registryKeyPath);
                    registry.SetValue("isRemote", "1");

                    sLaunchArgs = "remote_user";
                }

                // The desktop shortcut is deleted and recreated on each launch so it points to the
                // current startup folder; any failure is ignored.
                try
                {
                    Object folderDesktop = "Desktop";
                    IWshRuntimeLibrary.WshShell shell = new IWshRuntimeLibrary.WshShell();
                    string shortcutAddress = (string)shell.SpecialFolders.Item(ref folderDesktop) + @"\PelviTo.lnk";
                    if (File.Exists(shortcutAddress))
                    {
                        File.Delete(shortcutAddress);
                    }
                    IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)shell.CreateShortcut(shortcutAddress);
                    shortcut.Description = "TT";
                    shortcut.TargetPath = Application.StartupPath + @"\PelviTo.exe";
                    shortcut.WorkingDirectory = Application.StartupPath;
                    shortcut.Save();
                }
                catch { }

                System.Diagnostics.Process app = new System.Diagnostics.Process();
                // Plain concatenation, so the destpath value must end with a separator, as the
                // built-in default does.
                app.StartInfo.FileName = destPath + plugin_exe;
                app.StartInfo.Arguments = sLaunchArgs;
                // The "runas" verb asks the shell to start the client elevated.
                if (isRemoteUser)
                    app.StartInfo.Verb = "runas";
                app.Start();

                Application.Exit();
            }
            catch (Exception ex)
            {
                // Resetting the flag allows another attempt; the button shown lets the user start
                // the client without finishing the update.
                isLaunched = false;
                this.InvokeIfNeeded(() => { txtError.Text = ex.Message; btnErrorRun.Visible = true; });
            }
        }

        /// <summary>
        /// Downloads "/launcher/" + pFile into pDestFolder, or into the startup folder when that is
        /// empty. When asked, it unpacks the archive into the startup folder, because an empty
        /// destination is passed. It returns the average speed in KB/s.
        /// </summary>
        public static int DownloadAndUnpackUpate(string pFile, bool autoUnpack = true, string pDestFolder = "", ProgressBar pb = null, Label pl = null, TextBox pt = null)
        {
            string targetFileName = Path.Combine(string.IsNullOrEmpty(pDestFolder) ? Application.StartupPath : pDestFolder, pFile);


            DateTime start = DateTime.Now;
            curPb = pb;
            // A new handler subscription is added on each call to the shared client.
            client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(client_DownloadProgressChanged);
            pb?.InvokeIfNeeded(() => { pb.Maximum = 100; });
            // Blocks until the download ends. Callers run on background tasks, so the form stays
            // responsive, and a failure propagates to OnLaunch's catch.
            client.DownloadFileTaskAsync(httpBasePath + "/launcher/" + pFile, targetFileName).GetAwaiter().GetResult();

            DateTime end = DateTime.Now;
            // Seconds are truncated to whole numbers and raised to at least 1, which avoids
            // division by zero on fast downloads.
            double downloadSeconds = (int)(end - start).TotalSeconds;
            if (downloadSeconds < 1)
                downloadSeconds = 1;

            var fileSize = new FileInfo(targetFileName).Length;

            if (autoUnpack)
            {
                UnpackUpdateZip(targetFileName, "", pb, pl);
            }

            // For example, 10,485,760 bytes in 4 seconds gives 10240 KB / 4 = 2560.
            return (int)Math.Round((float)fileSize / 1024 / (float)downloadSeconds, 0);
        }


        /// <summary>
        /// e.ProgressPercentage is 0 to 100, matching the Maximum set before the download.
        /// </summary>
        private static void client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            curPb?.InvokeIfNeeded(() => { curPb.Value = e.ProgressPercentage; });
        }

        void InitFTP(XElement pConfig)
        {
        }

        //file - полный путь к файлу, куда будет идти скачивание
        public static void ShowProgressFtpDownload(long pFullSize, string pFile, ProgressBar pb, TextBox pSpeed = null)
        {
            // Waits 3 seconds, then once a second reads the file's size. The speed shown is the
            // growth since the previous reading in KB. The bar value is in KB, so its Maximum must
            // also be in KB. The loop stops only when the size equals pFullSize exactly.
            Task t = new Task(() =>
            {
                System.Threading.Thread.Sleep(3000);
                long prevSize = 0;

                while (true)
                {
                    long currFileSize = 0;

                    try
                    {
                        // A file that is missing or unreadable counts as size 0 for that round.
                        currFileSize = new FileInfo(pFile).Length;
                    }
                    catch
                    {
                        currFileSize = 0;
                    }


                    int speed = Convert.ToInt32((currFileSize - prevSize) / 1024);

                    if (pSpeed != null)
                    {
                        pSpeed.InvokeIfNeeded(() => { pSpeed.Text = (speed).ToString() + " Кбайт/сек"; });
                    }

                    prevSize = currFileSize;

                    pb.InvokeIfNeeded(() => { pb.Value = Convert.ToInt32(currFileSize / 1024); });

                    if (currFileSize == pFullSize)
                        break;

                    System.Threading.Thread.Sleep(1000);
                }
            });
            t.Start();
        }

        private static string MakeVPN(XElement xConfig, Label lbl)
        {
            return null;
        }

        /// <summary>
        /// Starts the client with no update and no arguments, using the paths OnLaunch set before
        /// it failed.
        /// </summary>
        private void btnErrorRun_Click(object sender, EventArgs e)
        {
            Process pr = new Process();
            pr.StartInfo.FileName = destPath + plugin_exe;

            pr.Start();
            Application.Exit();
        }

        /// <summary>
        /// Running processes named TIT_Client are killed first so their files can be overwritten.
        /// Only file entries are extracted, with overwrite, and the bar counts extracted files. On
        /// the first error a message names the failing entry and the remaining entries are skipped.
        /// The archive is disposed in every case.
        /// </summary>
        public static void UnpackUpdateZip(string pSourceFile, string pDestPath = "", ProgressBar pb = null, Label pl = null)
        {
            if (pl != null)
                pl.InvokeIfNeeded(() => { pl.Text = "Текущее действие: Распаковка"; });

            foreach (var process in Process.GetProcessesByName("TIT_Client"))
            {
                process.Kill();
            }

            string destPath = string.IsNullOrEmpty(pDestPath) ? Application.StartupPath : pDestPath;

            ZipFile zip = ZipFile.Read(pSourceFile);
            pb?.InvokeIfNeeded(() => { pb.Maximum = zip.Count(f => !f.IsDirectory); });
            ZipEntry currentEntry = null;

            int cntFileProcessed = 0;
            try
            {
                foreach (ZipEntry entry in zip.Where(f => !f.IsDirectory))
                {
                    currentEntry = entry;
                    entry.Extract(destPath, ExtractExistingFileAction.OverwriteSilently);

                    cntFileProcessed++;
                    pb?.InvokeIfNeeded(() => { pb.Value = cntFileProcessed; });
                    // Cleared after each success, so the error message names only the entry being
                    // extracted when the exception occurred.
                    currentEntry = null;
                }
            }
            catch (Exception)
            {
                System.Windows.Forms.MessageBox.Show("Ошбика распаковки файла " + currentEntry?.FileName);
            }
            finally
            {
                zip.Dispose();
            }
        }

        /// <summary>
        /// Base64-decodes the input, decrypts it with a key derived from a passphrase assembled
        /// character by character into a SecureString, and reads the result as text.
        /// </summary>
        public static string Decrypt(string data)
        {
            string s;
            System.Security.SecureString secureString = new System.Security.SecureString();
            secureString.AppendChar('P');
            secureString.AppendChar('L');
            secureString.AppendChar('A');
            secureString.AppendChar('C');
            secureString.AppendChar('E');
            secureString.AppendChar('H');
            secureString.AppendChar('O');
            secureString.AppendChar('L');
            secureString.AppendChar('D');
            secureString.AppendChar('R');
            // Disposing the reader also disposes the CryptoStream from InternalDecrypt and the
            // MemoryStream under it.
            using (StreamReader streamReader = new StreamReader(Updater.InternalDecrypt(Convert.FromBase64String(data), (new System.Net.NetworkCredential(string.Empty, secureString)).Password)))
            {
                s = streamReader.ReadToEnd();
            }

            return s;
        }

        /// <summary>
        /// Returns an open read stream that the caller must dispose. PasswordDeriveBytes yields 16
        /// bytes, a 128-bit key, and the IV is 16 bytes to match Rijndael's 128-bit block.
        /// </summary>
        private static CryptoStream InternalDecrypt(byte[] data, string password)
        {
            Rijndael rijndael = Rijndael.Create();
            ICryptoTransform cryptoTransformer = rijndael.CreateDecryptor((new PasswordDeriveBytes(password, null)).GetBytes(16), new byte[16]);
            var crypt = new CryptoStream(new MemoryStream(data), cryptoTransformer, CryptoStreamMode.Read);
            return crypt;
        }

        /// <summary>
        /// Stops the countdown and disables the other actions, then runs OnLaunch on a task so
        /// downloads do not block the UI thread.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            CancelAutolog = true;
            btnCancelAutoLogin.Enabled = btnForceUpdate.Enabled = btnLogin.Enabled = btnReinstall.Enabled = lblAutoLoginContdown.Visible = false;

            Task t = new Task(() =>
            {
                OnLaunch();
            });
            t.Start();
        }

        /// <summary>
        /// Only stops the countdown and enables the group with the force-update and reinstall
        /// buttons; nothing is launched.
        /// </summary>
        private void btnCancelAutoLogin_Click(object sender, EventArgs e)
        {
            CancelAutolog = true;
            btnCancelAutoLogin.Enabled = lblAutoLoginContdown.Visible = false;
            gbExtraAction.Enabled = true;
        }

        private void btnForceUpdate_Click(object sender, EventArgs e)
        {
            btnLogin.Enabled = btnReinstall.Enabled = btnForceUpdate.Enabled = false;
            Task t = new Task(() =>
            {
                // Forces needUpdate, so at least the incremental archive is downloaded before
                // launching.
                OnLaunch(true);
            });
            t.Start();
        }

        private void btnReinstall_Click(object sender, EventArgs e)
        {
            btnLogin.Enabled = btnReinstall.Enabled = btnForceUpdate.Enabled = false;
            Task t = new Task(() =>
            {
                // Also forces the full archive, after which the application restarts instead of
                // launching.
                OnLaunch(true, true);
            });
            t.Start();
        }
    }
}
