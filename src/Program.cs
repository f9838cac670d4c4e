/*
 * Starts a single-instance WinForms client: a second launch only signals the running copy and
 * brings its window forward, while the first launch prepares the machine and then shows FrmMain.
 * The first launch keeps a startup-folder shortcut pointing at this executable, reads the
 * scanner-mouse install path from the registry and starts that program, then loads the config
 * file. It then checks the server's update manifest, which can hand control to the updater
 * executable and end Main, or start a background download scheduler. Finally it registers the
 * custom CEF scheme, initializes Cef, probes the API to choose https or http, and runs the main
 * form until it closes.
 */
namespace MELLETRA
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Security;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Windows.Forms;
    using BKB.Utility;
    using CefSharp;
    using CefSharp.WinForms;
    using IWshRuntimeLibrary;
    using RestSharp;
    using MELLETRA.Entity;
    using MELLETRA.Profiles;
    using MELLETRA.Resources;
    using MELLETRA.SchemeHandler;
    using MELLETRA.Update;
    using MELLETRA.Utility;
    using MELLETRA.View;

    internal static class Program
    {
        /// <summary>
        /// Win32 values sent to the existing instance's window so it is maximized and not only
        /// restored.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_MAXIMIZE = 0xf030;
        /// <summary>
        /// Named, auto-reset event that is shared across processes; whether this process created it
        /// decides between the first-instance and second-instance paths in Main.
        /// </summary>
        public static EventWaitHandle ProgramStarted;
        [DllImport("user32.dll", EntryPoint="FindWindow", SetLastError=true)]
        private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        /// <summary>
        /// Read by CurrentDomain_UnhandledException; Main sets it to true before anything else and
        /// the shown code never clears it.
        /// </summary>
        private static bool glExitApp;
        [DllImport("user32.dll", CharSet=CharSet.Auto, SetLastError=true)]
        private static extern int SendMessage(IntPtr hwnd, uint wMsg, int wParam, int lParam);
        /// <summary>
        /// Returns the target of an existing .lnk file, or an empty string when the file is
        /// missing, so a missing shortcut never equals the executable path and gets recreated.
        /// </summary>
        private static string GetShortcutLocationPath(string shortcutPath)
        {
            if (!System.IO.File.Exists(shortcutPath))
            {
                return "";
            }
            return ((IWshShortcut) new WshShell().CreateShortcut(shortcutPath)).TargetPath;
        }

        /// <summary>
        /// Logs the exception type, the terminating flag and the full exception text, then waits in
        /// two-second steps until glExitApp is true.
        /// </summary>
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            NLogHelper.Error("CurrentDomain_UnhandledException : {0}", e.ExceptionObject.GetType());
            NLogHelper.Error("IsTerminating : " + e.IsTerminating.ToString());
            NLogHelper.Error(e.ExceptionObject.ToString());
            // Because Main sets glExitApp first, this loop normally returns on its first check and
            // never sleeps.
            while (true)
            {
                if (glExitApp)
                {
                    NLogHelper.Info("ExitApp");
                    return;
                }
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// The STA thread is required by WinForms and by the COM WshShell objects that Main
        /// creates.
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            // Makes exceptions on the UI thread go to Application_ThreadException instead of the
            // AppDomain handler.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            glExitApp = true;
            bool createdNew = false;
            // createdNew comes back false when another process already holds an event with this
            // name, meaning an instance is running.
            ProgramStarted = new EventWaitHandle(false, EventResetMode.AutoReset, Messages.BKB_KBKStartEvent, out createdNew);
            if (!createdNew)
            {
                // Setting the auto-reset event releases at most one waiter in the running
                // instance; this process then only touches that instance's window and exits.
                ProgramStarted.Set();
                // Finds the running window by its exact title and a null class name; the restore
                // and maximize calls after it use that handle without checking it.
                IntPtr hwnd = FindWindow(null, "    渡学课课练");
                ShowWindow(hwnd, SW_RESTORE);
                SendMessage(hwnd, WM_SYSCOMMAND, SC_MAXIMIZE, 0);
                SetForegroundWindow(hwnd);
            }
            else
            {
                try
                {
                    // Failures while creating the shortcut are logged and startup goes on, so a
                    // read-only startup folder does not block launch.
                    string shortcutPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), Messages.BKB_Startup);
                    // The shortcut is rewritten only when its target differs from this executable,
                    // compared ignoring case, for example after the program folder moves.
                    if (!Assembly.GetExecutingAssembly().Location.Equals(GetShortcutLocationPath(shortcutPath), StringComparison.CurrentCultureIgnoreCase))
                    {
                        WshShell shell = new WshShell();
                        IWshShortcut shortcut = (IWshShortcut) shell.CreateShortcut(shortcutPath);
                        shortcut.TargetPath = Assembly.GetExecutingAssembly().Location;
                        shortcut.WorkingDirectory = Environment.CurrentDirectory;
                        // WindowStyle 1 opens the program in a normal window when it is started
                        // from the shortcut.
                        shortcut.WindowStyle = 1;
                        shortcut.IconLocation = System.IO.Path.Combine(Environment.CurrentDirectory, Messages.BKB_Icon);
                        shortcut.Save();
                    }
                }
                catch (Exception exception)
                {
                    NLogHelper.Error(exception.Message);
                }
                string mouseinstallpath = null;
                // Pointer size tells whether this process runs as 64-bit or 32-bit, which selects
                // the registry location holding the scanner-mouse install data.
                if (IntPtr.Size == 8)
                {
                    mouseinstallpath = RegistryKeys.MouseInstall64bitPath;
                }
                else if (IntPtr.Size == 4)
                {
                    mouseinstallpath = RegistryKeys.MouseInstall32bitPath;
                }
                string path = null;
                try
                {
                    // The same registry entry also supplies GlobalConfig.ScanImageDirectory; if
                    // the key cannot be read, both stay unset and the launch step below is
                    // skipped.
                    using (RegistryHandle handle = new RegistryHandle(mouseinstallpath))
                    {
                        path = handle.GetRegistrySubValueBy(Messages.ScannerMouse_MouseInstallPath);
                        GlobalConfig.ScanImageDirectory = handle.GetRegistrySubValueBy(Messages.ScannerMouse_ImageName);
                    }
                }
                catch (Exception exception)
                {
                    NLogHelper.Error(exception.Message);
                }
                try
                {
                    // Starts the scanner-mouse program only when no process with that name runs
                    // and the path from the registry exists.
                    if ((Process.GetProcessesByName(Messages.BKB_ScannerMouse).Length == 0) && (!string.IsNullOrEmpty(path) && System.IO.File.Exists(path)))
                    {
                        Process.Start(path);
                    }
                }
                catch (Exception exception)
                {
                    NLogHelper.Error(exception.Message);
                }
                // The config file is looked up in the current working directory, not in the
                // executable's folder.
                string sCfgFullName = System.IO.Path.Combine(Environment.CurrentDirectory, Config.MELLETRA_Config);
                if (!System.IO.File.Exists(sCfgFullName))
                {
                    MessageBox.Show(Messages.BKB_LoseFile, Messages.BKB_MSGNotify, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    NLogHelper.Error(string.Format(Messages.BKB_LoseBKBcfg, sCfgFullName));
                }
                else
                {
                    XmlHelper.ReadBKBXML(sCfgFullName);
                    // RestApiHost, Version and UpApp must all be present; otherwise the user is
                    // told a file is missing and Main ends without showing the UI.
                    if (string.IsNullOrEmpty(GlobalConfig.RestApiHost) || (string.IsNullOrEmpty(GlobalConfig.Version) || string.IsNullOrEmpty(GlobalConfig.UpApp)))
                    {
                        MessageBox.Show(Messages.BKB_LoseFile, Messages.BKB_MSGNotify, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        NLogHelper.Error(string.Format(Messages.BKB_UnloadBKBcfg, sCfgFullName));
                    }
                    else
                    {
                        try
                        {
                            // Every step of the update check sits inside one try block, so a bad
                            // manifest or an unreadable version only gets logged and startup
                            // continues.
                            AutoUpdaterConfig.App = XmlHelper.ReadServerXML(GlobalConfig.Upgrade);
                            // UpMD5 and UpUrl describe a newer updater executable; when they are
                            // present, the updater is checked before the main package.
                            if ((AutoUpdaterConfig.App != null) && (!string.IsNullOrEmpty(AutoUpdaterConfig.App.UpMD5) && !string.IsNullOrEmpty(AutoUpdaterConfig.App.UpUrl)))
                            {
                                // The local updater's version is read from the file's version
                                // resource, so the UpApp file must exist in the working directory.
                                GlobalConfig.UpgradeAppVersion = FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(Environment.CurrentDirectory, GlobalConfig.UpApp)).FileVersion;
                                // When the updater is outdated, only UpUpdaterScheduler starts and
                                // the main package check is skipped for this run.
                                if (!string.IsNullOrEmpty(AutoUpdaterConfig.App.UpVersion) && (StringVersionHelper.StringToLong(GlobalConfig.UpgradeAppVersion) < StringVersionHelper.StringToLong(AutoUpdaterConfig.App.UpVersion)))
                                {
                                    UpUpdaterScheduler.Start();
                                }
                                else if (!string.IsNullOrEmpty(AutoUpdaterConfig.App.Version) && (!string.IsNullOrEmpty(AutoUpdaterConfig.App.MD5) && !string.IsNullOrEmpty(AutoUpdaterConfig.App.Url)))
                                {
                                    // a.zip in the working directory is the main update package,
                                    // probably left by an earlier download.
                                    AutoUpdaterConfig.ZipFileName = string.Format("{0}/a.zip", Environment.CurrentDirectory);
                                    if (System.IO.File.Exists(AutoUpdaterConfig.ZipFileName))
                                    {
                                        // The zip is installed only when the server version is
                                        // newer than GlobalConfig.Version and its MD5 matches the
                                        // manifest; for example, a local version of 1.0 against
                                        // 1.1 with a matching hash launches UpApp.
                                        if ((StringVersionHelper.StringToLong(GlobalConfig.Version) < StringVersionHelper.StringToLong(AutoUpdaterConfig.App.Version)) && (AutoUpdaterConfig.App.MD5 == MD5Helper.GetMD5HashFromFile(AutoUpdaterConfig.ZipFileName)))
                                        {
                                            // Returning here ends Main before Cef or the form is
                                            // created, leaving the updater to replace the files.
                                            Process.Start(GlobalConfig.UpApp);
                                            return;
                                        }
                                        // Any zip that fails either check is deleted, whether it
                                        // is stale, corrupt or already installed, and
                                        // UpBKBScheduler is started again.
                                        try
                                        {
                                            System.IO.File.Delete(AutoUpdaterConfig.ZipFileName);
                                        }
                                        catch (Exception exception)
                                        {
                                            NLogHelper.Error(exception.Message);
                                        }
                                        UpBKBScheduler.Start();
                                    }
                                    else if (StringVersionHelper.StringToLong(GlobalConfig.Version) < StringVersionHelper.StringToLong(AutoUpdaterConfig.App.Version))
                                    {
                                        UpBKBScheduler.Start();
                                    }
                                }
                            }
                            else if ((AutoUpdaterConfig.App != null) && ((!string.IsNullOrEmpty(AutoUpdaterConfig.App.Version) && !string.IsNullOrEmpty(AutoUpdaterConfig.App.MD5)) && !string.IsNullOrEmpty(AutoUpdaterConfig.App.Url)))
                            {
                                // This branch repeats the main package check above for a manifest
                                // that has no updater section.
                                AutoUpdaterConfig.ZipFileName = string.Format("{0}/a.zip", Environment.CurrentDirectory);
                                if (System.IO.File.Exists(AutoUpdaterConfig.ZipFileName))
                                {
                                    if ((StringVersionHelper.StringToLong(GlobalConfig.Version) < StringVersionHelper.StringToLong(AutoUpdaterConfig.App.Version)) && (AutoUpdaterConfig.App.MD5 == MD5Helper.GetMD5HashFromFile(AutoUpdaterConfig.ZipFileName)))
                                    {
                                        Process.Start(GlobalConfig.UpApp);
                                        return;
                                    }
                                    try
                                    {
                                        System.IO.File.Delete(AutoUpdaterConfig.ZipFileName);
                                    }
                                    catch (Exception exception)
                                    {
                                        NLogHelper.Error(exception.Message);
                                    }
                                    UpBKBScheduler.Start();
                                }
                                else if (StringVersionHelper.StringToLong(GlobalConfig.Version) < StringVersionHelper.StringToLong(AutoUpdaterConfig.App.Version))
                                {
                                    UpBKBScheduler.Start();
                                }
                            }
                        }
                        catch (Exception exception)
                        {
                            NLogHelper.Error(exception.Message);
                        }
                        // Captured by the callback below; it is set once any TLS handshake in this
                        // process reports a certificate policy error, and it never goes back to
                        // false.
                        bool certificateRejected = false;
                        // Accepts a certificate only when there are no policy errors at all, so an
                        // untrusted or mismatched certificate makes the HTTPS probe fail.
                        ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
                            certificateRejected |= sslPolicyErrors != SslPolicyErrors.None;
                            return sslPolicyErrors == SslPolicyErrors.None;
                        };
                        // The custom scheme has to be registered in the settings before
                        // Cef.Initialize, because schemes cannot be added after initialization.
                        CefSettings settings = new CefSettings();
                        CefCustomScheme scheme = new CefCustomScheme {
                            SchemeName = SchemeHandlerFactory.SchemeName,
                            SchemeHandlerFactory = new SchemeHandlerFactory()
                        };
                        settings.RegisterScheme(scheme);
                        CefSharp.Cef.Initialize(settings);
                        // https is the default; it falls to http when the test endpoint returns a
                        // failure result or the request throws.
                        string protocol = "https";
                        try
                        {
                            RestRequest req = new RestRequest("api/v1/test/testapi", Method.GET);
                            if (!RestHelper.Instance.Execute<BaseEntity<string>>(req, 0).IsSuccess)
                            {
                                protocol = "http";
                            }
                        }
                        catch (Exception)
                        {
                            protocol = "http";
                        }
                        // http only for a server that does not speak https: a refused certificate keeps https,
                        // so the traffic and the token never go out in plain text to whoever presented it
                        Global.ServerHost = Global.ServerHost.Replace("https", certificateRejected ? "https" : protocol);
                        // Only the first command-line argument goes to FrmMain, and it is an empty
                        // string when there is none.
                        string arg = "";
                        if (args.Length > 0)
                        {
                            arg = args[0];
                        }
                        // Blocks until the main form closes; the update schedulers started above
                        // run during this time.
                        Application.Run(new FrmMain(arg));
                        // Exits the process explicitly after the form closes, which also ends any
                        // threads still running.
                        Environment.Exit(Environment.ExitCode);
                    }
                }
            }
        }

        /// <summary>
        /// UI-thread exceptions are logged with their type, the current time and the stack trace,
        /// and the application keeps running.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            NLogHelper.Error("CurrentDomain_UnhandledException : {0}", e.Exception.GetType());
            NLogHelper.Error("IsTerminating : " + DateTime.Now.ToString());
            NLogHelper.Error(e.Exception.StackTrace);
        }

        [DllImport("user32.dll", CharSet=CharSet.Auto)]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        [DllImport("user32.dll", EntryPoint="SetForegroundWindow", SetLastError=true)]
        private static extern void SetForegroundWindow(IntPtr hwnd);

        /// <summary>
        /// ShowWindow command that restores a minimized window before it is maximized.
        /// </summary>
        public const int SW_RESTORE = 9;
    }
}
