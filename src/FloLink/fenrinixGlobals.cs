using System;
using System.Net;
using System.Diagnostics;
using System.Reflection;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace FloLink
{
	public class fenrinixGlobals
	{
		public const double gLitreToGallonKFactorConversion = 3.785412;
		public const double gGallonToLitreKFactorConversion = 0.264172;		// 1 U.S. Gallon = 4 Quarts = 8 Pints = 128 Fluid ounces = 3.785 L
		public static string gLastUserDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
		public static readonly string[] gTimeUnitStrings       = { "sec",   "min",       "hr",       "day" };
		public static readonly string[] gVolUnitStringsAbbr    = { "L",     "Gal",   "m3",   "L",    "L",        "iGal",   "cc",   "qt",   "fl.oz",    "cu.ft",  "bbl",   "units"};
		public static readonly double[] gLitreToUnitsConversion = { 1,       0.264172, 0.001,   1,      1,          0.219969, 1000,   1.056688, 33.814022, 0.03531466, 0.0062898, 1};
		public static readonly double[] gUnitsToLitreConversion = { 1,       3.785412, 1000,    1,      1,          4.54609,  0.001,  0.9463529, 0.02957353, 28.31685,  158.9873, 1};

        public static string updateFilePath = null;
		public static bool updateReadyForInstall = false;

		static WebClient webClient = null;		// needed for high level downloader callback hooks

		#region UPDATER CODE
		public static int checkForProductUpdates(Form parentWindow)
		{
			Boolean foundUpdates = false;
			string downloadFileURI;
			string releaseVersion;
			string downloadPath;	// location to save file for installation
			XmlDocument releaseDoc = new XmlDocument();
			releaseDoc.XmlResolver = null;
			ModelessMessage busyMessage;

			// must be included - without it, we don't have TLS1.2 support
			// and the auto-update package is impossible to access
			ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;

			if (webClient == null)
			{
				webClient = new WebClient();
			}

			// download the product updates list
			downloadPath = Path.GetTempPath() + @"fenrinix_upd.xml";
			try
			{
				webClient.DownloadFile( FloLink.Properties.Resources.ApplicationUpdateFileURL, downloadPath);
			}
			catch
			{
				MessageBox.Show("Unable to check for updates. Check internet connection and try again.",
				    "Software Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
				 return 0;
			}

			// load the list, then destroy the temporary file
			try
			{
				releaseDoc.Load(downloadPath);
			}
			catch (XmlException)
			{
				MessageBox.Show("Update check failed. Please try again later.\n\nIf the error persists, contact Customer Support.\n\n",
					"Software Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 0;
			}
			finally
			{
				File.Delete(downloadPath);
			}

			// find the product under updt
			XmlNode nodeToCheck = releaseDoc.DocumentElement.SelectSingleNode("//releases/update[@type='standard']");

			// be sure we found anything to check versus
			if (nodeToCheck == null)
			{
				MessageBox.Show("No updates were found.",
				    "Software Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
				return 0;
			}

			// read data from it
			try
			{
				releaseVersion = nodeToCheck["version"].InnerText;
				downloadFileURI = nodeToCheck["dlpath"].InnerText;
			}
			catch (System.NullReferenceException)
			{
				MessageBox.Show("Update check failed. Please try again later.\n\nIf the error persists, contact Customer Support.\n\n",
					"Software Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 0;
			}

			// check for an update
			if (releaseVersion != FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion)
			{
				foundUpdates = true;
			}

			// if any updates were found
			if (foundUpdates == true)
			{
				DialogResult userResponse = MessageBox.Show(
					   "A new version of " + FloLink.Properties.Resources.ApplicationName + " (" + releaseVersion +
					   ") is available.\nDo you want to download and install it?" +
					   "\n\nAny Uncommitted Changes will be discarded.",
					   "Software Update", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				// exit if we shouldn't proceed
				if (userResponse == DialogResult.No) return 0;

				// derive local file path
				updateFilePath = Path.GetTempPath() + System.Guid.NewGuid().ToString().Substring(0, 8) + "_fenrinix" + Path.GetExtension(downloadFileURI);

				// create and show a watch message, so the user knows we're still downloading
				busyMessage = new ModelessMessage(parentWindow, "Downloading update...");
				busyMessage.Show(parentWindow);
				busyMessage.Refresh();
				parentWindow.Cursor = Cursors.WaitCursor;

				try
				{
					webClient.DownloadFile(downloadFileURI, updateFilePath);
					updateReadyForInstall = true;
				}
				catch
				{
					// restore the cursor
					parentWindow.Cursor = Cursors.Default;

					// get store page address
					try
					{
						downloadFileURI = nodeToCheck["browserpage"].InnerText;
					}
					catch
					{
						downloadFileURI = null;
					}

					// try to auto-launch the browser and go to the store page
					if (downloadFileURI == null)
					{
						MessageBox.Show("Failed to download update. Please try again.\n\nIf the error persists, contact Customer Support.",
						    "Software Update", MessageBoxButtons.OK, MessageBoxIcon.Error);
					}
					else
					{
						userResponse = MessageBox.Show("Failed to download update.\n\n" +
							"Would you like to be directed to our website to download the installer?",
							"Software Update", MessageBoxButtons.YesNo, MessageBoxIcon.Error);

						if (userResponse == DialogResult.Yes)
							Process.Start(downloadFileURI);
					}

					// so we don't proceed w/app destruct
					updateFilePath = null;
					updateReadyForInstall = false;
				}

				// cleanup
				busyMessage.Close();
				busyMessage.Dispose();

				// return cursor to default.
				parentWindow.Cursor = Cursors.Default;
			}
			else // no update detected
			{
			    MessageBox.Show(FloLink.Properties.Resources.ApplicationName + " is already up to date.",
				    "Software Update", MessageBoxButtons.OK, MessageBoxIcon.Information);
			}

			if (updateReadyForInstall == false) return 0;
			return 1;
		}
		#endregion
    }
}
