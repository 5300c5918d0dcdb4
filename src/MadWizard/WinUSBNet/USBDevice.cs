/*
 * Enumerations for the USB layer: the base class codes a device or interface reports, with Unknown
 * at -1 lying outside the byte range of real codes, and whether a device arrived or was removed.
 */
using System.Windows.Forms;
using MadWizard.WinUSBNet.API;

namespace MadWizard.WinUSBNet {
    public enum USBBaseClass {
        Unknown = -1,
        None = 0x00,
        Audio = 0x01,
        CommCDC = 0x02,
        HID = 0x03,
        Physical = 0x05,
        Image = 0x06,
        Printer = 0x07,
        MassStorage = 0x08,
        Hub = 0x09,
        CDCData = 0x0A,
        SmartCard = 0x0B,
        ContentSecurity = 0x0D,
        Video = 0x0E,
        PersonalHealthcare = 0x0F,
        DiagnosticDevice = 0xDC,
        WirelessController = 0xE0,
        Miscellaneous = 0xEF,
        ApplicationSpecific = 0xFE,
        VendorSpecific = 0xFF
    }

    public enum USBEventType {
        DeviceArrival = 0, // system detected a new device        
        DeviceRemoval = 1 // device is gone
    }
}
