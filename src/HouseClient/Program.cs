/*
 * Starts the desktop client. It registers global exception handlers, stops early when run from the
 * temp folder or with a "ppapi" argument, and may set a compatibility-layer registry value. It
 * then creates the login form, runs the update check and starts the message loop with the login
 * form. During the update check, the modal CheckUpgradeFrom dialog blocks Run while UpdaterManager
 * calls CheckUpdater back. CheckUpdater either launches the updater and exits the process, or
 * closes the dialog so Run continues. The static checkUpgradeFrom field is the state Updater and
 * CheckUpdater share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using HouseClient.Updater;
using System.Runtime.InteropServices;
using HouseCommon;
using System.Text;
using Microsoft.Win32;
using System.Diagnostics;
using System.Threading;

namespace HouseClient
{
    public static class Program
    {
        /// <summary>
        /// Set by Updater just before ShowDialog; CheckUpdater closes this dialog through Invoke,
        /// and does nothing to it while the field is still null.
        /// </summary>
        static CheckUpgradeFrom checkUpgradeFrom = null;
        /// <summary>
        /// Created before Updater runs and later passed to Application.Run as the main form.
        /// </summary>
        static ClientLoginForm clientLoginForm = null;

        private const int WS_SHOWNORMAL = 1;
        /// <summary>
        /// 可实现窗口恢复
        /// </summary>
        private const int SW_RESTORE = 5;
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll ", SetLastError = true)]
        private static extern void SwitchToThisWindow(IntPtr hWnd, bool fAltTab);

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Run(args);
        }

        static MethodInvoker checkUpgradeFormClose;

        public static void Run(string[] args)
        {
            // Registered first so that exceptions thrown during the startup checks and the update
            // dialog also reach the error form.
            System.Windows.Forms.Application.ThreadException +=  ApplicationThreadException;
            AppDomain.CurrentDomain.UnhandledException += CurrentDomainUnhandledException;

            // WinForms throws InvalidOperationException if this is called after the first window
            // is created, so it must come before any form below.
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

            // When Esc returns true the process ends here without showing the login form.
            if (Esc(args))
            {
                return;
            }
            
            CheckWindowsVersion();

            clientLoginForm = new ClientLoginForm();

            // May block on the modal update dialog; if an update is needed the process exits
            // inside CheckUpdater and Application.Run is never reached.
            Updater(args);

            System.Windows.Forms.Application.Run(clientLoginForm);
        }

        /// <summary>
        /// Returns true in two cases: the application path starts with the temp path
        /// (case-insensitive), where it shows a message asking the user to extract first; or the
        /// first argument contains "ppapi" in any case, where it returns silently.
        /// </summary>
        private static bool Esc(string[] args)
        {
            string tpdic = Path.GetTempPath();
            if (CityManager.CurrentPath.StartsWith(tpdic, StringComparison.InvariantCultureIgnoreCase))
            {
                MessageBox.Show("单多多不允许在压缩包中运行，请点右键解压缩后使用"
                    , "提示消息"
                    , System.Windows.Forms.MessageBoxButtons.OK
                    , System.Windows.Forms.MessageBoxIcon.Information);
                return true;
            }
            // Null, empty or blank-first arguments fall through to false.
            if (args != null && args.Length > 0 && !string.IsNullOrEmpty(args[0]))
            {
                if (args[0].ToLower().Contains("ppapi"))
                {
                    return true;
                }
            }
            return false;
        }

        private static void CheckWindowsVersion()
        {
            System.OperatingSystem os = System.Environment.OSVersion;
            // Only major version 6 and above get the registry entry; any registry failure is
            // swallowed so startup continues.
            if (os.Version.Major >= 6)
            {
                try
                {
                    SetRunInWinXP(Application.ExecutablePath, os.Version.Minor);
                }
                catch
                { }
            }
        }

        /// <summary>
        /// Stores the value under the full executable path as value name, and writes only when the
        /// stored value is missing or differs, so repeated starts do not rewrite it. Minor versions
        /// 0 and 1 select the first string, and 2 and above select the second.
        /// </summary>
        public static void SetRunInWinXP(string EXEName, int minVer)
        {
            RegistryKey rkey = Registry.CurrentUser.OpenSubKey(@"SoftWare\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers", true);
            // When the CurrentUser key cannot be opened, the same subkey under LocalMachine is
            // created or opened instead; an exception there is caught by CheckWindowsVersion.
            if (rkey == null)
                rkey = Registry.LocalMachine.CreateSubKey(@"SoftWare\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers");
            string ver = minVer < 2 ? "WINXPSP2" : "~ WINXPSP2";
            if (rkey.GetValue(EXEName) == null || (rkey.GetValue(EXEName).ToString() != ver))
            {
                rkey.SetValue(EXEName, ver);
            }
        }

        private static Dictionary<string, string> LoadConfig(string path)
        {
            string[] lines = File.ReadAllLines(path, Encoding.UTF8);
            var valDic = new Dictionary<string, string>();
            foreach (var line in lines)
            {
                if (string.IsNullOrEmpty(line.Trim())) continue;

                string temp = line.Trim();

                int index = temp.IndexOf("=");

                if (index > 0)
                {
                    string key = temp.Substring(0, index);
                    string val = temp.Substring(index + 1);
                    if (val == "-1")
                    {
                        valDic.Remove(key);
                    }
                    else
                    {
                        valDic[key] = val;
                    }
                }
            }
            return valDic;
        }

        private static void Updater(string[] updateArgs)
        {
            // If this marker file exists, the update check is skipped entirely and
            // ZalvavanHost.Init runs instead.
            if (File.Exists(Path.Combine(CityManager.CurrentPath, "notupgrade.txt")))
            {
                ZalvavanHost.Init();
                return;
            }

            // The check runs only with no arguments; with arguments neither the check nor
            // ZalvavanHost.Init runs.
            if (updateArgs == null || updateArgs.Length == 0)
            {
                UpdaterManager.StartUpdater(CheckUpdater);
                checkUpgradeFrom = new CheckUpgradeFrom();
                // Blocks until CheckUpdater sets DialogResult on this dialog.
                checkUpgradeFrom.ShowDialog();
            }
        }

        /// <summary>
        /// Update callback. When true, it starts the updater and ends the process with exit code 0.
        /// When false, it hides the dialog and sets DialogResult to OK, which ends ShowDialog.
        /// Exceptions are logged, not rethrown.
        /// </summary>
        public static void CheckUpdater(bool needUpgrade)
        {
            try
            {
                LogManager.Error("CheckUpdater start...");
                Thread.Sleep(1000);
                if (needUpgrade)
                {
                    LogManager.Error("CheckUpdater needUpgrade.");
                    UpdaterManager.StartUpdater();
                    Environment.Exit(0);
                }
                else
                {
                    LogManager.Error("CheckUpdater no needUpgrade.");

                    if (checkUpgradeFrom != null)
                    {
                        // Invoke runs the delegate on the dialog's UI thread; setting DialogResult
                        // on a modal form closes it.
                        checkUpgradeFrom.Invoke(new MethodInvoker(delegate()
                        {
                            checkUpgradeFrom.Visible = false;
                            checkUpgradeFrom.DialogResult = DialogResult.OK;
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.Error("Program.CheckUpdater error", ex);
            }
        }

        private static void HandleRunningInstance(Process instance)
        {
            SetForegroundWindow(instance.MainWindowHandle);
        }

        private static void ApplicationThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // ThreadAbortException is ignored so that aborted threads do not pop up the error
            // form.
            if (!(e.Exception is System.Threading.ThreadAbortException))
            {
                HandleException(e.Exception);
            }
        }

        private static void CurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            if (!(e.ExceptionObject is System.Threading.ThreadAbortException))
            {
                HandleException((Exception)e.ExceptionObject);
            }
        }

        private static void HandleException(Exception e)
        {
            // Shown modally and disposed after the user closes it.
            using (var errorform = new ErrorForm())
            {
                errorform.SetException(e);
                errorform.ShowDialog();
            }
        }

        /// <summary>        
        /// 参数title传入窗体标题         
        /// </summary>        
        /// <param name="title"></param>        
        public static void ShowWindowForAnycase(string title)
        {
            // FindWindow matches the exact window title; when no window matches, hwnd is
            // IntPtr.Zero.
            IntPtr hwnd = FindWindow(null, title);
            // Restores the window first, then switches to it so it comes to the front.
            ShowWindow(hwnd, SW_RESTORE);
            SwitchToThisWindow(hwnd, true);
        }
    }
}
