/*
 * Gives factory staff one meter call per button through FloMeterComms, laid out one table row per
 * action with the button on the left and its result control on the right. Each handler makes its
 * call, then either shows the result in its row or reports the failure through failed(). The
 * identity line and serial box are filled at construction and again after every serial write
 * attempt, so they show what fm holds at that moment.
 */
using System;
using System.Windows.Forms;
using evaBinaryComms;
using FloLink.Properties;

namespace FloLink
{
	/// <summary>
	/// The factory window, shown when config\production.cfg stands beside the exe: the meter's
	/// identity, serial number, self test, debug data, output test, factory zone copies and the
	/// non-resettable total.
	/// </summary>
	public class ProductionForm : Form
	{
		private readonly FloMeterComms fm;

		internal Label lblInfo, lblSelfTest, lblDebug, lblTotal;
		internal TextBox txtSerial;
		internal CheckBox chkOutputTest;
		internal Button btnWriteSerial, btnSelfTest, btnDebug, btnCopyUserToFactory, btnCopyFactoryToUser, btnReadTotal, btnResetTotal;

		public ProductionForm(FloMeterComms fm)
		{
			this.fm = fm;
			InitializeComponent();
			Text = Resources.ApplicationName + " | Production";
			showIdentity();
		}

		private void showIdentity()
		{
			lblInfo.Text = fm.modelName + "   Serial: " + fm.serialNumber + "   Firmware: " + fm.version.ToString("0.0");
			txtSerial.Text = fm.serialNumber;
		}

		private static void failed(string action)
		{
			MessageBox.Show("Could not " + action + ".", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void btnWriteSerial_Click(object sender, EventArgs e)
		{
			// RefreshID is skipped when the write fails, but showIdentity runs either way, so a
			// failed write puts the serial box back to fm.serialNumber.
			if (!fm.writeSerial(txtSerial.Text) || !fm.RefreshID())
				failed("write the serial number");
			showIdentity();
		}

		private void btnSelfTest_Click(object sender, EventArgs e)
		{
			if (!fm.getSelfTestResults(out byte flags))
				failed("read the self test results");
			else
				lblSelfTest.Text = flags == 0 ? "Passed" : "Failed: flags 0x" + flags.ToString("X2");
		}

		private void btnDebug_Click(object sender, EventArgs e)
		{
			if (!fm.getDebugData(out debugData data, out errorEnum status))
				failed("read the debug data");
			else
				lblDebug.Text = "Input frequency: " + data.inputFreq.ToString("0.00") + " Hz";
		}

		private void chkOutputTest_CheckedChanged(object sender, EventArgs e)
		{
			// This fires on every change of Checked, so each tick and each untick sends one
			// command.
			if (!fm.setOutputTest(chkOutputTest.Checked))
				failed("set the output test");
		}

		private void btnCopyUserToFactory_Click(object sender, EventArgs e)
		{
			if (!fm.copyUserConfigToFactory())
				failed("copy the user settings to the factory zone");
		}

		private void btnCopyFactoryToUser_Click(object sender, EventArgs e)
		{
			if (!fm.copyFacConfigToUser())
				failed("copy the factory settings to the user zone");
		}

		private void btnReadTotal_Click(object sender, EventArgs e)
		{
			if (!fm.getNRVolumeInLiters(out float litres))
				failed("read the non-resettable total");
			else
				lblTotal.Text = litres.ToString("0.000") + " L";
		}

		private void btnResetTotal_Click(object sender, EventArgs e)
		{
			if (!fm.resetNRTotal())
				failed("reset the non-resettable total");
			else
				btnReadTotal_Click(sender, e);
		}

		/// <summary>
		/// A two-column table fills left to right, so the button and its result share one row;
		/// actions with no result pass an empty Label to keep that pairing.
		/// </summary>
		private Button addRow(TableLayoutPanel table, string text, EventHandler click, Control result)
		{
			Button button = new Button { Text = text, AutoSize = true, UseVisualStyleBackColor = true };
			button.Click += click;
			table.Controls.Add(button);
			table.Controls.Add(result);
			return button;
		}

		private void InitializeComponent()
		{
			TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, Dock = DockStyle.Fill, AutoSize = true, Padding = new Padding(10) };
			lblInfo = new Label { AutoSize = true };
			lblSelfTest = new Label { AutoSize = true };
			lblDebug = new Label { AutoSize = true };
			lblTotal = new Label { AutoSize = true };
			txtSerial = new TextBox { Width = 200 };
			chkOutputTest = new CheckBox { Text = "&Output Test", AutoSize = true };
			chkOutputTest.CheckedChanged += chkOutputTest_CheckedChanged;
			table.Controls.Add(lblInfo);
			table.SetColumnSpan(lblInfo, 2);
			btnWriteSerial = addRow(table, "Write &Serial", btnWriteSerial_Click, txtSerial);
			btnSelfTest = addRow(table, "Self &Test", btnSelfTest_Click, lblSelfTest);
			btnDebug = addRow(table, "&Debug Data", btnDebug_Click, lblDebug);
			table.Controls.Add(chkOutputTest);
			table.SetColumnSpan(chkOutputTest, 2);
			btnCopyUserToFactory = addRow(table, "Copy &User to Factory", btnCopyUserToFactory_Click, new Label());
			btnCopyFactoryToUser = addRow(table, "Copy &Factory to User", btnCopyFactoryToUser_Click, new Label());
			btnReadTotal = addRow(table, "Non-resettable &Total", btnReadTotal_Click, lblTotal);
			btnResetTotal = addRow(table, "&Reset Total", btnResetTotal_Click, new Label());

			AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(520, 380);
			Controls.Add(table);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
		}
	}
}
