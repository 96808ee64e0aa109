using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SharePoint;
using ScanApp;
using ScanApp.DataModel;
using Xunit;

namespace ScanTests
{
    /// <summary>001: MainForm as Program starts it, against the stand-in server and scanner; dialogs answered as a user would.</summary>
    [Collection("site")]
    public class ScanAppTests : IDisposable
    {
        private static readonly string Scanner = Path.Combine(Path.GetTempPath(), "scanner-" + Guid.NewGuid().ToString("N"));

        static ScanAppTests()
        {
            Directory.CreateDirectory(Scanner);
            File.WriteAllBytes(Path.Combine(Scanner, "1.png"), Site.WordsImage());
            File.WriteAllBytes(Path.Combine(Scanner, "2.png"), Site.WordsImage());
            Environment.SetEnvironmentVariable("TWAIN_SCANNER_DIR", Scanner);
        }

        private static object Get(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        private static void Call(object target, string method)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, new object[] { null, EventArgs.Empty });
        }

        /// <summary>Runs the action; each dialog that opens meanwhile gets the next answer. Returns the message boxes' texts.</summary>
        private static List<string> Answer(Action action, params Action<Form>[] answers)
        {
            var messages = new List<string>();
            int next = 0;
            Form last = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal);
                if (dialog == null || dialog == last || next == answers.Length) return;
                last = dialog;
                PropertyInfo text = dialog.GetType().GetProperty("UIAMessage", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null) messages.Add((string)text.GetValue(dialog));
                Action<Form> answer = answers[next++];
                dialog.BeginInvoke((Action)(() => answer(dialog)));
            };
            timer.Start();
            try { action(); }
            finally { timer.Stop(); }
            Assert.Equal(answers.Length, next);
            return messages;
        }

        private static void Close(Form messageBox) { messageBox.DialogResult = DialogResult.OK; }

        private static Action<Form> Credentials(string login, string password)
        {
            return form =>
            {
                var passwordForm = (PasswordForm)form;
                passwordForm.loginTextBox.Text = login;
                passwordForm.passwordTextBox.Text = password;
                passwordForm.OkButton.PerformClick();
            };
        }

        /// <summary>MainForm as Program starts it, signed in as a new user through the credentials dialog.</summary>
        private static MainForm Start(string user)
        {
            var form = new MainForm();
            form.HideInTrayMainForm();
            form.ShowOrHideTrayIcon();
            Answer(() => Call(form, "timer_Tick"), Credentials(user, "secret"));
            return form;
        }

        private static int QueueTask(string user, SPList library, string rootFolder)
        {
            string body = Uri.EscapeDataString("SiteUrl=" + Site.Url + "&ListId=" + (library == null ? Guid.NewGuid() : library.ID) + "&RootFolder=" + rootFolder);
            Site.Admin("additem", "ScanTasks", user, "Body=" + body);
            return SiteStore.State.Lists.First(l => l.Title == "ScanTasks").LastItemId;
        }

        private static object Task(int id, string field) { return Site.List("ScanTasks").GetItemById(id)[field]; }

        private static string PdfText(string serverRelativeUrl)
        {
            string pdf = Path.GetTempFileName();
            using (var client = new System.Net.WebClient()) client.DownloadFile(new Uri(new Uri(Site.Url), serverRelativeUrl), pdf);
            var info = new ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process process = Process.Start(info)) return process.StandardOutput.ReadToEnd();
        }

        private static void Save(MainForm form, string name, params Action<Form>[] more)
        {
            Answer(() => Call(form, "savePdfButton_Click"), new Action<Form>[] { f => { ((FileNameForm)f).NameFileTextBox.Text = name; ((FileNameForm)f).btOk.PerformClick(); } }.Concat(more).ToArray());
        }

        [Fact]
        public void CredentialsDialogChecksItsInputAndTickClaimsTheNewestQueuedTask()
        {
            var form = new MainForm();
            form.HideInTrayMainForm();
            form.ShowOrHideTrayIcon();
            string user = "CORP\\u" + Guid.NewGuid().ToString("N").Substring(0, 6);
            List<string> messages = Answer(() => Call(form, "timer_Tick"),
                Credentials("", "x"), Close, Credentials("user", "x"), Close, Credentials(user, ""), Close, Credentials(user, "secret"));
            Assert.Contains("введите логин", messages[0]);
            Assert.Contains("без домена", messages[1]);
            Assert.Contains("введите пароль", messages[2]);
            Assert.True(((Timer)Get(form, "timer")).Enabled);
            Assert.True(form.Enabled);

            Call(form, "timer_Tick");
            Assert.Equal(System.Drawing.Color.Red, ((Button)Get(form, "savePdfButton")).BackColor);

            QueueTask(user, null, "null");
            int newest = QueueTask(user, Site.List("Documents"), "null");
            Call(form, "timer_Tick");
            Assert.Equal(newest, Get(form, "availableTaskId"));
            Assert.Equal("В работе", Task(newest, "TaskStatus"));
            Assert.Equal("В очереди", Task(newest - 1, "TaskStatus"));
            Assert.Equal(System.Drawing.Color.MediumSeaGreen, ((Button)Get(form, "savePdfButton")).BackColor);
            Assert.True(form.Visible);
            Assert.False(((Timer)Get(form, "timer")).Enabled);
        }

        [Fact]
        public void StartWithoutTheIntervalSettingShowsTheErrorAndStillTakesPages()
        {
            // Mono's configuration system keeps the settings it read in its one Configuration.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            KeyValueConfigurationCollection settings = ((Configuration)Get(system, "cfg")).AppSettings.Settings;
            string interval = settings["CheckTimeInterval_InSeconds"].Value;
            settings.Remove("CheckTimeInterval_InSeconds");
            MainForm form = null;
            List<string> messages;
            try { messages = Answer(() => form = new MainForm(), Close); }
            finally { settings.Add("CheckTimeInterval_InSeconds", interval); }
            Assert.Contains("Interval", messages[0]);

            Call(form, "clear_Click");
            Call(form, "scan_Click");
            Assert.Single(((DocumentModel)Get(form, "documentModel")).Pages);
            Assert.Equal(1, ((Control)Get(form, "documentViewer")).Controls.Count);
        }

        [Fact]
        public void PagesAreScannedAddedFromFileClearedAndSavedAsSearchablePdf()
        {
            string user = "CORP\\s" + Guid.NewGuid().ToString("N").Substring(0, 6);
            MainForm form = Start(user);
            SPList library = Site.NewLibrary();
            string column = library.Fields.Add("Содержание документа", SPFieldType.Note, false);
            int task = QueueTask(user, library, library.RootFolder.ServerRelativeUrl + "/Сканы");
            Call(form, "timer_Tick");
            var model = (DocumentModel)Get(form, "documentModel");
            var viewer = (Control)Get(form, "documentViewer");

            ((CheckBox)Get(form, "useAdfCheckBox")).Checked = true;
            Call(form, "scan_Click");
            Assert.Equal(2, model.Pages.Length);
            Assert.Equal(2, viewer.Controls.Count);
            Answer(() => Call(form, "addFromFileButton_Click"), dialog =>
            {
                ComboBox name = AllControls(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                name.Text = Path.Combine(Scanner, "1.png");
                AllControls(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open").PerformClick();
            });
            Assert.Equal(3, model.Pages.Length);
            Call(form, "clear_Click");
            Assert.Empty(model.Pages);
            Assert.Equal(0, viewer.Controls.Count);

            ((CheckBox)Get(form, "useAdfCheckBox")).Checked = false;
            Call(form, "scan_Click");
            Assert.Single(model.Pages);
            Save(form, "Скан договора");
            Assert.False(form.Visible);
            Assert.True(((NotifyIcon)Get(form, "notifyIcon")).Visible);

            string fileRef = library.RootFolder.ServerRelativeUrl + "/Сканы/Скан договора.pdf";
            Assert.Contains("Договор", PdfText(fileRef));
            Assert.Contains("Договор", (string)library.GetItemById(1)[column]);
            Assert.Equal("Выполнена", Task(task, "TaskStatus"));
            Assert.Empty(model.Pages);

            // With recognition switched off the PDF has no text.
            task = QueueTask(user, library, "null");
            Call(form, "timer_Tick");
            Call(form, "textRecognitionDisabledMainMenuItem_Click");
            Call(form, "scan_Click");
            Save(form, "Без текста");
            Assert.Equal("", PdfText(library.RootFolder.ServerRelativeUrl + "/Без текста.pdf").Trim());
            Assert.Equal("Выполнена", Task(task, "TaskStatus"));
        }

        [Fact]
        public void FailedUploadAndExitMarkTheTaskFailed()
        {
            string user = "CORP\\f" + Guid.NewGuid().ToString("N").Substring(0, 6);
            MainForm form = Start(user);
            int task = QueueTask(user, null, "null");
            Call(form, "timer_Tick");
            Call(form, "scan_Click");
            Answer(() => Call(form, "savePdfButton_Click"),
                f => { ((FileNameForm)f).NameFileTextBox.Text = "x"; ((FileNameForm)f).btOk.PerformClick(); }, Close);
            Assert.Equal("Ошибка", Task(task, "TaskStatus"));
            Assert.Contains("List does not exist", (string)Task(task, "ErrorDescription"));

            task = QueueTask(user, Site.List("Documents"), "null");
            Call(form, "timer_Tick");
            form.WindowState = FormWindowState.Minimized;
            Answer(() => Call(form, "ExitToolStripMenuItemClick"), box => box.DialogResult = DialogResult.Yes);
            Assert.False(((NotifyIcon)Get(form, "notifyIcon")).Visible);
            Assert.Equal("Ошибка", Task(task, "TaskStatus"));
            Assert.Contains("было закрыто", (string)Task(task, "ErrorDescription"));
        }

        [Fact]
        public void TickThatFailsInTheTrayKeepsTheErrorForTheTrayMenu()
        {
            MainForm form = Start("CORP\\t" + Guid.NewGuid().ToString("N").Substring(0, 6));
            // The server is gone: nothing listens on port 1.
            object connector = Get(form, "spConnector");
            connector.GetType().GetField("siteUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(connector, "http://127.0.0.1:1/sites/scan");

            // No message box opens, so the one answer is never used.
            Assert.Throws<Xunit.Sdk.EqualException>(() => Answer(() => Call(form, "timer_Tick"), Close));
            Assert.IsType<System.Net.WebException>(Get(form, "exception"));
            Assert.True(((ToolStripMenuItem)Get(form, "errorToolStripMenuItem")).Available);

            // "Ошибка" in the tray menu shows the window and the error.
            List<string> messages = Answer(() => Call(form, "ErrorToolStripMenuItem_Click"), Close);
            Assert.Contains("WebException", messages[0]);
            Assert.True(form.Visible);
        }

        /// <summary>ShowMainForm finds the form by name, so no test leaves its MainForm open for the next.</summary>
        public void Dispose()
        {
            foreach (MainForm form in Application.OpenForms.OfType<MainForm>().ToList()) form.Dispose();
        }

        private static IEnumerable<Control> AllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control inner in AllControls(child)) yield return inner;
            }
        }
    }
}
