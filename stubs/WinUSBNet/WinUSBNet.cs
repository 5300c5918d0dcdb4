// Stand-in for the WinUSBNet classes that are not here (USBDevice, USBDeviceInfo, USBInterface,
// USBPipe, USBPipePolicy). The WinUSB driver and the USB meter are not on this machine, so a
// device is a UDP endpoint on loopback and a bulk transfer is one datagram: the setting
// WINUSB_DEVICES (host:port, comma-separated) lists the devices that GetDevices returns.
using System;
using System.Net;
using System.Net.Sockets;
using MadWizard.WinUSBNet.API;

namespace MadWizard.WinUSBNet
{
    /// <summary>
    /// A device found by GetDevices; its DevicePath holds the host:port it answers on.
    /// </summary>
    public class USBDeviceInfo
    {
        internal DeviceDetails Details;

        internal USBDeviceInfo(DeviceDetails details)
        {
            Details = details;
        }
    }

    public class USBDevice : IDisposable
    {
        private readonly UdpClient client;

        public USBInterface[] Interfaces { get; }

        /// <summary>
        /// Lists the devices of WINUSB_DEVICES; the interface guid is not checked, every listed
        /// endpoint stands for a device of it.
        /// </summary>
        public static USBDeviceInfo[] GetDevices(string guidString)
        {
            string setting = Environment.GetEnvironmentVariable("WINUSB_DEVICES") ?? "";
            string[] endpoints = setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            USBDeviceInfo[] devices = new USBDeviceInfo[endpoints.Length];
            for (int i = 0; i < endpoints.Length; i++)
            {
                DeviceDetails details = new DeviceDetails();
                details.DevicePath = endpoints[i].Trim();
                devices[i] = new USBDeviceInfo(details);
            }
            return devices;
        }

        public USBDevice(USBDeviceInfo deviceInfo)
        {
            string[] hostPort = deviceInfo.Details.DevicePath.Split(':');
            client = new UdpClient(hostPort[0], int.Parse(hostPort[1]));
            USBInterface commInterface = new USBInterface(new USBPipe(client), new USBPipe(client));
            Interfaces = new[] { commInterface };
        }

        public void Dispose()
        {
            client.Close();
        }
    }

    public class USBInterface
    {
        public USBPipe InPipe { get; }
        public USBPipe OutPipe { get; }

        internal USBInterface(USBPipe inPipe, USBPipe outPipe)
        {
            InPipe = inPipe;
            OutPipe = outPipe;
        }
    }

    public class USBPipe
    {
        private readonly UdpClient client;

        public USBPipePolicy Policy { get; } = new USBPipePolicy();

        internal USBPipe(UdpClient client)
        {
            this.client = client;
        }

        public void Write(byte[] buffer, int offset, int length)
        {
            byte[] datagram = new byte[length];
            Array.Copy(buffer, offset, datagram, 0, length);
            client.Send(datagram, length);
        }

        /// <summary>
        /// Returns the bytes of one datagram; throws a SocketException when none comes within
        /// PipeTransferTimeout.
        /// </summary>
        public int Read(byte[] buffer, int offset, int length)
        {
            client.Client.ReceiveTimeout = Policy.PipeTransferTimeout;
            IPEndPoint sender = null;
            byte[] datagram = client.Receive(ref sender);
            int count = Math.Min(length, datagram.Length);
            Array.Copy(datagram, 0, buffer, offset, count);
            return count;
        }
    }

    public class USBPipePolicy
    {
        /// <summary>Time in ms a transfer may take; 0 waits for ever.</summary>
        public int PipeTransferTimeout { get; set; }

        /// <summary>Kept for the callers; a datagram always ends its transfer.</summary>
        public bool ShortPacketTerminate { get; set; }
    }
}
