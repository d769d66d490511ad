/*
 * Supplies this recorder's device ID through one lazily created shared instance. GetDeviceId
 * prefers a one-line "deviceid" file in the application data folder and otherwise keeps the ID
 * from settings. A non-empty ID that parses as a hexadecimal int is returned at once. Any other ID
 * makes it ask the registration URL for a new one, offering the user a retry dialog after each
 * failure, and a non-empty result is written to the file so later calls read it back.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace TimeRecorder.Classes
{
    class DeviceIDHelper
    {
		private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		private static volatile DeviceIDHelper instance;
		private static object syncRoot = new Object();

		public String FolderPath { get; set; }
		private String deviceID;	

		public static DeviceIDHelper Instance
		{
			get
			{
				// The lock covers both the null check and the creation, so concurrent first
				// callers share one instance.
				lock (syncRoot)
				{
					if (instance == null)
					{
						instance = new DeviceIDHelper();
					}

					return instance;
				}
			}
		}

		private DeviceIDHelper()
		{
			deviceID = Properties.Settings.Default.DeviceId;
			FolderPath = Properties.Settings.Default.ApplicationDataFolder;
		}

		public async Task<string> GetDeviceId()
		{
			if (!Directory.Exists(FolderPath))
			{
				Directory.CreateDirectory(FolderPath);
			}

			var filePath = Path.Combine(FolderPath, "deviceid");
			if (File.Exists(filePath)) 
			{
                var lines = File.ReadAllLines(filePath);
                // A file with zero or several lines is ignored, and deviceID keeps the settings
                // value.
                if (lines.Length == 1)
                {
                    deviceID = lines[0];
                }
            }

			// For example "1a2b" passes, while "device-7" or a hex value too large for an int
			// fails and leads to a new registration.
			if (!string.IsNullOrEmpty(deviceID) && int.TryParse(deviceID, NumberStyles.HexNumber, Thread.CurrentThread.CurrentCulture, out _))
			{
				return deviceID;
			}

			try
			{
				do
				{
					try
					{
                        using (var client = new System.Net.WebClient())
                        {
                            var data = JsonSerializer.Deserialize<List<RegisterDeviceReply>>(client.DownloadString(
                                Properties.Settings.Default.RegisterDeviceUrl));
                            // Uses the first element of the returned JSON array; an empty array
                            // throws here and is logged like any other failure.
                            deviceID = data[0].deviceid;
                        }
					}
					catch (System.Net.Sockets.SocketException e)
					{
						logger.Error("Could not get device ID. SocketException.", e);
					}
					catch (Exception ex)
					{
						logger.Error("Could not get device ID.", ex);
					}
				}
				// Loops until an ID is set or the user answers No; on No the method returns the
				// still-empty ID to its caller.
				while (string.IsNullOrEmpty(deviceID) && MessageBox.Show(
						"Setting DeviceID failed. Retry? (No closes the application)",
						"Error",
						MessageBoxButtons.YesNo) == DialogResult.Yes);

				// Only a non-empty ID is written, so a failed registration leaves an existing file
				// as it was.
				if (!string.IsNullOrEmpty(deviceID))
				{
					File.Create(filePath).Close();
					File.WriteAllLines(filePath, new String[] { deviceID });
					logger.Info(String.Format("DeviceID set to '{0}'", deviceID));
				}
			}
			catch (Exception ex)
			{
				logger.Error("Could not get device ID.", ex);
			}

			return deviceID;
		}
	}
}
