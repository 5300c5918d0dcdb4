namespace FloLink
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.listMeters = new System.Windows.Forms.ListBox();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.btnConnect = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.btnProduction = new System.Windows.Forms.Button();
			this.timerPoll = new System.Windows.Forms.Timer(this.components);
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpManualMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpVideosMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.helpUpdateMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.feedbackToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.menuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// listMeters
			// 
			this.listMeters.FormattingEnabled = true;
			this.listMeters.ItemHeight = 20;
			this.listMeters.Location = new System.Drawing.Point(18, 208);
			this.listMeters.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
			this.listMeters.Name = "listMeters";
			this.listMeters.Size = new System.Drawing.Size(432, 124);
			this.listMeters.TabIndex = 0;
			this.listMeters.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listMeters_MouseDoubleClick);
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "explorer_exe_Ico62_ico_Ico1.ico");
			this.imageList1.Images.SetKeyName(1, "netshell_dll_Ico145_ico_Ico1.ico");
			this.imageList1.Images.SetKeyName(2, "shell32_dll_Ico891_ico_Ico1.ico");
			// 
			// btnConnect
			// 
			this.btnConnect.Enabled = false;
			this.btnConnect.Location = new System.Drawing.Point(339, 347);
			this.btnConnect.Margin = new System.Windows.Forms.Padding(4, 6, 4, 6);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(112, 43);
			this.btnConnect.TabIndex = 10;
			this.btnConnect.Text = "&Connect";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Trebuchet MS", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(18, 175);
			this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(202, 23);
			this.label1.TabIndex = 12;
			this.label1.Text = "Connected Flowmeters";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::FloLink.Properties.Resources.fenrinix_large;
			this.pictureBox1.Location = new System.Drawing.Point(18, 48);
			this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(434, 105);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 11;
			this.pictureBox1.TabStop = false;
			// 
			// btnProduction
			// 
			this.btnProduction.Enabled = false;
			this.btnProduction.Location = new System.Drawing.Point(18, 347);
			this.btnProduction.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.btnProduction.Name = "btnProduction";
			this.btnProduction.Size = new System.Drawing.Size(126, 43);
			this.btnProduction.TabIndex = 82;
			this.btnProduction.Text = "Production";
			this.btnProduction.UseVisualStyleBackColor = true;
			this.btnProduction.Click += new System.EventHandler(this.btnProduction_Click);
			// 
			// timerPoll
			// 
			this.timerPoll.Interval = 3000;
			this.timerPoll.Tick += new System.EventHandler(this.timerPoll_Tick);
			// 
			// menuStrip1
			// 
			this.menuStrip1.GripMargin = new System.Windows.Forms.Padding(2, 2, 0, 2);
			this.menuStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fileToolStripMenuItem,
			this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(468, 36);
			this.menuStrip1.TabIndex = 83;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.exitToolStripMenuItem});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(54, 32);
			this.fileToolStripMenuItem.Text = "&File";
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(141, 34);
			this.exitToolStripMenuItem.Text = "&Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.FileExitMenuItem_Click);
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.helpManualMenuItem,
			this.helpVideosMenuItem,
			this.toolStripSeparator1,
			this.helpUpdateMenuItem,
			this.toolStripSeparator2,
			this.feedbackToolStripMenuItem,
			this.helpAboutMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(65, 32);
			this.helpToolStripMenuItem.Text = "&Help";
			// 
			// helpManualMenuItem
			// 
			this.helpManualMenuItem.Enabled = false;
			this.helpManualMenuItem.Name = "helpManualMenuItem";
			this.helpManualMenuItem.Size = new System.Drawing.Size(259, 34);
			this.helpManualMenuItem.Text = "Owner\'s &Manual";
			this.helpManualMenuItem.Click += new System.EventHandler(this.helpManualMenuItem_Click);
			// 
			// helpVideosMenuItem
			// 
			this.helpVideosMenuItem.Enabled = false;
			this.helpVideosMenuItem.Name = "helpVideosMenuItem";
			this.helpVideosMenuItem.Size = new System.Drawing.Size(259, 34);
			this.helpVideosMenuItem.Text = "&Videos";
			this.helpVideosMenuItem.Click += new System.EventHandler(this.helpVideosMenuItem_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(256, 6);
			// 
			// helpUpdateMenuItem
			// 
			this.helpUpdateMenuItem.Name = "helpUpdateMenuItem";
			this.helpUpdateMenuItem.Size = new System.Drawing.Size(259, 34);
			this.helpUpdateMenuItem.Text = "Software &Update...";
			this.helpUpdateMenuItem.Click += new System.EventHandler(this.helpUpdateMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(256, 6);
			// 
			// feedbackToolStripMenuItem
			// 
			this.feedbackToolStripMenuItem.Name = "feedbackToolStripMenuItem";
			this.feedbackToolStripMenuItem.Size = new System.Drawing.Size(259, 34);
			this.feedbackToolStripMenuItem.Text = "&Send Feedback";
			this.feedbackToolStripMenuItem.Click += new System.EventHandler(this.helpFeedbackMenuItem_Click);
			// 
			// helpAboutMenuItem
			// 
			this.helpAboutMenuItem.Name = "helpAboutMenuItem";
			this.helpAboutMenuItem.Size = new System.Drawing.Size(259, 34);
			this.helpAboutMenuItem.Text = "&About";
			this.helpAboutMenuItem.Click += new System.EventHandler(this.helpAboutMenuItem_Click);
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ClientSize = new System.Drawing.Size(468, 405);
			this.Controls.Add(this.btnProduction);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.listMeters);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.menuStrip1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MainMenuStrip = this.menuStrip1;
			this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
			this.MaximizeBox = false;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FloLink V1.2bForms";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_Unload);
			this.Load += new System.EventHandler(this.Form1_Load);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private System.Windows.Forms.ListBox listMeters;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Button btnConnect;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Timer timerPoll;
		private System.Windows.Forms.Button btnProduction;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpManualMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpVideosMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpUpdateMenuItem;
		private System.Windows.Forms.ToolStripMenuItem feedbackToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpAboutMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
	}
}
