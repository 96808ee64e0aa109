/*
 * Fixed-size dialog that asks for a login with domain and a password. The OK button and both text
 * boxes are public, so the caller reads the entered values and handles the click itself.
 */
namespace ScanApp
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class PasswordForm : Form
    {
        private System.Windows.Forms.Label loginLabel;

        private System.Windows.Forms.Label passwordLabel;
        public Button OkButton;
        public TextBox loginTextBox;
        public TextBox passwordTextBox;
        private IContainer components = null;

        public PasswordForm()
        {
            this.InitializeComponent();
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
            ComponentResourceManager manager = new ComponentResourceManager(typeof(PasswordForm));
            this.loginTextBox = new TextBox();
            this.passwordTextBox = new TextBox();
            this.OkButton = new Button();
            this.loginLabel = new Label();
            this.passwordLabel = new Label();
            this.SuspendLayout();
            this.loginTextBox.Location = new Point(13, 24);
            this.loginTextBox.Name = "loginTextBox";
            this.loginTextBox.Size = new Size(246, 20);
            this.loginTextBox.TabIndex = 0;
            this.passwordTextBox.Location = new Point(12, 62);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new Size(246, 20);
            this.passwordTextBox.TabIndex = 1;
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.OkButton.Location = new Point(183, 94);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new Size(75, 23);
            this.OkButton.TabIndex = 2;
            this.OkButton.Text = "Ok";
            this.OkButton.UseVisualStyleBackColor = true;
            this.loginLabel.AutoSize = true;
            this.loginLabel.Location = new Point(13, 5);
            this.loginLabel.Name = "loginLabel";
            this.loginLabel.Size = new Size(176, 13);
            this.loginLabel.TabIndex = 3;
            this.loginLabel.Text = "Логин пользователя (с доменом)";
            this.passwordLabel.AutoSize = true;
            this.passwordLabel.Location = new Point(13, 46);
            this.passwordLabel.Name = "passwordLabel";
            this.passwordLabel.Size = new Size(45, 13);
            this.passwordLabel.TabIndex = 4;
            this.passwordLabel.Text = "Пароль";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(268, 128);
            base.Controls.Add(this.passwordLabel);
            base.Controls.Add(this.loginLabel);
            base.Controls.Add(this.OkButton);
            base.Controls.Add(this.passwordTextBox);
            base.Controls.Add(this.loginTextBox);
            base.Icon = (Icon) manager.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "PasswordForm";
            this.Text = "Учетные данные";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
