namespace MadWizard.WinUSBNet
{
	/// <summary>
	/// Raised when a USB device arrives or is removed.
	/// </summary>
	public delegate void USBEventHandler(object sender,USBEvent e);

}
