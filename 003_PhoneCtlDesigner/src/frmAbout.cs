/*
 * About box built entirely in the constructor, with no InitializeComponent.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// About box: the program's name and version.
	/// </summary>
	public class frmAbout : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblAbout;
		private System.Windows.Forms.Button btnOK;

		public frmAbout()
		{
			lblAbout = new Label();
			// \r\n\r\n leaves a blank line between the name and the description in the label.
			lblAbout.Text = "PhoneControl.NET Visual Designer\r\n\r\nDesigns the skins of PhoneControl.NET.";
			lblAbout.Location = new Point(12, 12);
			lblAbout.Size = new Size(276, 70);
			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(213, 90);
			Controls.Add(lblAbout);
			Controls.Add(btnOK);
			AcceptButton = btnOK;
			// btnOK is also the cancel button, so Escape clicks it and the dialog returns
			// DialogResult.OK rather than Cancel.
			CancelButton = btnOK;
			ClientSize = new Size(300, 125);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "About";
		}
	}
}
