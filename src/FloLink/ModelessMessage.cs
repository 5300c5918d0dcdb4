using System.Drawing;
using System.Windows.Forms;

namespace FloLink
{
	/// <summary>
	/// A small window with one message, left open while the caller works.
	/// </summary>
	public class ModelessMessage : Form
	{
		public ModelessMessage(Form parent, string message)
		{
			Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
			ClientSize = new Size(300, 80);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ControlBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			Location = new Point(parent.Left + (parent.Width - Width) / 2, parent.Top + (parent.Height - Height) / 2);
			Text = Properties.Resources.ApplicationName;
		}
	}
}
