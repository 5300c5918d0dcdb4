/*
 * Runs a settings session for one meter through FloMeterComms. On Load it hides the parent, checks
 * the PIN, reads every setting into the grid and starts a one-second status poll. The grid is the
 * working copy: Read refills it from the meter, Open refills it from a file merged over the last
 * meter read, and Write and Save both take its values through gridValues. Each row's Tag keeps its
 * configID, so the grid turns back into a dictionary without parsing the shown text. A failed
 * meter call shows a message box and leaves the grid as it was.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using evaBinaryComms;
using FloLink.Properties;

namespace FloLink
{
	/// <summary>
	/// The configuration window Form1 opens for a connected meter: PIN entry, the meter's settings
	/// in a grid, settings files, live status, volume reset and the PIN. It hides Form1 while open.
	/// </summary>
	public class ConfigForm : Form
	{
		protected readonly FloMeterComms fm;
		private readonly Form1 parent;
		/// <summary>The settings last read from the meter; the reference for opened files.</summary>
		private Dictionary<configID, float> meterSettings;
		/// <summary>Everything that writes to the meter, disabled when the PIN is skipped.</summary>
		private readonly List<Control> writeControls = new List<Control>();

		private FlowLayoutPanel panelButtons;
		internal DataGridView gridSettings;
		internal Button btnRead, btnWrite, btnSave, btnOpen, btnResetVolume, btnSetPin, btnResetPin;
		internal Label lblFlow, lblVolume, lblTotal, lblError;
		/// <summary>
		/// A Windows Forms timer, so each tick runs on the UI thread and can set the status labels
		/// directly.
		/// </summary>
		private Timer statusTimer;

		public ConfigForm(Form1 parent, FloMeterComms fm)
		{
			this.parent = parent;
			this.fm = fm;
			InitializeComponent();
			Text = Resources.ApplicationName + " | " + fm.modelName + " (" + fm.serialNumber + ")";
			// This comes after InitializeComponent because the buttons are null until it has run.
			writeControls.AddRange(new Control[] { btnWrite, btnResetVolume, btnSetPin, btnResetPin });
		}

		private void ConfigForm_Load(object sender, EventArgs e)
		{
			parent.Visible = false;
			if (!unlock())
			{
				// Close is posted rather than called, so it runs only after this Load handler has
				// returned.
				BeginInvoke((Action)Close);
				return;
			}
			// Settings are read before the timer starts so that decimals() already has the meter's
			// decimal places on the first tick.
			readSettings();
			statusTimer.Start();
		}

		/// <summary>
		/// Asks for the PIN when the meter has one; false when the user cancels. Skip PIN leaves the
		/// window read-only. The 4-20mA transmitter checks the PIN itself, other meters here.
		/// </summary>
		private bool unlock()
		{
			if (!fm.getPinNo(out byte[] pin))
			{
				MessageBox.Show("Could not read the meter's PIN.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			// A PIN of all zeros skips the dialog and leaves writing allowed; an empty array
			// passes the same test, since All is true on no elements.
			if (pin.All(digit => digit == 0))
				return true;

			using (PinProtect pinEntry = fm.model == model_t.modelOM420 ? new PinProtect(PinProtectMode.UNLOCK, fm) : new PinProtect(PinProtectMode.UNLOCK, pin))
			{
				pinEntry.ShowDialog(this);
				if (pinEntry.CANCELLED)
					return false;
				if (pinEntry.READ_ONLY)
				{
					// This runs at Load, after every constructor, so buttons that subclasses add
					// through addWriteButton in their constructors are already in the list.
					foreach (Control control in writeControls)
						control.Enabled = false;
					// Read and Open stay enabled, so the read-only grid can still be refilled,
					// just not edited.
					gridSettings.ReadOnly = true;
				}
			}
			return true;
		}

		internal void readSettings()
		{
			if (!fm.configUploadAll(out Dictionary<configID, float> settings))
			{
				MessageBox.Show("Could not read the settings from the meter.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// meterSettings is replaced only on a successful read, so a failed Read keeps the
			// earlier reference for openFile and decimals.
			meterSettings = settings;
			fillGrid(settings);
		}

		private void fillGrid(Dictionary<configID, float> settings)
		{
			gridSettings.Rows.Clear();
			// Rows are ordered by the numeric value of the id, which the first column shows in
			// hex; id 10, for example, shows as 0A.
			foreach (KeyValuePair<configID, float> setting in settings.OrderBy(item => item.Key))
			{
				int row = gridSettings.Rows.Add(((int)setting.Key).ToString("X2"), setting.Key.ToString(), setting.Value);
				gridSettings.Rows[row].Tag = setting.Key;
			}
		}

		private Dictionary<configID, float> gridValues()
		{
			// Every Tag comes from a dictionary key, and users cannot add rows, so ToDictionary
			// never meets a duplicate or a null Tag; a null cell gives 0 through Convert.ToSingle.
			return gridSettings.Rows.Cast<DataGridViewRow>()
				.ToDictionary(row => (configID)row.Tag, row => Convert.ToSingle(row.Cells[2].Value));
		}

		private void btnRead_Click(object sender, EventArgs e)
		{
			readSettings();
		}

		private void btnWrite_Click(object sender, EventArgs e)
		{
			// Sends every row as it stands, including the ones the user never touched.
			if (!fm.configDownloadAll(gridValues(), false))
				MessageBox.Show("Could not write the settings to the meter.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Asks for a settings file, starting in the folder last used, which then holds the one
		/// chosen; null when the user cancels.
		/// </summary>
		private string chooseFile(FileDialog dialog)
		{
			// The using disposes the dialog the caller made, so each caller passes a new one.
			using (dialog)
			{
				// The folder is kept in a static, so Save and Open each start where the last file
				// choice was made.
				dialog.InitialDirectory = fenrinixGlobals.gLastUserDirectory;
				dialog.Filter = "Settings files (*.cfg)|*.cfg|All files (*.*)|*.*";
				if (dialog.ShowDialog(this) != DialogResult.OK)
					return null;
				fenrinixGlobals.gLastUserDirectory = Path.GetDirectoryName(dialog.FileName);
				return dialog.FileName;
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			string fileName = chooseFile(new SaveFileDialog());
			if (fileName != null)
				saveFile(fileName);
		}

		internal void saveFile(string fileName)
		{
			if (!new binConfigFile().WriteConfigFile(fileName, gridValues()))
				MessageBox.Show("Could not save the settings file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void btnOpen_Click(object sender, EventArgs e)
		{
			string fileName = chooseFile(new OpenFileDialog());
			if (fileName != null)
				openFile(fileName);
		}

		/// <summary>
		/// Fills the grid from a settings file; ids the file lacks keep the meter's values. Nothing
		/// reaches the meter before Write to Meter.
		/// </summary>
		internal void openFile(string fileName)
		{
			// This needs a successful meter read first: while meterSettings is still null, the
			// ReadOnlyDictionary constructor throws.
			if (!new binConfigFile().ReadConfigFile(fileName, out Dictionary<configID, float> settings, new ReadOnlyDictionary<configID, float>(meterSettings)))
				MessageBox.Show("Could not read the settings file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			else
				fillGrid(settings);
		}

		private int decimals(configID id)
		{
			// Gives the meter's decimal-place setting truncated to an int (2.0f gives 2), or -1
			// when no settings have been read or the id is not among them.
			return meterSettings != null && meterSettings.TryGetValue(id, out float value) ? (int)value : -1;
		}

		internal void statusTimer_Tick(object sender, EventArgs e)
		{
			if (!fm.getStatusText(out string flow, out string volume, out string total, out string error,
				decimals(configID.cfgDecRate), decimals(configID.cfgDecAccum), decimals(configID.cfgDecTotal)))
			{
				// The timer stops before the message box so that ticks during the box cannot stack
				// more boxes; nothing in this class starts it again.
				statusTimer.Stop();
				MessageBox.Show("Could not read the meter's status.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			lblFlow.Text = "Flow rate: " + flow;
			lblVolume.Text = "Volume: " + volume;
			lblTotal.Text = "Total: " + total;
			lblError.Text = error;
		}

		private void btnResetVolume_Click(object sender, EventArgs e)
		{
			if (!fm.resetVolume())
				MessageBox.Show("Could not reset the volume.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void btnSetPin_Click(object sender, EventArgs e)
		{
			using (PinProtect pinEntry = new PinProtect(PinProtectMode.SET, fm))
				pinEntry.ShowDialog(this);
		}

		private void btnResetPin_Click(object sender, EventArgs e)
		{
			// saveConfig runs only after resetPIN succeeds, and a failure at either step shows the
			// same message.
			if (!fm.resetPIN() || !fm.saveConfig())
				MessageBox.Show("Could not reset the PIN.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void ConfigForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Stops polling so that no tick reaches the meter while the window closes.
			statusTimer.Stop();
		}

		private Button addButton(string text, EventHandler click)
		{
			Button button = new Button { Text = text, AutoSize = true, UseVisualStyleBackColor = true };
			button.Click += click;
			panelButtons.Controls.Add(button);
			return button;
		}

		/// <summary>Adds a button that writes to the meter, disabled with the others when read-only.</summary>
		protected Button addWriteButton(string text, EventHandler click)
		{
			Button button = addButton(text, click);
			writeControls.Add(button);
			return button;
		}

		/// <summary>
		/// The grid is added first so it docks last and fills the space the bottom panels leave;
		/// the status panel, added last, docks first and sits below the buttons. The value column's
		/// float ValueType makes the grid parse edits to float before gridValues reads them.
		/// </summary>
		private void InitializeComponent()
		{
			gridSettings = new DataGridView();
			panelButtons = new FlowLayoutPanel();
			FlowLayoutPanel panelStatus = new FlowLayoutPanel();
			statusTimer = new Timer();
			SuspendLayout();

			// gridSettings
			gridSettings.AllowUserToAddRows = false;
			gridSettings.AllowUserToDeleteRows = false;
			gridSettings.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
			gridSettings.Dock = DockStyle.Fill;
			gridSettings.RowHeadersVisible = false;
			gridSettings.Columns.Add("colId", "Id");
			gridSettings.Columns.Add("colName", "Setting");
			gridSettings.Columns.Add("colValue", "Value");
			gridSettings.Columns[0].ReadOnly = true;
			gridSettings.Columns[1].ReadOnly = true;
			gridSettings.Columns[2].ValueType = typeof(float);

			// panelButtons
			panelButtons.AutoSize = true;
			panelButtons.Dock = DockStyle.Bottom;
			btnRead = addButton("&Read from Meter", btnRead_Click);
			btnWrite = addButton("&Write to Meter", btnWrite_Click);
			btnSave = addButton("&Save to File", btnSave_Click);
			btnOpen = addButton("&Open File", btnOpen_Click);
			btnResetVolume = addButton("Reset &Volume", btnResetVolume_Click);
			btnSetPin = addButton("Set &PIN", btnSetPin_Click);
			btnResetPin = addButton("Reset P&IN", btnResetPin_Click);

			// panelStatus
			panelStatus.AutoSize = true;
			panelStatus.Dock = DockStyle.Bottom;
			lblFlow = new Label { AutoSize = true };
			lblVolume = new Label { AutoSize = true };
			lblTotal = new Label { AutoSize = true };
			lblError = new Label { AutoSize = true };
			panelStatus.Controls.AddRange(new Control[] { lblFlow, lblVolume, lblTotal, lblError });

			// statusTimer
			statusTimer.Interval = 1000;
			statusTimer.Tick += statusTimer_Tick;

			// ConfigForm
			ClientSize = new System.Drawing.Size(640, 560);
			Controls.Add(gridSettings);
			Controls.Add(panelButtons);
			Controls.Add(panelStatus);
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Load += ConfigForm_Load;
			FormClosing += ConfigForm_FormClosing;
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
