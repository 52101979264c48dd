/*
 * Starts the WinForms application and allows only one running instance per process name. It logs
 * the process name to deployment.log beside the executable, then looks for other processes with
 * the same name. If one exists, it restores that window, brings it to the front and kills the
 * current process. Otherwise it runs frmMain. Any unhandled exception is shown in a message box.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;

namespace WCFDeployer
{
    static class Program
    {
        [DllImport("User32.dll")]
        private static extern IntPtr SetForegroundWindow(int hWnd);

        [DllImport("User32.dll")]
        private static extern IntPtr ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // The handler is registered first so that failures in the later startup steps also
            // reach it.
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Process current = Process.GetCurrentProcess();

            // The result includes the current process itself, so the loop skips it by Id.
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            // The log path comes from the assembly's directory, not the working directory.
            string executingPath = new FileInfo(Assembly.GetExecutingAssembly().Location).DirectoryName;

            Log.LogHelper.LogMessage(executingPath + "\\deployment.log", "process name:" + current.ProcessName);

            foreach (Process process in processes)
            {
                
                if (current.Id != process.Id)//如果不是当前进程
                {
                    // Show command 9 restores a minimized window before it is brought forward.
                    ShowWindow(process.MainWindowHandle, 9);//首先显示进程
                    SetForegroundWindow((int)process.MainWindowHandle);//将进程拿到前台;
                    // Kill ends this process at once, so Application.Run is never reached.
                    current.Kill();
                }
            }

            Application.Run(new frmMain());
        }

        static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var ex = (Exception)e.ExceptionObject;
            // Endpoint-not-found errors from WCF calls get an extra hint to check connectivity.
            if (ex is System.ServiceModel.EndpointNotFoundException)
                MessageBox.Show("Please check your internet connection, " + ex.Message, "error", MessageBoxButtons.OK);
            else
                MessageBox.Show(ex.Message, "error", MessageBoxButtons.OK);

        }
    }
}
