// Stand-in for the part of System.Management (WMI) that Form1.GetSerialPorts calls; Mono's
// System.Management throws NotImplementedException. The searcher lists this machine's serial
// ports, whatever the query, each with Name and Caption the port name and PNPDeviceID
// USB\VID_xxxx&PID_yyyy\port where /sys tells the port's USB ids, else the port name.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;

namespace System.Management
{
    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementBaseObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object GetPropertyValue(string propertyName)
        {
            return properties[propertyName];
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
        {
        }

        public List<ManagementBaseObject> Get()
        {
            return SerialPort.GetPortNames().Select(port => new ManagementBaseObject(new Dictionary<string, object>
            {
                { "Name", port },
                { "Caption", port },
                { "PNPDeviceID", UsbDeviceId(port) },
            })).ToList();
        }

        /// <summary>
        /// The USB interface behind /dev/ttyUSBn or /dev/ttyACMn names its ids in its uevent as
        /// PRODUCT=vid/pid/version, in hex.
        /// </summary>
        private static string UsbDeviceId(string port)
        {
            string uevent = "/sys/class/tty/" + Path.GetFileName(port) + "/device/uevent";
            string product = File.Exists(uevent) ? File.ReadAllLines(uevent).FirstOrDefault(line => line.StartsWith("PRODUCT=")) : null;
            if (product == null)
                return port;
            string[] ids = product.Substring("PRODUCT=".Length).Split('/');
            return "USB\\VID_" + Convert.ToInt32(ids[0], 16).ToString("X4") + "&PID_" + Convert.ToInt32(ids[1], 16).ToString("X4") + "\\" + port;
        }

        public void Dispose()
        {
        }
    }
}
