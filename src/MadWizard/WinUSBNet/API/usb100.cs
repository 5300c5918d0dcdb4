/*
 * Field-for-field layouts of the standard USB configuration, interface and device descriptors,
 * plus the four pipe transfer kinds. Field prefixes follow the USB naming: b is a byte, w a 16-bit
 * word, bcd a binary-coded decimal and i the index of a string descriptor, where 0 means no
 * string.
 */
namespace MadWizard.WinUSBNet.API
{
    internal struct USB_CONFIGURATION_DESCRIPTOR
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// Size of the configuration descriptor together with all the interface and endpoint
        /// descriptors that follow it.
        /// </summary>
        public ushort wTotalLength;
        public byte bNumInterfaces;
        public byte bConfigurationValue;
        public byte iConfiguration;
        public byte bmAttributes;
        public byte MaxPower;
    };

    internal struct USB_INTERFACE_DESCRIPTOR
    {
        public byte bLength;
        public byte bDescriptorType;
        public byte bInterfaceNumber;
        public byte bAlternateSetting;
        public byte bNumEndpoints;
        public byte bInterfaceClass;
        public byte bInterfaceSubClass;
        public byte bInterfaceProtocol;
        public byte iInterface;
    }

    internal struct USB_DEVICE_DESCRIPTOR
    {
        public byte bLength;
        public byte bDescriptorType;
        /// <summary>
        /// Binary-coded decimal USB release, so 0x0200 reads as USB 2.00.
        /// </summary>
        public ushort bcdUSB;
        public byte bDeviceClass;
        public byte bDeviceSubClass;
        public byte bDeviceProtocol;
        public byte bMaxPacketSize0;
        public ushort idVendor;
        public ushort idProduct;
        public ushort bcdDevice;
        public byte iManufacturer;
        public byte iProduct;
        public byte iSerialNumber;
        public byte bNumConfigurations;
    }

    /// <summary>
    /// Counts 0 to 3 in the order shown; WINUSB_PIPE_INFORMATION.PipeType holds one of these.
    /// </summary>
    internal enum USBD_PIPE_TYPE
    {
        UsbdPipeTypeControl,
        UsbdPipeTypeIsochronous,
        UsbdPipeTypeBulk,
        UsbdPipeTypeInterrupt
    }
}
