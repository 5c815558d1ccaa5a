/*
 * Builds a modal options dialog in code: a property grid filling the form edits the given
 * ApplicationProps object directly, and a 40-pixel bottom panel holds OK and Cancel. Grid edits
 * are written into that object as they are made and nothing copies or restores it, so Cancel
 * closes the dialog without undoing them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Options dialog: a property grid over the ApplicationProps it is given, with OK and Cancel.
	/// </summary>
	public class frmOptions : System.Windows.Forms.Form
	{
		private System.Windows.Forms.PropertyGrid grdOptions;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;

		public frmOptions(ApplicationProps pi_oProps)
		{
			grdOptions = new PropertyGrid();
			grdOptions.Dock = DockStyle.Fill;
			grdOptions.SelectedObject = pi_oProps;
			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(130, 8);
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(215, 8);
			Panel l_oButtons = new Panel();
			l_oButtons.Dock = DockStyle.Bottom;
			l_oButtons.Height = 40;
			l_oButtons.Controls.Add(btnOK);
			l_oButtons.Controls.Add(btnCancel);
			// The grid goes in before the panel so the bottom-docked panel takes its strip first
			// and the Fill grid gets only the rest; reversing the order would put the grid under
			// the buttons.
			Controls.Add(grdOptions);
			Controls.Add(l_oButtons);
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(300, 400);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Options";
		}
	}
}
