namespace ScanApp
{
	partial class MainForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.selectSource = new System.Windows.Forms.Button();
			this.scan = new System.Windows.Forms.Button();
			this.useAdfCheckBox = new System.Windows.Forms.CheckBox();
			this.useUICheckBox = new System.Windows.Forms.CheckBox();
			this.blackAndWhiteCheckBox = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.useDuplexCheckBox = new System.Windows.Forms.CheckBox();
			this.autoRotateCheckBox = new System.Windows.Forms.CheckBox();
			this.autoDetectBorderCheckBox = new System.Windows.Forms.CheckBox();
			this.label5 = new System.Windows.Forms.Label();
			this.savePdfButton = new System.Windows.Forms.Button();
			this.documentPanel = new System.Windows.Forms.Panel();
			this.clearButton = new System.Windows.Forms.Button();
			this.addFromFileButton = new System.Windows.Forms.Button();
			this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
			this.trayMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.errorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showFromToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pauseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resumeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.mainMenu = new System.Windows.Forms.MenuStrip();
			this.menuToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.resumeMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pauseMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.documentViewer = new DocumentViewer();
			this.textRecognitionEnabledMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.textRecognitionDisabledMainMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.documentPanel.SuspendLayout();
			this.trayMenu.SuspendLayout();
			this.mainMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// selectSource
			// 
			this.selectSource.Location = new System.Drawing.Point(12, 26);
			this.selectSource.Name = "selectSource";
			this.selectSource.Size = new System.Drawing.Size(117, 36);
			this.selectSource.TabIndex = 0;
			this.selectSource.Text = "Выбрать сканер";
			this.selectSource.UseVisualStyleBackColor = true;
			this.selectSource.Click += new System.EventHandler(this.selectSource_Click);
			// 
			// scan
			// 
			this.scan.Location = new System.Drawing.Point(12, 112);
			this.scan.Name = "scan";
			this.scan.Size = new System.Drawing.Size(117, 38);
			this.scan.TabIndex = 1;
			this.scan.Text = "Сканировать";
			this.scan.UseVisualStyleBackColor = true;
			this.scan.Click += new System.EventHandler(this.scan_Click);
			// 
			// useAdfCheckBox
			// 
			this.useAdfCheckBox.AutoSize = true;
			this.useAdfCheckBox.Location = new System.Drawing.Point(12, 213);
			this.useAdfCheckBox.Name = "useAdfCheckBox";
			this.useAdfCheckBox.Size = new System.Drawing.Size(85, 17);
			this.useAdfCheckBox.TabIndex = 3;
			this.useAdfCheckBox.Text = "Автоподача";
			this.useAdfCheckBox.UseVisualStyleBackColor = true;
			// 
			// useUICheckBox
			// 
			this.useUICheckBox.AutoSize = true;
			this.useUICheckBox.Location = new System.Drawing.Point(12, 261);
			this.useUICheckBox.Name = "useUICheckBox";
			this.useUICheckBox.Size = new System.Drawing.Size(100, 17);
			this.useUICheckBox.TabIndex = 4;
			this.useUICheckBox.Text = "Меню сканера";
			this.useUICheckBox.UseVisualStyleBackColor = true;
			// 
			// blackAndWhiteCheckBox
			// 
			this.blackAndWhiteCheckBox.AutoSize = true;
			this.blackAndWhiteCheckBox.Checked = true;
			this.blackAndWhiteCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.blackAndWhiteCheckBox.Location = new System.Drawing.Point(12, 287);
			this.blackAndWhiteCheckBox.Name = "blackAndWhiteCheckBox";
			this.blackAndWhiteCheckBox.Size = new System.Drawing.Size(91, 17);
			this.blackAndWhiteCheckBox.TabIndex = 6;
			this.blackAndWhiteCheckBox.Text = "Черно-белое";
			this.blackAndWhiteCheckBox.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label1.Location = new System.Drawing.Point(12, 208);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(120, 2);
			this.label1.TabIndex = 12;
			// 
			// useDuplexCheckBox
			// 
			this.useDuplexCheckBox.AutoSize = true;
			this.useDuplexCheckBox.Location = new System.Drawing.Point(12, 236);
			this.useDuplexCheckBox.Name = "useDuplexCheckBox";
			this.useDuplexCheckBox.Size = new System.Drawing.Size(96, 17);
			this.useDuplexCheckBox.TabIndex = 13;
			this.useDuplexCheckBox.Text = "С двух сторон";
			this.useDuplexCheckBox.UseVisualStyleBackColor = true;
			// 
			// autoRotateCheckBox
			// 
			this.autoRotateCheckBox.AutoSize = true;
			this.autoRotateCheckBox.Location = new System.Drawing.Point(12, 335);
			this.autoRotateCheckBox.Name = "autoRotateCheckBox";
			this.autoRotateCheckBox.Size = new System.Drawing.Size(91, 17);
			this.autoRotateCheckBox.TabIndex = 18;
			this.autoRotateCheckBox.Text = "Автоповорот";
			this.autoRotateCheckBox.UseVisualStyleBackColor = true;
			// 
			// autoDetectBorderCheckBox
			// 
			this.autoDetectBorderCheckBox.AutoSize = true;
			this.autoDetectBorderCheckBox.Location = new System.Drawing.Point(12, 312);
			this.autoDetectBorderCheckBox.Name = "autoDetectBorderCheckBox";
			this.autoDetectBorderCheckBox.Size = new System.Drawing.Size(93, 17);
			this.autoDetectBorderCheckBox.TabIndex = 17;
			this.autoDetectBorderCheckBox.Text = "Автограницы";
			this.autoDetectBorderCheckBox.UseVisualStyleBackColor = true;
			// 
			// label5
			// 
			this.label5.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label5.Location = new System.Drawing.Point(12, 357);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(120, 2);
			this.label5.TabIndex = 19;
			// 
			// savePdfButton
			// 
			this.savePdfButton.BackColor = System.Drawing.Color.Red;
			this.savePdfButton.Location = new System.Drawing.Point(12, 374);
			this.savePdfButton.Name = "savePdfButton";
			this.savePdfButton.Size = new System.Drawing.Size(117, 35);
			this.savePdfButton.TabIndex = 2;
			this.savePdfButton.Text = "Сохранить";
			this.savePdfButton.UseVisualStyleBackColor = false;
			this.savePdfButton.Click += new System.EventHandler(this.savePdfButton_Click);
			// 
			// documentPanel
			// 
			this.documentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.documentPanel.Controls.Add(this.documentViewer);
			this.documentPanel.Location = new System.Drawing.Point(136, 13);
			this.documentPanel.Name = "documentPanel";
			this.documentPanel.Size = new System.Drawing.Size(379, 394);
			this.documentPanel.TabIndex = 20;
			// 
			// clearButton
			// 
			this.clearButton.Location = new System.Drawing.Point(12, 68);
			this.clearButton.Name = "clearButton";
			this.clearButton.Size = new System.Drawing.Size(117, 36);
			this.clearButton.TabIndex = 1;
			this.clearButton.Text = "Очистить";
			this.clearButton.UseVisualStyleBackColor = true;
			this.clearButton.Click += new System.EventHandler(this.clear_Click);
			// 
			// addFromFileButton
			// 
			this.addFromFileButton.Location = new System.Drawing.Point(12, 156);
			this.addFromFileButton.Name = "addFromFileButton";
			this.addFromFileButton.Size = new System.Drawing.Size(117, 36);
			this.addFromFileButton.TabIndex = 1;
			this.addFromFileButton.Text = "Добавить из файла";
			this.addFromFileButton.UseVisualStyleBackColor = true;
			this.addFromFileButton.Click += new System.EventHandler(this.addFromFileButton_Click);
			// 
			// notifyIcon
			// 
			this.notifyIcon.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			this.notifyIcon.BalloonTipText = "TALDELIO\r\nУправляем корпоративной информацией";
			this.notifyIcon.BalloonTipTitle = "Модуль сканирования и распознавания";
			this.notifyIcon.ContextMenuStrip = this.trayMenu;
			this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
			this.notifyIcon.Text = "Модуль сканирования";
			this.notifyIcon.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon_MouseDoubleClick);
			// 
			// trayMenu
			// 
			this.trayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.errorToolStripMenuItem,
            this.showFromToolStripMenuItem,
            this.pauseToolStripMenuItem,
            this.resumeToolStripMenuItem,
            this.exitToolStripMenuItem});
			this.trayMenu.Name = "trayMenu";
			this.trayMenu.Size = new System.Drawing.Size(160, 114);
			// 
			// errorToolStripMenuItem
			// 
			this.errorToolStripMenuItem.Name = "errorToolStripMenuItem";
			this.errorToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.errorToolStripMenuItem.Text = "Ошибка";
			this.errorToolStripMenuItem.Visible = false;
			this.errorToolStripMenuItem.Click += new System.EventHandler(this.ErrorToolStripMenuItem_Click);
			// 
			// showFromToolStripMenuItem
			// 
			this.showFromToolStripMenuItem.Name = "showFromToolStripMenuItem";
			this.showFromToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.showFromToolStripMenuItem.Text = "Показать";
			this.showFromToolStripMenuItem.Click += new System.EventHandler(this.ShowFromToolStripMenuItemClick);
			// 
			// pauseToolStripMenuItem
			// 
			this.pauseToolStripMenuItem.Name = "pauseToolStripMenuItem";
			this.pauseToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.pauseToolStripMenuItem.Text = "Приостановить";
			this.pauseToolStripMenuItem.Click += new System.EventHandler(this.PauseToolStripMenuItem_Click);
			// 
			// resumeToolStripMenuItem
			// 
			this.resumeToolStripMenuItem.Name = "resumeToolStripMenuItem";
			this.resumeToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.resumeToolStripMenuItem.Text = "Возобновить";
			this.resumeToolStripMenuItem.Click += new System.EventHandler(this.ResumeToolStripMenuItem_Click);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
			this.exitToolStripMenuItem.Text = "Выход";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.ExitToolStripMenuItemClick);
			// 
			// timer
			// 
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// mainMenu
			// 
			this.mainMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuToolStripMenuItem});
			this.mainMenu.Location = new System.Drawing.Point(0, 0);
			this.mainMenu.Name = "mainMenu";
			this.mainMenu.Size = new System.Drawing.Size(527, 24);
			this.mainMenu.TabIndex = 21;
			// 
			// menuToolStripMenuItem
			// 
			this.menuToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.resumeMainMenuItem,
            this.pauseMainMenuItem,
            this.textRecognitionEnabledMainMenuItem,
            this.textRecognitionDisabledMainMenuItem});
			this.menuToolStripMenuItem.Name = "menuToolStripMenuItem";
			this.menuToolStripMenuItem.Size = new System.Drawing.Size(53, 20);
			this.menuToolStripMenuItem.Text = "Меню";
			// 
			// resumeMainMenuItem
			// 
			this.resumeMainMenuItem.Name = "resumeMainMenuItem";
			this.resumeMainMenuItem.Size = new System.Drawing.Size(259, 22);
			this.resumeMainMenuItem.Text = "Возобновить";
			this.resumeMainMenuItem.Click += new System.EventHandler(this.ResumeToolStripMenuItem_Click);
			// 
			// pauseMainMenuItem
			// 
			this.pauseMainMenuItem.Name = "pauseMainMenuItem";
			this.pauseMainMenuItem.Size = new System.Drawing.Size(259, 22);
			this.pauseMainMenuItem.Text = "Приостановить";
			this.pauseMainMenuItem.Click += new System.EventHandler(this.PauseToolStripMenuItem_Click);
			// 
			// documentViewer
			// 
			this.documentViewer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.documentViewer.AutoScroll = true;
			this.documentViewer.AutoSize = false;
			this.documentViewer.BackColor = System.Drawing.Color.Gray;
			this.documentViewer.Document = null;
			this.documentViewer.Location = new System.Drawing.Point(0, 13);
			this.documentViewer.Name = "documentViewer";
			this.documentViewer.Size = new System.Drawing.Size(379, 381);
			this.documentViewer.TabIndex = 0;
			this.documentViewer.TabStop = false;
			this.documentViewer.Zoom = 10;
			// 
			// textRecognitionEnabledMainMenuItem
			// 
			this.textRecognitionEnabledMainMenuItem.Name = "textRecognitionEnabledMainMenuItem";
			this.textRecognitionEnabledMainMenuItem.Size = new System.Drawing.Size(259, 22);
			this.textRecognitionEnabledMainMenuItem.Text = "Включить распознавание текста";
			this.textRecognitionEnabledMainMenuItem.Visible = false;
			this.textRecognitionEnabledMainMenuItem.Click += new System.EventHandler(this.textRecognitionEnabledMainMenuItem_Click);
			// 
			// textRecognitionDisabledMainMenuItem
			// 
			this.textRecognitionDisabledMainMenuItem.Name = "textRecognitionDisabledMainMenuItem";
			this.textRecognitionDisabledMainMenuItem.Size = new System.Drawing.Size(259, 22);
			this.textRecognitionDisabledMainMenuItem.Text = "Отключить распознавание текста";
			this.textRecognitionDisabledMainMenuItem.Click += new System.EventHandler(this.textRecognitionDisabledMainMenuItem_Click);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(527, 419);
			this.Controls.Add(this.mainMenu);
			this.Controls.Add(this.documentPanel);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.autoRotateCheckBox);
			this.Controls.Add(this.autoDetectBorderCheckBox);
			this.Controls.Add(this.useDuplexCheckBox);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.blackAndWhiteCheckBox);
			this.Controls.Add(this.savePdfButton);
			this.Controls.Add(this.useUICheckBox);
			this.Controls.Add(this.useAdfCheckBox);
			this.Controls.Add(this.clearButton);
			this.Controls.Add(this.addFromFileButton);
			this.Controls.Add(this.scan);
			this.Controls.Add(this.selectSource);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.mainMenu;
			this.Name = "MainForm";
			this.Text = "Модуль сканирования К-Док";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.Resize += new System.EventHandler(this.MainForm_Resize);
			this.documentPanel.ResumeLayout(false);
			this.trayMenu.ResumeLayout(false);
			this.mainMenu.ResumeLayout(false);
			this.mainMenu.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Button selectSource;
		private System.Windows.Forms.Button scan;
		private System.Windows.Forms.CheckBox useAdfCheckBox;
		private System.Windows.Forms.CheckBox useUICheckBox;
		private System.Windows.Forms.CheckBox blackAndWhiteCheckBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.CheckBox useDuplexCheckBox;
		private System.Windows.Forms.CheckBox autoRotateCheckBox;
		private System.Windows.Forms.CheckBox autoDetectBorderCheckBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Button savePdfButton;
		private System.Windows.Forms.Panel documentPanel;
		private System.Windows.Forms.Button clearButton;
		private DocumentViewer documentViewer;
		private System.Windows.Forms.Button addFromFileButton;
		private System.Windows.Forms.NotifyIcon notifyIcon;
		private System.Windows.Forms.ContextMenuStrip trayMenu;
		private System.Windows.Forms.ToolStripMenuItem showFromToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.Timer timer;
		private System.Windows.Forms.ToolStripMenuItem errorToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pauseToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resumeToolStripMenuItem;
		private System.Windows.Forms.MenuStrip mainMenu;
		private System.Windows.Forms.ToolStripMenuItem menuToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem resumeMainMenuItem;
		private System.Windows.Forms.ToolStripMenuItem pauseMainMenuItem;
		private System.Windows.Forms.ToolStripMenuItem textRecognitionEnabledMainMenuItem;
		private System.Windows.Forms.ToolStripMenuItem textRecognitionDisabledMainMenuItem;
	}
}
