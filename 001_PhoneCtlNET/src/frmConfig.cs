/*
 * A modal dialog that collects the COM port, the communication-settings id, the language id and
 * the design file name. The caller sets the properties, calls SetText and InitItems to fill
 * captions and choices, shows the dialog, and reads the properties back only when Canceled is
 * false. Canceled stays true unless OK is clicked, so closing by the title bar or Escape also
 * counts as cancelled.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace PhoneCtl.NET
{
	/// <summary>
	/// First-run and Alt-C configuration: port, communication settings (vendor), language and
	/// design. The caller sets the current values, the texts and the choices, then reads the
	/// values back unless Canceled.
	/// </summary>
	public class frmConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblDesign;
		private System.Windows.Forms.Label lblPort;
		private System.Windows.Forms.Label lblVendor;
		private System.Windows.Forms.Label lblLanguage;
		private System.Windows.Forms.ComboBox cboDesign;
		private System.Windows.Forms.NumericUpDown nudPort;
		private System.Windows.Forms.ComboBox cboVendor;
		private System.Windows.Forms.ComboBox cboLanguage;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private bool m_fCanceled = true;

		public frmConfig()
		{
			InitializeComponent();
		}

		/// <summary>COM port number, 1 to 16.</summary>
		public short Port
		{
			get { return (short)nudPort.Value; }
			// Clamps into the 1 to 16 range set in InitializeComponent, so 0 becomes 1 and 20
			// becomes 16.
			set { nudPort.Value = Math.Max(nudPort.Minimum, Math.Min(nudPort.Maximum, value)); }
		}

		/// <summary>Id of the Communication settings to use.</summary>
		public string Vendor
		{
			get { return cboVendor.Text; }
			// Text is assigned directly, so an id not among the listed items still shows and can
			// be typed; the getter returns whatever the box shows.
			set { cboVendor.Text = value; }
		}

		/// <summary>Id of the Texts to use.</summary>
		public string Language
		{
			get { return cboLanguage.Text; }
			set { cboLanguage.Text = value; }
		}

		/// <summary>File name of the design within the designs folder.</summary>
		public string Design
		{
			get { return cboDesign.Text; }
			set { cboDesign.Text = value; }
		}

		public bool Canceled
		{
			get { return m_fCanceled; }
		}

		/// <summary>OK, Cancel, caption, then the labels for design, port, vendor and language.</summary>
		public void SetText(string[] pi_sText)
		{
			// Needs at least seven entries; a shorter array throws after the earlier captions were
			// already set.
			btnOK.Text = pi_sText[0];
			btnCancel.Text = pi_sText[1];
			Text = pi_sText[2];
			lblDesign.Text = pi_sText[3];
			lblPort.Text = pi_sText[4];
			lblVendor.Text = pi_sText[5];
			lblLanguage.Text = pi_sText[6];
		}

		/// <summary>Offers the ids of the Texts and Communication nodes and the designs found.</summary>
		public void InitItems(XmlNodeList pi_oLanguages, XmlNodeList pi_oVendors, string pi_sDesignDir)
		{
			AddIds(cboLanguage, pi_oLanguages);
			AddIds(cboVendor, pi_oVendors);
			// Any failure to list the folder leaves the design list empty.
			try
			{
				foreach (string sFile in Directory.GetFiles(pi_sDesignDir, "*.xml"))
				{
					cboDesign.Items.Add(Path.GetFileName(sFile));
				}
			}
			catch (Exception)
			{
				// no designs folder: the design is typed in
			}
		}

		private void AddIds(ComboBox pi_oCombo, XmlNodeList pi_oNodes)
		{
			if (pi_oNodes == null)
			{
				return;
			}
			foreach (XmlNode oNode in pi_oNodes)
			{
				// Nodes without an id attribute are skipped; duplicate ids are listed twice.
				XmlNode oId = oNode.Attributes.GetNamedItem("id");
				if (oId != null)
				{
					pi_oCombo.Items.Add(oId.Value);
				}
			}
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// The flag is set before DialogResult closes the dialog, so Canceled is already false
			// when ShowDialog returns.
			m_fCanceled = false;
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			m_fCanceled = true;
			DialogResult = DialogResult.Cancel;
		}

		private void InitializeComponent()
		{
			this.lblDesign = new System.Windows.Forms.Label();
			this.lblPort = new System.Windows.Forms.Label();
			this.lblVendor = new System.Windows.Forms.Label();
			this.lblLanguage = new System.Windows.Forms.Label();
			this.cboDesign = new System.Windows.Forms.ComboBox();
			this.nudPort = new System.Windows.Forms.NumericUpDown();
			this.cboVendor = new System.Windows.Forms.ComboBox();
			this.cboLanguage = new System.Windows.Forms.ComboBox();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.lblDesign.Location = new System.Drawing.Point(10, 15);
			this.lblDesign.Name = "lblDesign";
			this.lblDesign.Size = new System.Drawing.Size(100, 20);
			this.cboDesign.Location = new System.Drawing.Point(120, 12);
			this.cboDesign.Name = "cboDesign";
			this.cboDesign.Size = new System.Drawing.Size(160, 21);
			this.lblPort.Location = new System.Drawing.Point(10, 45);
			this.lblPort.Name = "lblPort";
			this.lblPort.Size = new System.Drawing.Size(100, 20);
			this.nudPort.Location = new System.Drawing.Point(120, 42);
			this.nudPort.Minimum = 1;
			this.nudPort.Maximum = 16;
			this.nudPort.Name = "nudPort";
			this.nudPort.Size = new System.Drawing.Size(60, 21);
			this.lblVendor.Location = new System.Drawing.Point(10, 75);
			this.lblVendor.Name = "lblVendor";
			this.lblVendor.Size = new System.Drawing.Size(100, 20);
			this.cboVendor.Location = new System.Drawing.Point(120, 72);
			this.cboVendor.Name = "cboVendor";
			this.cboVendor.Size = new System.Drawing.Size(160, 21);
			this.lblLanguage.Location = new System.Drawing.Point(10, 105);
			this.lblLanguage.Name = "lblLanguage";
			this.lblLanguage.Size = new System.Drawing.Size(100, 20);
			this.cboLanguage.Location = new System.Drawing.Point(120, 102);
			this.cboLanguage.Name = "cboLanguage";
			this.cboLanguage.Size = new System.Drawing.Size(160, 21);
			this.btnOK.Location = new System.Drawing.Point(120, 140);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 25);
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Location = new System.Drawing.Point(205, 140);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 25);
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(295, 180);
			this.Controls.AddRange(new Control[] {
				this.lblDesign, this.cboDesign, this.lblPort, this.nudPort, this.lblVendor,
				this.cboVendor, this.lblLanguage, this.cboLanguage, this.btnOK, this.btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmConfig";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
