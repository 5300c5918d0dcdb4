using System;
using System.Windows.Forms;
using evaBinaryComms;

namespace FloLink
{
	public class ConfigRT10 : ConfigForm
	{
		public ConfigRT10(Form1 parent, FloMeterComms fm) : base(parent, fm) { }
	}

	public class ConfigRT40 : ConfigForm
	{
		public ConfigRT40(Form1 parent, FloMeterComms fm) : base(parent, fm) { }
	}

	public class ConfigEB40 : ConfigForm
	{
		public ConfigEB40(Form1 parent, FloMeterComms fm) : base(parent, fm) { }
	}

	/// <summary>
	/// The 4-20mA transmitter's window: the shared settings window and the interactive calibration.
	/// </summary>
	public class ConfigBlind420 : ConfigForm
	{
		internal Button btnCalibrate;

		public ConfigBlind420(Form1 parent, FloMeterComms fm) : base(parent, fm)
		{
			btnCalibrate = addWriteButton("4-20mA &Calibration", btnCalibrate_Click);
		}

		/// <summary>
		/// The meter keeps the offsets in µA and the calibration works in mA. Finish saves the
		/// offsets it leaves on the meter; without Finish the calibration restores them itself.
		/// </summary>
		private void btnCalibrate_Click(object sender, EventArgs e)
		{
			float offset4mA = 0, offset20mA = 0;
			if (!fm.readConfig(configID.cfg420uAOffset4mA, ref offset4mA) || !fm.readConfig(configID.cfg420uAOffset20mA, ref offset20mA))
			{
				MessageBox.Show("Could not read the calibration offsets.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			using (Interactive420Cal calibration = new Interactive420Cal(fm, (decimal)offset4mA / 1000, (decimal)offset20mA / 1000))
			{
				calibration.ShowDialog(this);
				if (!calibration.finishClicked)
					return;
				if (!fm.saveConfig())
					MessageBox.Show("Could not save the calibration.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				readSettings();
			}
		}
	}
}
