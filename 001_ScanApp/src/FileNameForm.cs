/*
 * A dialog that asks for a file name; the caller wires up the OK button itself. ShowProgress locks
 * the name box and the button and shows a marquee bar and a label. SetProgressText changes the
 * label, and EndProcessing undoes all of this, clears the name and closes the dialog with
 * DialogResult.OK.
 */
namespace ScanApp
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the name of the PDF before a save. The OK button is public so the caller runs the
    /// save from its Click, and shows its progress here until EndProcessing closes the dialog.
    /// </summary>
    public class FileNameForm : Form
    {
        private System.Windows.Forms.Label nameLabel;
        private System.Windows.Forms.Label progressLabel;
        private ProgressBar progressBar;
        public Button btOk;
        public TextBox NameFileTextBox;
        private IContainer components = null;

        public FileNameForm()
        {
            this.InitializeComponent();
        }

        public void ShowProgress()
        {
            // OK is also the AcceptButton, so disabling it keeps Enter from starting a second save
            // while one is running.
            this.btOk.Enabled = false;
            this.NameFileTextBox.Enabled = false;
            this.progressBar.Visible = true;
            this.progressLabel.Visible = true;
        }

        public void SetProgressText(string text)
        {
            this.progressLabel.Text = text;
            // Refresh repaints the label at once, so the new text appears even while the caller
            // keeps the UI thread busy with the save.
            this.progressLabel.Refresh();
        }

        public void EndProcessing()
        {
            this.progressBar.Visible = false;
            this.progressLabel.Visible = false;
            this.btOk.Enabled = true;
            this.NameFileTextBox.Enabled = true;
            this.NameFileTextBox.Text = string.Empty;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.nameLabel = new Label();
            this.NameFileTextBox = new TextBox();
            this.btOk = new Button();
            this.progressBar = new ProgressBar();
            this.progressLabel = new Label();
            this.SuspendLayout();
            this.nameLabel.AutoSize = true;
            this.nameLabel.Location = new Point(13, 5);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.TabIndex = 3;
            this.nameLabel.Text = "Имя файла";
            this.NameFileTextBox.Location = new Point(13, 24);
            this.NameFileTextBox.Name = "NameFileTextBox";
            this.NameFileTextBox.Size = new Size(246, 20);
            this.NameFileTextBox.TabIndex = 0;
            this.btOk.Location = new Point(183, 54);
            this.btOk.Name = "btOk";
            this.btOk.Size = new Size(75, 23);
            this.btOk.TabIndex = 1;
            this.btOk.Text = "Ok";
            this.btOk.UseVisualStyleBackColor = true;
            this.progressBar.Location = new Point(13, 84);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(246, 16);
            this.progressBar.Style = ProgressBarStyle.Marquee;
            this.progressBar.Visible = false;
            this.progressLabel.AutoSize = true;
            this.progressLabel.Location = new Point(13, 104);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Visible = false;
            base.AcceptButton = this.btOk;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(268, 128);
            base.Controls.Add(this.progressLabel);
            base.Controls.Add(this.progressBar);
            base.Controls.Add(this.nameLabel);
            base.Controls.Add(this.btOk);
            base.Controls.Add(this.NameFileTextBox);
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FileNameForm";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Сохранение документа";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
