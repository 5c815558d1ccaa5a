/*
 * Shows a modal list of the Bluetooth devices that BTDevice.BTDevices() holds when the form is
 * built, one row per device with its name and major device class. OK or a double-click stores the
 * selected row's device and closes the dialog with OK, while Cancel leaves SelectedDevice null.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace zBTHelper
{
	/// <summary>
	/// Lets the user pick one of the Bluetooth devices found so far.
	/// </summary>
	public class frmBTManager : Form
	{
		private Label		lblText;
		private ListView	lvwDevices;
		private Button		btnOK;
		private Button		btnCancel;
		private BTDevice	m_oSelected=null;

		/// <summary>
		/// Captions: title, OK, Cancel, label, "Device" column, "Type" column.
		/// </summary>
		public frmBTManager(string[] pi_sCaptions)
		{
			lblText=new Label();
			lvwDevices=new ListView();
			btnOK=new Button();
			btnCancel=new Button();

			lblText.Location=new Point(8,8);
			lblText.Size=new Size(376,32);
			// The captions array must have at least six entries, since indices 0 to 5 are read
			// here and below; a shorter array throws IndexOutOfRangeException.
			lblText.Text=pi_sCaptions[3];
			lvwDevices.Location=new Point(8,44);
			lvwDevices.Size=new Size(376,180);
			lvwDevices.View=View.Details;
			lvwDevices.FullRowSelect=true;
			lvwDevices.MultiSelect=false;
			lvwDevices.HideSelection=false;
			lvwDevices.Columns.Add(pi_sCaptions[4],220,HorizontalAlignment.Left);
			lvwDevices.Columns.Add(pi_sCaptions[5],140,HorizontalAlignment.Left);
			// Double-clicking a row runs the same handler as OK, so it both picks the device and
			// closes the dialog.
			lvwDevices.DoubleClick+=new EventHandler(btnOK_Click);
			btnOK.Location=new Point(228,232);
			btnOK.Text=pi_sCaptions[1];
			// OK has no DialogResult of its own, so with no row selected the handler returns and
			// the dialog stays open.
			btnOK.Click+=new EventHandler(btnOK_Click);
			btnCancel.Location=new Point(309,232);
			btnCancel.Text=pi_sCaptions[2];
			btnCancel.DialogResult=DialogResult.Cancel;

			this.Text=pi_sCaptions[0];
			this.ClientSize=new Size(392,264);
			this.FormBorderStyle=FormBorderStyle.FixedDialog;
			this.MaximizeBox=false;
			this.MinimizeBox=false;
			this.StartPosition=FormStartPosition.CenterParent;
			this.AcceptButton=btnOK;
			this.CancelButton=btnCancel;
			this.Controls.AddRange(new Control[] {lblText,lvwDevices,btnOK,btnCancel});

			// The list is filled once here, so devices found after the form is built never appear
			// in it.
			foreach (BTDevice oDevice in BTDevice.BTDevices().Values)
			{
				ListViewItem oItem=new ListViewItem(new string[] {oDevice.NameString,oDevice.DevClassMajor.ToString()});
				// The row keeps its device in Tag, which is how btnOK_Click gets the BTDevice back
				// from the selection.
				oItem.Tag=oDevice;
				lvwDevices.Items.Add(oItem);
			}
		}

		/// <summary>
		/// The device chosen with OK, or null.
		/// </summary>
		public BTDevice SelectedDevice
		{
			get {return m_oSelected;}
		}

		private void btnOK_Click(object sender,EventArgs e)
		{
			if (lvwDevices.SelectedItems.Count==0) return;
			m_oSelected=(BTDevice)lvwDevices.SelectedItems[0].Tag;
			// Setting DialogResult on a modal form closes it, so the selection must be stored
			// first.
			this.DialogResult=DialogResult.OK;
		}
	}
}
