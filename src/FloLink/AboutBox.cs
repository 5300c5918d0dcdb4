using System.Drawing;
using System.Windows.Forms;

namespace FloLink
{
	/// <summary>
	/// Help > About: the product, version, copyright, company and description of the assembly.
	/// </summary>
	public class AboutBox : Form
	{
		public AboutBox()
		{
			Label info = new Label
			{
				Text = Interactive420Cal.AssemblyProduct + "\nVersion " + Interactive420Cal.AssemblyVersion + "\n" + Interactive420Cal.AssemblyCopyright
					+ "\n" + Interactive420Cal.AssemblyCompany + "\n\n" + Interactive420Cal.AssemblyDescription,
				Location = new Point(12, 12),
				Size = new Size(356, 150)
			};
			// With DialogResult set on the button, a click ends ShowDialog with OK without any
			// click handler, and AcceptButton lets Enter do the same.
			Button ok = new Button { Text = "&OK", DialogResult = DialogResult.OK, Location = new Point(293, 170) };
			Controls.Add(info);
			Controls.Add(ok);
			AcceptButton = ok;
			ClientSize = new Size(380, 205);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About " + Interactive420Cal.AssemblyTitle;
		}
	}
}
