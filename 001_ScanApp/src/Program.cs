/*
 * Starts the tray application. It hooks a last-chance handler for unhandled exceptions, applies
 * log4net's basic configuration, creates the main form hidden in the tray, and runs a message loop
 * with no main form attached.
 */
namespace ScanApp
{
    using log4net;
    using log4net.Config;
    using System.Windows.Forms;
    using System;

    internal static class Program
    {
        private static ILog log = LogManager.GetLogger(typeof(Program));

        [STAThread]
        private static void Main() {
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(Program.CurrentDomain_UnhandledException);
            BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            MainForm mainForm = new MainForm();
            mainForm.HideInTrayMainForm();
            mainForm.ShowOrHideTrayIcon();
            mainForm.FormClosed += new FormClosedEventHandler(Program.MainForm_FormClosed);
            // Run without a form does not end when a window closes, so the FormClosed handler
            // calls Application.Exit to stop the loop.
            Application.Run();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e) {
            Exception ex = (Exception) e.ExceptionObject;
            MessageBox.Show(ex.ToString());
            Application.Exit();
        }

        private static void MainForm_FormClosed(object sender, FormClosedEventArgs e) {
            Application.Exit();
        }
    }
}
