/*
 * Export dialog built in code: the caller fills it with InitProviders, shows it modally and then
 * reads ProgId and PictureFormat. The full provider list is kept in m_oProviders between calls, so
 * a later call can pass null and only change the mode filter.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Export dialog: the export provider for the current mode (or none) and the picture format.
	/// </summary>
	public class frmExport : System.Windows.Forms.Form
	{
		/// <summary>
		/// Always the first item in cboProvider. Being a string, it fails the ExportProvider cast
		/// in ProgId, which then returns "".
		/// </summary>
		private const string m_cNOPROVIDER = "(none)";
		private System.Windows.Forms.ComboBox cboProvider;
		private System.Windows.Forms.ComboBox cboFormat;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private ArrayList m_oProviders = new ArrayList();

		public frmExport()
		{
			Label l_oProvider = new Label();
			l_oProvider.Text = "Export provider:";
			l_oProvider.Location = new Point(12, 15);
			l_oProvider.AutoSize = true;
			cboProvider = new ComboBox();
			cboProvider.DropDownStyle = ComboBoxStyle.DropDownList;
			cboProvider.Location = new Point(110, 12);
			cboProvider.Width = 180;
			Label l_oFormat = new Label();
			l_oFormat.Text = "Picture format:";
			l_oFormat.Location = new Point(12, 45);
			l_oFormat.AutoSize = true;
			cboFormat = new ComboBox();
			cboFormat.DropDownStyle = ComboBoxStyle.DropDownList;
			cboFormat.Location = new Point(110, 42);
			cboFormat.Width = 180;
			cboFormat.Items.AddRange(new object[] {"PNG", "JPEG"});
			// PNG is preselected, so PictureFormat returns "PNG" unless the user changes it.
			cboFormat.SelectedIndex = 0;
			btnOK = new Button();
			btnOK.Text = "OK";
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(130, 80);
			btnCancel = new Button();
			btnCancel.Text = "Cancel";
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(215, 80);
			Controls.AddRange(new Control[] {l_oProvider, cboProvider, l_oFormat, cboFormat, btnOK, btnCancel});
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new Size(302, 115);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Export skin";
		}

		/// <summary>
		/// ProgID of the chosen provider; "" when none is chosen.
		/// </summary>
		public string ProgId
		{
			get
			{
				ExportProvider l_oProvider = cboProvider.SelectedItem as ExportProvider;
				return (l_oProvider == null) ? "" : l_oProvider.ProgId;
			}
		}

		/// <summary>
		/// "PNG" or "JPEG".
		/// </summary>
		public string PictureFormat
		{
			get { return (string)cboFormat.SelectedItem; }
		}

		/// <summary>
		/// Offers the providers of the given mode; a null list keeps the providers given before.
		/// </summary>
		public void InitProviders(ArrayList pi_oProviders, string pi_sMode)
		{
			if (pi_oProviders != null)
				m_oProviders = pi_oProviders;
			cboProvider.Items.Clear();
			cboProvider.Items.Add(m_cNOPROVIDER);
			// The foreach casts every element to ExportProvider, so the list must hold only that
			// type. Type is compared to the mode with case-sensitive string equality.
			foreach (ExportProvider l_oProvider in m_oProviders)
				if (l_oProvider.Type == pi_sMode)
					cboProvider.Items.Add(l_oProvider);
			// Selects the last item: the last matching provider, or "(none)" when none matches.
			// With two matching providers the list has three items and index 2 is chosen.
			cboProvider.SelectedIndex = cboProvider.Items.Count - 1;
		}
	}
}
