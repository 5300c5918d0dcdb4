/*
 * Runs an interactive two-point calibration of a meter's 4-20mA output offsets. The constructor
 * records the starting offsets, puts the meter's output at 4mA and starts a one-second status
 * poll. All adjust buttons, Next and Restart go through calRoutine, which changes the active
 * point's offset, clamps it, writes it to the meter and sets the output current to that point. If
 * the form closes without Finish, the starting offsets are put back, both in the fields and,
 * unless communication failed, on the meter. offset4mA, offset20mA and finishClicked are public
 * and hold the outcome after the form closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.IO;
using System.Threading;
using evaBinaryComms;
using FloLink.Properties;

namespace FloLink
{
	/// <summary>
	/// Summary description for Interactive420Cal.
	/// </summary>
	internal class Interactive420Cal : Form
	{
		/// <summary>
		/// Communication link used by the constructor, every handler and the status timer.
		/// </summary>
		private FloMeterComms meter;
		/// <summary>
		/// Working offsets in mA. calRoutine clamps the side it handles to between -0.1 and 0.1
		/// each time it runs.
		/// </summary>
		public decimal offset4mA;
		public decimal offset20mA;
		/// <summary>
		/// Offsets at open, used by Restart and by a close without Finish.
		/// </summary>
		private readonly decimal initial4mAOffset;
		private readonly decimal initial20mAOffset;
		/// <summary>
		/// Set only by Finish. When it is still false at close, the offsets revert.
		/// </summary>
		public bool finishClicked;
		/// <summary>
		/// Set when a status poll or a reconnect fails. While it is set, the close handler sends
		/// nothing more to the meter.
		/// </summary>
		private bool commError;

		private IContainer components;
		private GroupBox group4mAPoint;
		private Button btn4mAIncCoarse;
		private Button btn4mAIncFine;
		private Button btn4mADecFine;
		private Button btn4mADecCoarse;
		private Button btn4mAReset;
		private Button btn4mAComplete;
		private TextBox txt4mAOffset;
		private GroupBox group20mAPoint;
		private Button btn20mAReset;
		private TextBox txt20mAOffset;
		private Button btn20mAIncCoarse;
		private Button btn20mAIncFine;
		private Button btn20mADecFine;
		private Button btn20mADecCoarse;
		private Label label1;
		private Label label2;
		private Button btnRestart;
		private Button btnFinish;
		private StatusStrip statusStrip;
		private ToolStripStatusLabel stripErrorStatus;
		private ToolStripStatusLabel stripOutputCurrent;
		private System.Windows.Forms.Timer errorTimer;
		private Button btnReconnectLoop;

		public Interactive420Cal(FloMeterComms _fm, decimal current4mAOffset, decimal current20mAOffset)
		{
			InitializeComponent();
			meter = _fm;
			initial4mAOffset = current4mAOffset;
			offset4mA = current4mAOffset;
			initial20mAOffset = current20mAOffset;
			offset20mA = current20mAOffset;

			Text = Resources.ApplicationName + " | 4-20mA Calibration";
			txt4mAOffset.Text = current4mAOffset.ToString();
			txt20mAOffset.Text = current20mAOffset.ToString();

			// Starts at 4mA because only the 4mA group is enabled at open. The 20mA group starts
			// disabled.
			meter.cal420Set4mAOut();
			// Ticks every 1000 ms into errorTimer_Tick.
			errorTimer.Enabled = true;
			errorTimer.Start();
		}

		/// <summary>
		/// FormClosing runs on every close path, including Finish and the error paths that call
		/// Close.
		/// </summary>
		private void Interactive420Cal_Unload(object sender, FormClosingEventArgs e)
		{
			if (!finishClicked)
			{
				offset4mA = initial4mAOffset;
				offset20mA = initial20mAOffset;

				if (!commError)
				{
					meter.cal420Set4mAOffset((float) initial4mAOffset);
					meter.cal420Set20mAOffset((float) initial20mAOffset);
				}
			}

			// Output goes back to 4mA whether the user finished or cancelled.
			if (!commError)
				meter.cal420Set4mAOut();
			errorTimer.Stop();
		}

		/// <summary>
		/// Falls back to the assembly's file name when the title attribute is missing or its text
		/// is empty.
		/// </summary>
		public static string AssemblyTitle
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					var titleAttribute = (AssemblyTitleAttribute) attributes[0];
					if (titleAttribute.Title != "")
						return titleAttribute.Title;
				}
				return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}

		public static string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

		/// <summary>
		/// Like the properties after it, returns an empty string when the attribute is absent.
		/// </summary>
		public static string AssemblyDescription
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyDescriptionAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyDescriptionAttribute) attributes[0]).Description;
			}
		}

		public static string AssemblyProduct
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyProductAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyProductAttribute) attributes[0]).Product;
			}
		}

		public static string AssemblyCopyright
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyCopyrightAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyCopyrightAttribute) attributes[0]).Copyright;
			}
		}

		public static string AssemblyCompany
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof (AssemblyCompanyAttribute), false);
				return attributes.Length == 0 ? "" : ((AssemblyCompanyAttribute) attributes[0]).Company;
			}
		}

		/// <summary>
		/// The buttons are told apart by reference. Only the 4mA-side buttons, Restart and any
		/// unmatched sender keep setHigh false. Example: offset4mA is 0.095 and "+ +" is pressed,
		/// giving 0.105. That is above 0.100, so it is clamped to 0.1, the box turns coral and 0.1
		/// is sent. A later "-" gives 0.099 and the box turns white again.
		/// </summary>
		private void calRoutine(object sender, EventArgs e)
		{
			// If true, set 20mA, else 4mA.
			var setHigh = false;

			if (sender == btn4mADecCoarse)
			{
				offset4mA -= 0.010M;
				setHigh = false;
			}
			else if (sender == btn4mADecFine)
			{
				offset4mA -= 0.001M;
				setHigh = false;
			}
			else if (sender == btn4mAIncFine)
			{
				offset4mA += 0.001M;
				setHigh = false;
			}
			else if (sender == btn4mAIncCoarse)
			{
				offset4mA += 0.010M;
				setHigh = false;
			}
			else if (sender == btn4mAReset)
			{
				offset4mA = 0M;
				setHigh = false;
			}
			else if (sender == btn4mAComplete)
			{
				// Next leaves both offsets unchanged. setHigh makes the branch below send
				// offset20mA and switch the output to 20mA.
				group4mAPoint.Enabled = false;
				group20mAPoint.Enabled = true;
				setHigh = true;
			}
			else if (sender == btn20mADecCoarse)
			{
				offset20mA -= 0.010M;
				setHigh = true;
			}
			else if (sender == btn20mADecFine)
			{
				offset20mA -= 0.001M;
				setHigh = true;
			}
			else if (sender == btn20mAIncFine)
			{
				offset20mA += 0.001M;
				setHigh = true;
			}
			else if (sender == btn20mAIncCoarse)
			{
				offset20mA += 0.010M;
				setHigh = true;
			}
			else if (sender == btn20mAReset)
			{
				offset20mA = 0M;
				setHigh = true;
			}
			else if (sender == btnRestart)
			{
				// Reverses Next. Both offsets go back to their values at open, and the 4mA branch
				// below sends the 4mA one.
				group4mAPoint.Enabled = true;
				group20mAPoint.Enabled = false;
				offset4mA = initial4mAOffset;
				offset20mA = initial20mAOffset;
				setHigh = false;

				// The 20mA branch below is not taken, so the restored 20mA offset is sent here
				if (!meter.cal420Set20mAOffset((float) offset20mA))
					MessageBox.Show("Failed to set desired 20mA offset", "Setting Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			// Each branch writes the offset first and then sets the output mode, so the output
			// starts with the new offset.
			if (!setHigh)
			{
				stripOutputCurrent.Text = "Output: 4mA";

				// Set the text boxes and invalid data colors.
				if (Math.Abs(offset4mA) > 0.100M)
				{
					// Clamps to the nearest limit. This is the value sent to the meter and shown
					// in the box.
					offset4mA = offset4mA > 0.000M ? 0.1M : -0.10M;
					txt4mAOffset.BackColor = Color.Coral;
				}
				else
					txt4mAOffset.BackColor = Color.White;

				// Send to meter
				if (!meter.cal420Set4mAOffset((float) offset4mA))
					MessageBox.Show("Failed to set desired 4mA offset", "Setting Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (!meter.cal420Set4mAOut())
					MessageBox.Show("Failed to output current at 4mA setpoint", "Mode Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				stripOutputCurrent.Text = "Output: 20mA";
				// Set the text boxes and invalid data colors.
				if (Math.Abs(offset20mA) > 0.100M)
				{
					offset20mA = offset20mA > 0.000M ? 0.1M : -0.10M;
					txt20mAOffset.BackColor = Color.Coral;
				}
				else
					txt20mAOffset.BackColor = Color.White;

				// Send to meter
				if (!meter.cal420Set20mAOffset((float) offset20mA))
					MessageBox.Show("Failed to set desired 20mA offset", "Setting Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
				if (!meter.cal420Set20mAOut())
					MessageBox.Show("Failed to output current at 20mA setpoint", "Mode Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Always update the global display
			txt4mAOffset.Text = offset4mA.ToString();
			txt20mAOffset.Text = offset20mA.ToString();
		}

		/// <summary>
		/// The flag is set before Close so that FormClosing keeps the adjusted offsets.
		/// </summary>
		private void btnFinish_Click(object sender, EventArgs e)
		{
			finishClicked = true;
			Close();
		}

		/// <summary>
		/// Checks in this order: a failed read, bit 0x0002 ("Loop Error"), then bit 0x0004
		/// ("Hardware Error"), which shows only when 0x0002 is clear. Flipping the colour on each
		/// tick makes an error label blink at one-second intervals.
		/// </summary>
		private void errorTimer_Tick(object sender, EventArgs e)
		{
			try
			{
				if (!meter.getMeterStatus(out var devStatus))
				{
					// The timer is stopped before the modal message box, because a WinForms timer
					// keeps ticking while the box pumps messages.
					errorTimer.Stop();
					errorTimer.Enabled = false;
					MessageBox.Show("Error communicating with 4-20mA transmitter.\nThis window will now close", "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Set before Close so that the close handler skips its meter writes.
					commError = true;
					Close();
				}
				else if ((devStatus & 0x0002) != 0)
				{
					stripErrorStatus.Text = "Loop Error";
					stripErrorStatus.ForeColor = stripErrorStatus.ForeColor == Color.Red ? Color.Black : Color.Red;

					// Enable the reconnect button
					btnReconnectLoop.Enabled = true;
					btnReconnectLoop.Visible = true;
				}
				else if ((devStatus & 0x0004) != 0)
				{
					stripErrorStatus.Text = "Hardware Error";
					stripErrorStatus.ForeColor = stripErrorStatus.ForeColor == Color.Red ? Color.Black : Color.Red;
				}
				else
				{
					stripErrorStatus.Text = "No Errors";
					stripErrorStatus.ForeColor = Color.Black;

					// disable the reconnect button
					btnReconnectLoop.Enabled = false;
					btnReconnectLoop.Visible = false;
				}
			}
			catch
			{
				errorTimer.Stop();
				errorTimer.Enabled = false;
				MessageBox.Show("Error communicating with 4-20mA transmitter.\nThis window will now close", "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				commError = true;
				Close();
			}
		}

		/// <summary>
		/// Returns without changes if the loop does not connect. Otherwise the timer is paused
		/// while Thread.Sleep blocks the UI thread for two seconds. The button stays disabled until
		/// a later tick reports the loop error again or clears it.
		/// </summary>
		private void btnReconnectLoop_Click(object sender, EventArgs e)
		{
			try
			{
				if (!meter.connect420Loop()) return;
				errorTimer.Enabled = false;
				btnReconnectLoop.Enabled = false;

				// Delay the errorTimer by 2 seconds to allow the meter to restart
				Thread.Sleep(2000);
				errorTimer.Enabled = true;
			}
			catch
			{
				errorTimer.Stop();
				errorTimer.Enabled = false;
				MessageBox.Show("Error communicating with 4-20mA transmitter.\nThis window will now close", "Communication Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				commError = true;
				Close();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns errorTimer, so disposing it also disposes the timer.
			if (disposing)
			{
				components?.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds the layout and wires the adjust buttons, Next and Restart to calRoutine. It also
		/// sets the 20mA group disabled, the reconnect button hidden and the 1000 ms timer
		/// interval, and hooks FormClosing to the close handler.
		/// </summary>
		private void InitializeComponent()
		{
			components = new Container();
			group4mAPoint = new GroupBox();
			label1 = new Label();
			btn4mAReset = new Button();
			btn4mAComplete = new Button();
			txt4mAOffset = new TextBox();
			btn4mAIncCoarse = new Button();
			btn4mAIncFine = new Button();
			btn4mADecFine = new Button();
			btn4mADecCoarse = new Button();
			group20mAPoint = new GroupBox();
			label2 = new Label();
			btn20mAReset = new Button();
			txt20mAOffset = new TextBox();
			btn20mAIncCoarse = new Button();
			btn20mAIncFine = new Button();
			btn20mADecFine = new Button();
			btn20mADecCoarse = new Button();
			btnRestart = new Button();
			btnFinish = new Button();
			statusStrip = new StatusStrip();
			stripErrorStatus = new ToolStripStatusLabel();
			stripOutputCurrent = new ToolStripStatusLabel();
			errorTimer = new System.Windows.Forms.Timer(components);
			btnReconnectLoop = new Button();
			group4mAPoint.SuspendLayout();
			group20mAPoint.SuspendLayout();
			statusStrip.SuspendLayout();
			SuspendLayout();

			// group4mAPoint
			group4mAPoint.Controls.Add(label1);
			group4mAPoint.Controls.Add(btn4mAReset);
			group4mAPoint.Controls.Add(btn4mAComplete);
			group4mAPoint.Controls.Add(txt4mAOffset);
			group4mAPoint.Controls.Add(btn4mAIncCoarse);
			group4mAPoint.Controls.Add(btn4mAIncFine);
			group4mAPoint.Controls.Add(btn4mADecFine);
			group4mAPoint.Controls.Add(btn4mADecCoarse);
			group4mAPoint.Location = new Point(17, 19);
			group4mAPoint.Name = "group4mAPoint";
			group4mAPoint.Size = new Size(380, 163);
			group4mAPoint.TabIndex = 0;
			group4mAPoint.TabStop = false;
			group4mAPoint.Text = "4mA Calibration";

			// label1
			label1.AutoSize = true;
			label1.Location = new Point(144, 83);
			label1.Name = "label1";
			label1.Size = new Size(91, 20);
			label1.TabIndex = 7;
			label1.Text = "Offset (mA)";

			// btn4mAReset
			btn4mAReset.Location = new Point(113, 122);
			btn4mAReset.Name = "btn4mAReset";
			btn4mAReset.Size = new Size(150, 35);
			btn4mAReset.TabIndex = 4;
			btn4mAReset.Text = "&Reset to Zero";
			btn4mAReset.UseVisualStyleBackColor = true;
			btn4mAReset.Click += calRoutine;

			// btn4mAComplete
			btn4mAComplete.Location = new Point(295, 122);
			btn4mAComplete.Name = "btn4mAComplete";
			btn4mAComplete.Size = new Size(75, 35);
			btn4mAComplete.TabIndex = 5;
			btn4mAComplete.Text = "&Next";
			btn4mAComplete.UseVisualStyleBackColor = true;
			btn4mAComplete.Click += calRoutine;

			// txt4mAOffset
			txt4mAOffset.Location = new Point(140, 50);
			txt4mAOffset.Name = "txt4mAOffset";
			txt4mAOffset.ReadOnly = true;
			txt4mAOffset.Size = new Size(100, 26);
			txt4mAOffset.TabIndex = 4;
			txt4mAOffset.TabStop = false;

			// btn4mAIncCoarse
			btn4mAIncCoarse.Location = new Point(325, 41);
			btn4mAIncCoarse.Name = "btn4mAIncCoarse";
			btn4mAIncCoarse.Size = new Size(45, 45);
			btn4mAIncCoarse.TabIndex = 3;
			btn4mAIncCoarse.Text = "+ +";
			btn4mAIncCoarse.UseVisualStyleBackColor = true;
			btn4mAIncCoarse.Click += calRoutine;

			// btn4mAIncFine
			btn4mAIncFine.Location = new Point(274, 41);
			btn4mAIncFine.Name = "btn4mAIncFine";
			btn4mAIncFine.Size = new Size(45, 45);
			btn4mAIncFine.TabIndex = 2;
			btn4mAIncFine.Text = "+";
			btn4mAIncFine.UseVisualStyleBackColor = true;
			btn4mAIncFine.Click += calRoutine;

			// btn4mADecFine
			btn4mADecFine.Location = new Point(57, 41);
			btn4mADecFine.Name = "btn4mADecFine";
			btn4mADecFine.Size = new Size(45, 45);
			btn4mADecFine.TabIndex = 1;
			btn4mADecFine.Text = "-";
			btn4mADecFine.UseVisualStyleBackColor = true;
			btn4mADecFine.Click += calRoutine;

			// btn4mADecCoarse
			btn4mADecCoarse.Location = new Point(6, 41);
			btn4mADecCoarse.Name = "btn4mADecCoarse";
			btn4mADecCoarse.Size = new Size(45, 45);
			btn4mADecCoarse.TabIndex = 0;
			btn4mADecCoarse.Text = "- -";
			btn4mADecCoarse.UseVisualStyleBackColor = true;
			btn4mADecCoarse.Click += calRoutine;

			// group20mAPoint
			group20mAPoint.Controls.Add(label2);
			group20mAPoint.Controls.Add(btn20mAReset);
			group20mAPoint.Controls.Add(txt20mAOffset);
			group20mAPoint.Controls.Add(btn20mAIncCoarse);
			group20mAPoint.Controls.Add(btn20mAIncFine);
			group20mAPoint.Controls.Add(btn20mADecFine);
			group20mAPoint.Controls.Add(btn20mADecCoarse);
			group20mAPoint.Enabled = false;
			group20mAPoint.Location = new Point(17, 201);
			group20mAPoint.Name = "group20mAPoint";
			group20mAPoint.Size = new Size(380, 163);
			group20mAPoint.TabIndex = 1;
			group20mAPoint.TabStop = false;
			group20mAPoint.Text = "20mA Calibration";

			// label2
			label2.AutoSize = true;
			label2.Location = new Point(144, 82);
			label2.Name = "label2";
			label2.Size = new Size(91, 20);
			label2.TabIndex = 8;
			label2.Text = "Offset (mA)";

			// btn20mAReset
			btn20mAReset.Location = new Point(113, 122);
			btn20mAReset.Name = "btn20mAReset";
			btn20mAReset.Size = new Size(150, 35);
			btn20mAReset.TabIndex = 4;
			btn20mAReset.Text = "&Reset to Zero";
			btn20mAReset.UseVisualStyleBackColor = true;
			btn20mAReset.Click += calRoutine;

			// txt20mAOffset
			txt20mAOffset.Location = new Point(140, 50);
			txt20mAOffset.Name = "txt20mAOffset";
			txt20mAOffset.ReadOnly = true;
			txt20mAOffset.Size = new Size(100, 26);
			txt20mAOffset.TabIndex = 4;
			txt20mAOffset.TabStop = false;

			// btn20mAIncCoarse
			btn20mAIncCoarse.Location = new Point(325, 41);
			btn20mAIncCoarse.Name = "btn20mAIncCoarse";
			btn20mAIncCoarse.Size = new Size(45, 45);
			btn20mAIncCoarse.TabIndex = 3;
			btn20mAIncCoarse.Text = "+ +";
			btn20mAIncCoarse.UseVisualStyleBackColor = true;
			btn20mAIncCoarse.Click += calRoutine;

			// btn20mAIncFine
			btn20mAIncFine.Location = new Point(274, 41);
			btn20mAIncFine.Name = "btn20mAIncFine";
			btn20mAIncFine.Size = new Size(45, 45);
			btn20mAIncFine.TabIndex = 2;
			btn20mAIncFine.Text = "+";
			btn20mAIncFine.UseVisualStyleBackColor = true;
			btn20mAIncFine.Click += calRoutine;

			// btn20mADecFine
			btn20mADecFine.Location = new Point(57, 41);
			btn20mADecFine.Name = "btn20mADecFine";
			btn20mADecFine.Size = new Size(45, 45);
			btn20mADecFine.TabIndex = 1;
			btn20mADecFine.Text = "-";
			btn20mADecFine.UseVisualStyleBackColor = true;
			btn20mADecFine.Click += calRoutine;

			// btn20mADecCoarse
			btn20mADecCoarse.Location = new Point(6, 41);
			btn20mADecCoarse.Name = "btn20mADecCoarse";
			btn20mADecCoarse.Size = new Size(45, 45);
			btn20mADecCoarse.TabIndex = 0;
			btn20mADecCoarse.Text = "- -";
			btn20mADecCoarse.UseVisualStyleBackColor = true;
			btn20mADecCoarse.Click += calRoutine;

			// btnRestart
			btnRestart.Location = new Point(17, 382);
			btnRestart.Name = "btnRestart";
			btnRestart.Size = new Size(114, 44);
			btnRestart.TabIndex = 0;
			btnRestart.Text = "R&estart";
			btnRestart.UseVisualStyleBackColor = true;
			btnRestart.Click += calRoutine;

			// btnFinish
			btnFinish.Location = new Point(283, 382);
			btnFinish.Name = "btnFinish";
			btnFinish.Size = new Size(114, 44);
			btnFinish.TabIndex = 2;
			btnFinish.Text = "&Finish";
			btnFinish.UseVisualStyleBackColor = true;
			btnFinish.Click += btnFinish_Click;

			// statusStrip
			statusStrip.ImageScalingSize = new Size(24, 24);
			statusStrip.Items.AddRange(new ToolStripItem[] { stripErrorStatus, stripOutputCurrent });
			statusStrip.Location = new Point(14, 447);
			statusStrip.Name = "statusStrip";
			statusStrip.Size = new Size(390, 32);
			statusStrip.TabIndex = 4;
			statusStrip.Text = "statusStrip1";

			// stripErrorStatus
			stripErrorStatus.Name = "stripErrorStatus";
			stripErrorStatus.Size = new Size(87, 25);
			stripErrorStatus.Text = "No Errors";

			// stripOutputCurrent
			stripOutputCurrent.Name = "stripOutputCurrent";
			stripOutputCurrent.Padding = new Padding(10, 0, 0, 0);
			stripOutputCurrent.Size = new Size(126, 25);
			stripOutputCurrent.Text = "Output: 4mA";
			stripOutputCurrent.TextAlign = ContentAlignment.MiddleRight;

			// errorTimer
			errorTimer.Interval = 1000;
			errorTimer.Tick += errorTimer_Tick;

			// btnReconnectLoop
			btnReconnectLoop.Location = new Point(157, 373);
			btnReconnectLoop.Name = "btnReconnectLoop";
			btnReconnectLoop.Size = new Size(104, 62);
			btnReconnectLoop.TabIndex = 1;
			btnReconnectLoop.Text = "Reconnect Loop";
			btnReconnectLoop.UseVisualStyleBackColor = true;
			btnReconnectLoop.Visible = false;
			btnReconnectLoop.Click += btnReconnectLoop_Click;

			// Interactive420Cal
			AutoScaleDimensions = new SizeF(9F, 20F);
			AutoScaleMode = AutoScaleMode.Font;
			AutoSize = true;
			ClientSize = new Size(418, 493);
			Controls.Add(btnReconnectLoop);
			Controls.Add(statusStrip);
			Controls.Add(btnFinish);
			Controls.Add(btnRestart);
			Controls.Add(group20mAPoint);
			Controls.Add(group4mAPoint);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			Margin = new Padding(4, 5, 4, 5);
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Interactive420Cal";
			Padding = new Padding(14);
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "4-20 Cal";
			FormClosing += Interactive420Cal_Unload;
			group4mAPoint.ResumeLayout(false);
			group4mAPoint.PerformLayout();
			group20mAPoint.ResumeLayout(false);
			group20mAPoint.PerformLayout();
			statusStrip.ResumeLayout(false);
			statusStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
