using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.IO.Ports;
using MadWizard.WinUSBNet;


using evaBinaryComms;

namespace FloLink
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region VARIABLE AND STRUCT DECLARATIONS
		FloMeterComms FM = null;

		internal DeviceInfo[] userDeviceList;
		internal class DeviceInfo
		{
			internal int listIndex;
			internal string modelName;
			internal string serialNumber;
			internal bool isCOMPort;

			// COM port only
			internal string COMPortName;

			// USB only
			internal USBDeviceInfo winUSBDevice;
		}

		// for serial port detail on serial indexing
		const string namePattern = "(COM\\d+)";
		const string vidPattern = "VID_([0-9A-F]{4})";
		const string pidPattern = "PID_([0-9A-F]{4})";

		struct ComPort
		{
			public string name, vid, pid, description;
		}
		#endregion
		public Form1()
		{
			InitializeComponent();
		}


		#region UI EVENTS
		private void Form1_Load(object sender, System.EventArgs e)
		{
			// limit to a single instance
			if (Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1)
			{
				MessageBox.Show("Only one instance of "+Properties.Resources.ApplicationName+" can be active at a time.\n\nThis window will now close",
					"Run Limit Exceeded",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
				this.Close();
			}
			this.Text = Properties.Resources.ApplicationName;
			helpManualMenuItem.Text = Properties.Resources.ApplicationName + " " + helpManualMenuItem.Text;
			helpVideosMenuItem.Text = Properties.Resources.ApplicationName + " " + helpVideosMenuItem.Text;

			// only show production options if the button is specified
			if (System.IO.File.Exists(Application.StartupPath + "\\config\\production.cfg") == true)
			{
				btnProduction.Visible = true;
			}
			else
			{
				btnProduction.Enabled = false;
				btnProduction.Visible = false;
			}

			//try to find flowmeters
			timerPoll.Enabled = true;
			timerPoll.Start();
		}

		private void Form1_Unload(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			if (fenrinixGlobals.updateReadyForInstall == true)
			{	// must close prior to exec'ing new exe
				Process.Start(fenrinixGlobals.updateFilePath);
			}
		}

		List<ComPort> GetSerialPorts()
		{
			List<ComPort> ports;
			using (var searcher = new ManagementObjectSearcher("SELECT * FROM WIN32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
			{
				ports = searcher.Get().Cast<ManagementBaseObject>().ToList().
							Select(p => {
								ComPort portToReturn = new ComPort();
								portToReturn.name = p.GetPropertyValue("Name").ToString();
								portToReturn.vid = p.GetPropertyValue("PNPDeviceID").ToString();
								portToReturn.description = p.GetPropertyValue("Caption").ToString();

								Match m1 = Regex.Match(portToReturn.name, namePattern);
								Match m2 = Regex.Match(portToReturn.vid, vidPattern, RegexOptions.IgnoreCase);
								Match m3 = Regex.Match(portToReturn.vid, pidPattern, RegexOptions.IgnoreCase);
								if (m1.Success)
									portToReturn.name = m1.Groups[1].Value;
								if (m2.Success)
									portToReturn.vid = m2.Groups[1].Value;
								if (m3.Success)
									portToReturn.pid = m3.Groups[1].Value;

								return portToReturn;
							}).ToList();
			}
			return ports;
		}

		private void refreshUSBDeviceList()
		{
			string strDeviceName;
            whoAreYouData whoAmI = new whoAreYouData();

            List<ComPort> ports = GetSerialPorts().FindAll(c => c.vid.Equals("15A2") && c.pid.Equals("0101"));
			USBDeviceInfo[] onlyUSBFMs = USBDevice.GetDevices(FloMeterComms.FenrinixGUIDstring);
			timerPoll.Stop();

			// realloc list if needed
			if ((userDeviceList == null) || ((onlyUSBFMs.Length + ports.Count) != userDeviceList.Length))
			{
				userDeviceList = new DeviceInfo[onlyUSBFMs.Length + ports.Count];
			}
			
			// track "active" list element, will auto-reset if >max
			int previousIndex = listMeters.SelectedIndex;

			// most basic refresh - do it unless the performance is horrible
			listMeters.Items.Clear();

			// add any COM port detected flometers
			int ix = 0;
			if (ports != null)
			{
				foreach (var port in ports) // first, add all of the COM port detected meters
				{
                    try
                    {
                        FloMeterComms comms = new FloMeterComms(port.name);
                        if (comms.Connect(port.name))
                        {
                            try
                            {
                                comms.whoAreYou(out whoAmI);
                            }
                            finally
                            {
                                comms.Disconnect();
                            }

							// add it into the list
							strDeviceName = whoAmI.modelName + " (" + whoAmI.serial + ")" + " on USB: " + port.name;
							listMeters.Items.Add(strDeviceName);
						}
                        else
                        {
                            continue; // if we couldn't connect it's not a good port
                        }
					}
					// dodge exception from slow/half-completed port connect/disconnect cycles overlapping
					catch
					{
						System.Threading.Thread.Sleep(100);
						continue;
					}

					userDeviceList[ix] = new DeviceInfo();
					userDeviceList[ix].listIndex = ix;
					userDeviceList[ix].modelName = String.Copy(whoAmI.modelName);
					userDeviceList[ix].serialNumber = String.Copy(whoAmI.serial);
					userDeviceList[ix].isCOMPort = true;
					userDeviceList[ix].COMPortName = String.Copy(port.name);
					userDeviceList[ix].winUSBDevice = null;
					ix++;
				}
			}

			// add any USB flometers
			if (onlyUSBFMs.Length > 0)
			{
                foreach (var dev1 in onlyUSBFMs)
                {

                    try
                    {
                        FloMeterComms comms1 = new FloMeterComms(dev1);
                        if (comms1.Connect(dev1))
                        {
                            try
                            {
                                comms1.whoAreYou(out whoAmI);
                            }
                            finally
                            {
                                comms1.Disconnect();
                            }

							// add it into the list
							strDeviceName = whoAmI.modelName + " (" + whoAmI.serial + ")";
							listMeters.Items.Add(strDeviceName);
						}
                        else
                        {
                            continue; // if we couldn't connect it's not a good port
                        }
					}
					// dodge exception from slow/half-completed port connect/disconnect cycles overlapping
					catch
					{
						System.Threading.Thread.Sleep(100);
						continue;
					}

					userDeviceList[ix] = new DeviceInfo();
					userDeviceList[ix].listIndex = ix;
					userDeviceList[ix].modelName = String.Copy(whoAmI.modelName);
					userDeviceList[ix].serialNumber = String.Copy(whoAmI.serial);
					userDeviceList[ix].isCOMPort = false;
					userDeviceList[ix].COMPortName = null;
					userDeviceList[ix].winUSBDevice = dev1;
					ix++;
				}
			}

			// if we found any devices
			if (ix > 0)
			{
				btnConnect.Enabled = true;
				btnProduction.Enabled = true;
			}
			else
			{
				btnConnect.Enabled = false;
				btnProduction.Enabled = false;
			}

			// try to list box selection to the most recently changed device
			if (listMeters.Items.Count == 0)
			{
				previousIndex = -1;
			}
			else if (previousIndex == -1)
			{
				previousIndex = 0;
			}
			else if (previousIndex + 1 > listMeters.Items.Count)
			{
				previousIndex = listMeters.Items.Count - 1;
			}
			try
			{
				listMeters.SelectedIndex = previousIndex;
			}
			catch
			{
				System.Threading.Thread.Sleep(50);
			}

			// resume scanning 
			timerPoll.Start();
		}

		private void listMeters_MouseDoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			connect_Click();
		}

		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			if (btnConnect.Text.Contains("Disconnect") == true)
			{
				disconnect_Click();
				return;
			}

			connect_Click();
		}

		private int openSelectedMeter()
		{
			string thisCOMPort;
			int setIndex = listMeters.SelectedIndex;
			if ((setIndex < 0) || (setIndex > this.userDeviceList.Length))
			{
				return -1;
			}

			if (FM != null)
			{
				FM.Disconnect();
				FM = null;
			}

			// try to open/init the device if it's a COM port
			if (userDeviceList[setIndex].isCOMPort == true)
			{
				thisCOMPort = String.Copy(userDeviceList[setIndex].COMPortName);
				FM = new FloMeterComms(thisCOMPort);
				if (FM.Connect(thisCOMPort) == false)
				{
					return -1; // failed
				}
			}
			// or if it's a USB port
			else
			{
				FM = new FloMeterComms(userDeviceList[setIndex].winUSBDevice);
				if (FM.Connect(userDeviceList[setIndex].winUSBDevice) == false)
				{
					return -1; // failed
				}
			}

			return 0;
		}

		private void connect_Click()
		{
			Form ConfigFormToOpen = null;

			timerPoll.Stop();
			timerPoll.Enabled = false;

			// try to open the selected meter
			if (openSelectedMeter() != 0)
			{
				MessageBox.Show("Could not communicate with the flow meter.\nTry disconnecting then reconnecting the USB cable.",
								"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				// resume scanning
				timerPoll.Enabled = true;
				timerPoll.Start();
				return;
			}

			btnConnect.Text = "Dis&connect";
			btnConnect.Enabled = false;

			// determine which form to open
			switch (FM.model)
			{
				case model_t.modelRT10: ConfigFormToOpen = new ConfigRT10(this, FM); break;
				case model_t.modelRT40: ConfigFormToOpen = new ConfigRT40(this, FM); break;
				case model_t.modelEB40: ConfigFormToOpen = new ConfigEB40(this, FM); break;
				case model_t.modelOM420: ConfigFormToOpen = new ConfigBlind420(this, FM); break;
				default: ConfigFormToOpen = null; break;
			}

			// show the appropriate configuration form
			if (ConfigFormToOpen != null)
			{
				ConfigFormToOpen.ShowDialog(this);
				ConfigFormToOpen.Dispose();
			}
			else
			{
				MessageBox.Show("The selected Flow Meter is not supported by this application.", "Invalid Flow Meter");
			}
            Visible = true;

            // once main form is active again, close the port
            
			disconnect_Click();
			btnConnect.Enabled = true;

			// quit the app if we detected an available update
			if (fenrinixGlobals.updateReadyForInstall == true)
			{
				// close this program, the new one will replace it
				this.Close();
			}
			else
			{	// resume scanning 
				timerPoll.Enabled = true;
				timerPoll.Start();
			}
		}

		private void disconnect_Click()
		{
			if (FM != null)
			{
				FM.Disconnect();
				FM = null;
				System.Threading.Thread.Sleep(500);		// required for disconnect debounce!
			}
			btnConnect.Text = "&Connect";
			this.Refresh();

			listMeters.Enabled = true;
			refreshUSBDeviceList();
		}

		private void timerPoll_Tick(object sender, System.EventArgs e)
		{
			refreshUSBDeviceList();
		}

		private void btnProduction_Click(object sender, System.EventArgs e)
		{
			timerPoll.Stop();
			timerPoll.Enabled = false;

			// try to open the selected meter
			if (openSelectedMeter() != 0)
			{
				MessageBox.Show("Could not connect to the flow meter.\r\nPlease check the settings and try again.",
								"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			else
			{
				ProductionForm productionForm = new ProductionForm(FM);

				this.Visible = false;
				productionForm.ShowDialog(this);

				this.Location = productionForm.Location;
				productionForm.Dispose();

				// once main form is active again, close the port
	            disconnect_Click();

				this.Visible = true;
			}

			// resume scanning 
			timerPoll.Enabled = true;
			timerPoll.Start();
		}

		private void helpManualMenuItem_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Resources.ApplicationManualURL);
		}

		private void helpVideosMenuItem_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Resources.ApplicationDemoVideosURL);		
		}

		private void helpUpdateMenuItem_Click(object sender, System.EventArgs e)
		{
			if (fenrinixGlobals.checkForProductUpdates(this) == 1)
			{
			    // close this program, the new one will replace it
				 this.Close();
		    }
        }

		private void helpFeedbackMenuItem_Click(object sender, EventArgs e)
		{
			System.Diagnostics.Process.Start(Properties.Resources.ApplicationFeatureRequestURL);
		}

		private void helpAboutMenuItem_Click(object sender, EventArgs e)
		{
			AboutBox aboutBox = new AboutBox();
			aboutBox.ShowDialog(this);
		}

		private void FileExitMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}
		#endregion
	}
}
