/*
 * Plain data holders: one device's path, maker and description text, and vendor and product IDs;
 * one pipe's type, ID, maximum packet size and interval; and pipe policy kinds numbered from 1
 * upward.
 */
namespace MadWizard.WinUSBNet.API
{
	struct DeviceDetails
	{
		public string DevicePath;
		public string Manufacturer;
		public string DeviceDescription;

		public ushort VID;
		public ushort PID;
	}

        struct WINUSB_PIPE_INFORMATION
        {
            public USBD_PIPE_TYPE PipeType;
            public byte PipeId;
            public ushort MaximumPacketSize;
            public byte Interval;
        }

        enum POLICY_TYPE
        {
            SHORT_PACKET_TERMINATE=0X01,
            AUTO_CLEAR_STALL,
            PIPE_TRANSFER_TIMEOUT,
            IGNORE_SHORT_PACKETS,
            ALLOW_PARTIAL_READS,
            AUTO_FLUSH,
            RAW_IO
        }
}
