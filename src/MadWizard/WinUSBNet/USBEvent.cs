namespace MadWizard.WinUSBNet
{
	/// <summary>
	/// Raised when a USB device arrives or is removed.
	/// </summary>
	public delegate void USBEventHandler(object sender,USBEvent e);

	/// <summary>
	/// The change a USBEventHandler is told of.
	/// </summary>
	public class USBEvent : System.EventArgs
	{
		public USBEventType Type;
	}

}
