/*
 * Lets a user build a document from TWAIN scans or image files, run Tesseract OCR on it, and
 * upload it as a PDF to a SharePoint library for a pending scan task. A WinForms timer polls
 * SPConnector for a task. When it claims one, it shows the form, turns the save button green and
 * pauses polling. Polling restarts after the upload succeeds or fails. availableTaskId is the
 * state that ties polling, saving and closing together. InformUserAboutException reports errors as
 * a message box or a tray balloon; on an authorisation failure it opens the password dialog
 * instead, whose OK sets credentials and resumes polling.
 */
using System;
using System.IO;
using System.Net;
using System.Configuration;
using System.Windows.Forms;
using System.Drawing;
using Microsoft.SharePoint.Client;
using ScanApp.DataModel;
using SharePointScan.BL;
using PdfSharp.Pdf;
using OCR.TesseractWrapper;
using TwainDotNet;
using TwainDotNet.TwainNative;
using Application = System.Windows.Forms.Application;
using Form = System.Windows.Forms.Form;

namespace ScanApp
{
    public partial class MainForm : Form
    {
        #region Fields

        private ScanSettings _settings;
        private static AreaSettings AreaSettings = new AreaSettings(Units.Centimeters, 0.1f, 5.7f, 2.6999998f, 8.299999f);

        /// <summary>
        /// Stays null when the constructor's TwainException is caught; the scan and source buttons
        /// are then disabled so their handlers cannot reach it.
        /// </summary>
        private DocumentScanner _scanner;
        private DocumentModel documentModel;
        private FileNameForm fileNameForm;
        private PasswordForm passwordForm;

        private SPConnector spConnector;
        private String spSiteUrl;
        /// <summary>
        /// The task claimed by the last successful timer tick, or SPConnector.NotExistedTaskId when
        /// none is held; saving is refused and closing reports nothing while it holds that value.
        /// </summary>
        private int availableTaskId;
        /// <summary>
        /// Last exception reported while the form was in the tray; it is shown again when the form
        /// is opened from the tray, and cleared once a message box has shown an error.
        /// </summary>
        private Exception exception;
        /// <summary>
        /// Starts true to match the designer, where only the "disable recognition" menu item is
        /// visible.
        /// </summary>
        private Boolean textRecognitionEnabled;

        #endregion

        #region Constructors

        public MainForm()
        {
            try
            {
                InitializeComponent();

                // A TwainException here only disables scanning, so the form still works with
                // images loaded from files.
                try
                {
                    _scanner = new DocumentScanner(this);
                    _scanner.ScanStarting += _scanner_ScanStarting;
                    _scanner.ScanCompleted += _scanner_ScanCompleted;
                    _scanner.ScanError += _scanner_ScanError;
                }
                catch (TwainException)
                {
                    selectSource.Enabled = false;
                    scan.Enabled = false;
                }

                textRecognitionEnabled = true;

                documentModel = new DocumentModel();
                documentViewer.Document = documentModel;

                spSiteUrl = ConfigurationManager.AppSettings["SiteUrl"];
                spConnector = new SPConnector(spSiteUrl);
                // The setting is in seconds and Interval is in milliseconds, so 30 becomes 30000.
                // A missing key gives 0 from Convert.ToInt32, which the Timer rejects; the outer
                // catch then reports it and polling never starts.
                timer.Interval = Convert.ToInt32(ConfigurationManager.AppSettings["CheckTimeInterval_InSeconds"]) * 1000;
                StartCheckingAvailableTasks();
            }
            catch (Exception ex)
            {
                InformUserAboutException(null, ex);
            }
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// The form is disabled from ScanStarting until ScanCompleted or ScanError re-enables it;
        /// on completion it is also brought back from the tray.
        /// </summary>
        void _scanner_ScanError(object sender, ScanErrorEventArgs e)
        {
            this.Enabled = true;
        }

        void _scanner_ScanCompleted(object sender, EventArgs e)
        {
            this.Enabled = true;
            ShowMainForm();
        }

        void _scanner_ScanStarting(object sender, EventArgs e)
        {
            this.Enabled = false;
        }

        private void selectSource_Click(object sender, EventArgs e)
        {
            _scanner.SelectSource();
        }

        private void scan_Click(object sender, EventArgs e)
        {
            try
            {
                // The black-and-white box picks between the Fax and ColourPhotocopier resolution
                // presets.
                this._settings = new ScanSettings
                    {
                        ShowTwainUI = useUICheckBox.Checked,
                        ShowProgressIndicatorUI = true,
                        UseDuplex = useDuplexCheckBox.Checked,
                        Resolution = blackAndWhiteCheckBox.Checked ? ResolutionSettings.Fax : ResolutionSettings.ColourPhotocopier,
                        Area = null,
                        Rotation = new RotationSettings { AutomaticRotate = autoRotateCheckBox.Checked, AutomaticBorderDetection = autoDetectBorderCheckBox.Checked }
                    };

                // The feeder is only requested when the box is checked, so devices without one are
                // unaffected unless the user asks for it.
                if (this.useAdfCheckBox.Checked)
                    _settings.UseDocumentFeeder = true;

                _scanner.Scan(documentModel, _settings);
            }
            catch(TwainException ex)
            {
                // Exact text match on the driver message; any other wording falls through to the
                // general scan error.
                if (ex.Message == "Unsupported capability FeederEnabled")
                {
                    InformUserAboutException("Автоподача не поддерживается моделью сканера");
                }
                else
                {
                    InformUserAboutException("Ошибка сканирования:", ex);        
                }
            }
            catch (Exception ex)
            {
                InformUserAboutException(null, ex);  
            }
            
        }

        private void savePdfButton_Click(object sender, EventArgs e)
        {
            try
            {
                // Saving needs a claimed task; the message tells the user to start a scan from the
                // SharePoint library first.
                if (availableTaskId == SPConnector.NotExistedTaskId)
                {
                    InformUserAboutException(string.Format("Очередь задач сканирования пуста.{0}Пожалуйста, перейдите к библиотеке документов SharePoint,{0}откройте вкладку 'Файлы' и нажмите кнопку 'Сканировать'", Environment.NewLine));

                    return;
                }

                // The dialog is created once and reused, and the OK handler is attached only at
                // creation so it does not fire twice per click.
                if (null == fileNameForm)
                {
                    fileNameForm = new FileNameForm();
                    fileNameForm.btOk.Click += BtnOkFileName_Click;
                }

                fileNameForm.ShowDialog();
            }
            catch (Exception ex)
            {
                InformUserAboutException(null, ex);   
            }
        }

        private void BtnOkFileName_Click(object sender, EventArgs e)
        {
            // Disabling the form keeps the user from editing pages during the OCR and upload,
            // which run on the UI thread.
            this.Enabled = false;

            try
            {
                fileNameForm.ShowProgress();
                
                string recognizedText = string.Empty;
                if (textRecognitionEnabled)
                {
                    fileNameForm.SetProgressText("Распознавание текста...");

                    // DoEvents lets the progress text paint before the long blocking OCR call.
                    Application.DoEvents();

                    recognizedText = GetRecognizedTextByImage();
                }

                fileNameForm.SetProgressText("Сохранение файла...");
                Application.DoEvents();

                // Recognition happens before the upload, so OCR output stored on each page can end
                // up in the PDF. The recognised text of all pages is also written to the library's
                // text column.
                UploadFileToDocumentLibrary(recognizedText);

                fileNameForm.EndProcessing();

                // Pages are cleared only after a successful upload; on failure they stay for
                // another try.
                documentModel.Clear();
                HideInTrayMainForm();
                ShowOrHideTrayIcon();

                // Resets the task id and restarts polling for the next task.
                StartCheckingAvailableTasks();
            }
            catch (Exception ex)
            {
                // Dropping the dialog makes the next save build a fresh one.
                fileNameForm.Close();
                fileNameForm = null;

                InformUserAboutException(null, ex);
                try
                {
                    // Reports the failure against the claimed task; if that call also fails, both
                    // errors are shown.
                    spConnector.SetScanTaskStatus(availableTaskId, ex);
                }
                catch(Exception e1)
                {
                    InformUserAboutException(null, e1);
                }
                StartCheckingAvailableTasks();
            }
            finally
            {
                this.Enabled = true;
            }
        }

        private void clear_Click(object sender, EventArgs e)
        {
            documentModel.Clear();
        }

        private void addFromFileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            // Cancelling the dialog adds nothing.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                Bitmap bitmap = new Bitmap(dialog.FileName);
                documentModel.AddImage(bitmap);
            }
        }

        /// <summary>
        /// Normal size uses zoom 10 and maximised uses 40; minimising keeps the zoom and then goes
        /// through the tray logic.
        /// </summary>
        private void MainForm_Resize(object sender, EventArgs e)
        {
            if (FormWindowState.Normal == WindowState)
                documentViewer.Zoom = 10;

            if (FormWindowState.Maximized == WindowState)
                documentViewer.Zoom = 40;

            ShowOrHideTrayIcon();
        }

        private void notifyIcon_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.ShowFromToolStripMenuItemClick(sender, e);
        }

        void ShowFromToolStripMenuItemClick(object sender, EventArgs e)
        {
            ShowMainForm();
            // The stored exception goes through InformUserAboutException again; since the form is
            // now visible, it appears in a message box and is cleared.
            if (exception != null)
                InformUserAboutException(null, exception);
        }

        void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                DialogResult dialogResult =
                    MessageBox.Show("Приложение будет закрыто. Продолжить?", "Модуль сканирования и распознавания",
                                    MessageBoxButtons.YesNo);

                if (dialogResult == DialogResult.No)
                    e.Cancel = true;
                else
                {
                    // When the user confirms closing, a claimed task gets an exception recorded
                    // through SetScanTaskStatus. A failure here is shown, but closing still goes
                    // on because e.Cancel stays false.
                    if (availableTaskId != SPConnector.NotExistedTaskId)
                    {
                        spConnector.SetScanTaskStatus(availableTaskId, new ApplicationException("Приложение модуль сканирования и распознавания было закрыто"));
                    }
                }
            }
            catch (Exception ex)
            {
                InformUserAboutException(null, ex);
            }

            // On Mono a process whose tray icon is still shown never ends, so the icon leaves the
            // tray once the closing is confirmed.
            if (!e.Cancel)
                notifyIcon.Visible = false;
        }

        void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Each tick tries to claim the last available task; the returned id replaces
                // availableTaskId every time until one is found.
                availableTaskId = spConnector.StartProcessingLastAvailableScanTask();
                if (availableTaskId != SPConnector.NotExistedTaskId)
                {
                    ShowMainForm();
                    savePdfButton.BackColor = Color.MediumSeaGreen;
                    // Polling stops so the claimed id stays fixed until the user saves.
                    PauseTimer();
                }
                else
                {
                    savePdfButton.BackColor = Color.Red;
                }
            }
            catch (Exception ex)
            {
                // Polling stops before the error is shown, so the failure is not raised again on
                // each tick while the message or password dialog is open.
                PauseTimer();
                InformUserAboutException(null, ex);
            }
        }

        void ExitToolStripMenuItemClick(object sender, EventArgs e)
        {
            Close();
        }

        void ErrorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ShowFromToolStripMenuItemClick(sender, e);
        }
        
        void PauseToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            PauseTimer();
        }

        void ResumeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ResumeTimer();
        }

        void PasswordFormOk_Click(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(passwordForm.loginTextBox.Text))
                InformUserAboutException("Пожалуйста введите логин пользователя");
            else if (!passwordForm.loginTextBox.Text.Contains("\\"))
                InformUserAboutException(string.Format("Вы ввели логин без домена. {0}Пример верного заполнения поля domain\\user", Environment.NewLine));
            else if (String.IsNullOrEmpty(passwordForm.passwordTextBox.Text))
                InformUserAboutException("Пожалуйста введите пароль пользователя");
            else
            {
                // The credentials go to the connector before polling resumes, so the next tick
                // uses them.
                spConnector.Login = passwordForm.loginTextBox.Text;
                spConnector.Password = passwordForm.passwordTextBox.Text;
                ResumeTimer();
                // Ends the modal dialog; on Mono, Hide() alone leaves the main window disabled.
                passwordForm.DialogResult = DialogResult.OK;
                this.HideInTrayMainForm();
            }
        }

        /// <summary>
        /// The two items swap visibility so only the one that changes the current state is shown.
        /// </summary>
        void textRecognitionEnabledMainMenuItem_Click(object sender, EventArgs e)
        {
            textRecognitionDisabledMainMenuItem.Visible = true;
            textRecognitionEnabledMainMenuItem.Visible = false;
            textRecognitionEnabled = true;
        }

        void textRecognitionDisabledMainMenuItem_Click(object sender, EventArgs e)
        {
            textRecognitionDisabledMainMenuItem.Visible = false;
            textRecognitionEnabledMainMenuItem.Visible = true;
            textRecognitionEnabled = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Resume and pause keep the tray menu and main menu alike: only the action that changes
        /// the timer's state is visible.
        /// </summary>
        private void ResumeTimer()
        { 
            timer.Start();
            resumeToolStripMenuItem.Visible = resumeMainMenuItem.Visible = false;
            pauseToolStripMenuItem.Visible = pauseMainMenuItem.Visible = true;
        }

        private void PauseTimer()
        {
            timer.Stop();
            resumeToolStripMenuItem.Visible = resumeMainMenuItem.Visible = true;
            pauseToolStripMenuItem.Visible = pauseMainMenuItem.Visible = false;
        }

        private void StartCheckingAvailableTasks()
        {
            // The id is reset before polling restarts, so a save cannot reuse a task that was
            // already finished or failed.
            availableTaskId = SPConnector.NotExistedTaskId;
            ResumeTimer();
        }

        /// <summary>
        /// Called on every resize and after a successful upload.
        /// </summary>
        public void ShowOrHideTrayIcon()
        {
            if (IsProgramInTray())
            {
                // Minimising sends the window to the tray and shows a balloon for 500 ms.
                // Restoring to Normal hides the icon again. A form hidden on Mono reads Normal, so
                // the tray is told by IsProgramInTray().
                ShowTrayIcon("TALDELIO" + Environment.NewLine + "Управляем корпоративной информацией", 500);
                HideInTrayMainForm();
            }
            else if (FormWindowState.Normal == WindowState)
                notifyIcon.Visible = false;
        }

        private void ShowTrayIcon(string text, int timeout)
        {
            // The balloon text field is shared, so each call replaces whatever error or greeting
            // was shown before.
            notifyIcon.BalloonTipText = text;
            notifyIcon.Visible = true;

            notifyIcon.ShowBalloonTip(timeout);
        }

        void ShowMainForm()
        {
            this.Show();
            // Looks the form up again by its Name in OpenForms, so this depends on Name staying
            // "MainForm".
            Application.OpenForms[this.Name].Show();
            WindowState = FormWindowState.Normal;
            Application.OpenForms[this.Name].Activate(); 
        }

        public void HideInTrayMainForm()
        {
            // Minimising before hiding sets the state that IsProgramInTray reads first.
            WindowState = FormWindowState.Minimized;
            this.Hide();
        }

        bool IsProgramInTray()
        {
            // On Mono a form that was shown and then hidden no longer reads Minimized, so a hidden
            // form with a window counts too.
            return WindowState == FormWindowState.Minimized || (!Visible && IsHandleCreated);
        }

        /// <summary>
        /// Displays message provided (if any) with tray icon, or shows message with MessageBoxShow
        /// If exception is provided, handles its type and displays extended info about it
        /// </summary>
        void InformUserAboutException(string message = null, Exception exception = null)
        {
            // Authorisation errors are handled by HandleException, which opens the password
            // dialog, and no message is shown for them.
            if (exception != null)
            {
                if (HandleException(exception))
                    return;
            }

            if (String.IsNullOrEmpty(message))
                message = "Возникла ошибка:";

            // With no message and an exception X, the text becomes the generic error line, then a
            // newline, then X.ToString().
            string exceptionInstance = (exception == null) ? string.Empty : Environment.NewLine + exception.ToString();
            message += exceptionInstance;
            
            // In the tray the error shows as a 10-second balloon, and the Error menu item lets the
            // user reopen it. Otherwise a message box shows it at once and nothing is kept.
            if (IsProgramInTray())
            {
                ShowTrayIcon(message, 10000);
                this.exception = exception;
                errorToolStripMenuItem.Visible = true;
            }
            else
            {
                MessageBox.Show(message);
                this.exception = null;
                errorToolStripMenuItem.Visible = false;
            }
        }

        bool HandleException(Exception exception)
        {
            bool bExceptionHandled = false;

            // A 401 counts both as the SharePoint client's ServerUnauthorizedAccessException and
            // as a WebException whose message contains "(401)".
            if (exception is ServerUnauthorizedAccessException || (exception is WebException && exception.Message.Contains("(401)")))
            {
                // The password dialog is created once and its OK handler is attached only then.
                if (passwordForm == null)
                {
                    passwordForm = new PasswordForm();
                    passwordForm.OkButton.Click += PasswordFormOk_Click;
                }

                ShowMainForm();
                // Modal; the dialog is closed only by PasswordFormOk_Click after valid input, or
                // by the user dismissing it.
                passwordForm.ShowDialog();

                bExceptionHandled = true;
            }

            return bExceptionHandled;
        }

        /// <summary>
        /// Recognizes page layouts using tesseract library
        /// </summary>
        string GetRecognizedTextByImage()
        {
            // A new processor is started for each call, with language data read from the working
            // directory and Russian plus English models. If it fails to start, the exception goes
            // to the save handler's catch.
            TesseractProcessor processor = new TesseractProcessor();
            bool succeeded = processor.Init(".\\", "rus+eng", 3);

            if (!succeeded)
                throw new ApplicationException("Failed to initialize");

            string result = string.Empty;

            processor.Clear();
            processor.ClearAdaptiveClassifier();
            
            foreach (Page page in documentModel.Pages)
            {
                processor.UseROI = false;
                
                // The layout is kept on each page as well as read for text.
                DocumentLayout docLayout = processor.RecognizeWithLayout(page.Image);
                page.DocumentLayout = docLayout;
                // Each text line becomes its words joined by spaces plus a newline; words "a" and
                // "b" give "a b" and a line break. An empty document gives an empty string.
                foreach (Block block in docLayout.Blocks)
                    foreach (Paragraph paragraph in block.Paragraphs)
                        foreach (TextLine line in paragraph.Lines)
                            result += string.Join(" ", line.Words.ConvertAll(word => word.Text)) + Environment.NewLine;
            }

            return result;
        }
        
        /// <summary>
        /// Creates pdf on fly and uploads it to sharepoint
        /// </summary>
        void UploadFileToDocumentLibrary(string recognizedText)
        {
            // The whole document is rendered to PDF in memory, and its bytes are uploaded with no
            // temporary file.
            PdfService pdfService = new PdfService();
            PdfDocument pdfDocument = pdfService.GeneratePdf(documentModel);

            MemoryStream stream = new MemoryStream();
            pdfDocument.Save(stream);

            string fileName = fileNameForm.NameFileTextBox.Text;

            // The typed name gets ".pdf" appended, so "report" becomes "report.pdf".
            spConnector.UploadDocument(fileName + ".pdf", stream.ToArray(), recognizedText);
            
            // A null exception marks the task as done. It runs only after the upload returns; if
            // the upload throws, the save handler reports that exception against the task instead.
            spConnector.SetScanTaskStatus(availableTaskId, null);
        }

        #endregion
    }
}
