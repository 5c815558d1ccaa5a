/*
 * Start-up window shown while the program initialises; the caller reports each step through
 * Status.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Start-up window: the program name and the step being initialised.
	/// </summary>
	public class frmSplash : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.Label lblStatus;

		public frmSplash()
		{
			InitializeComponent();
		}

		public string Status
		{
			set
			{
				lblStatus.Text = value;
				// Refresh repaints the label at once instead of waiting for the message loop.
				lblStatus.Refresh();
			}
		}

		private void InitializeComponent()
		{
			this.lblTitle = new System.Windows.Forms.Label();
			this.lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.lblTitle.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
			this.lblTitle.Location = new System.Drawing.Point(10, 20);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(280, 30);
			this.lblTitle.Text = "PhoneControl.NET";
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.lblStatus.Location = new System.Drawing.Point(10, 70);
			this.lblStatus.Name = "lblStatus";
			this.lblStatus.Size = new System.Drawing.Size(280, 20);
			this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.BackColor = System.Drawing.Color.Navy;
			this.ForeColor = System.Drawing.Color.White;
			this.ClientSize = new System.Drawing.Size(300, 110);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.lblStatus);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmSplash";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
