using System;
using System.Windows.Forms;
using zControls;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Small window shown while the main window is hidden; its button (styled by the design's
	/// "Popup" entry) brings the main window back.
	/// </summary>
	public class frmPopup : System.Windows.Forms.Form
	{
		private zControls.zButton btnPopup;

		public event EventHandler Clicked;

		public frmPopup()
		{
			InitializeComponent();
		}

		public zButton Button
		{
			get { return btnPopup; }
		}

		private void btnPopup_Click(object sender, EventArgs e)
		{
			if (Clicked != null)
			{
				Clicked(this, e);
			}
		}

		private void InitializeComponent()
		{
			this.btnPopup = new zControls.zButton();
			this.SuspendLayout();
			this.btnPopup.Location = new System.Drawing.Point(10, 0);
			this.btnPopup.Name = "btnPopup";
			this.btnPopup.Text = "";
			this.btnPopup.Click += new EventHandler(this.btnPopup_Click);
			this.ClientSize = new System.Drawing.Size(50, 20);
			this.Controls.Add(this.btnPopup);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmPopup";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
