/*
 * Borderless, topmost call window whose owner listens to UserAction to learn the user's choice.
 * Text set from outside is mirrored into the label by OnTextChanged. The accept and hang-up clicks
 * raise UserAction with true and false, while the close button only hides the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using zControls;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Small call window: its text (the caller) and the buttons to accept, hang up or close.
	/// Colours and images are taken from the main window's design.
	/// </summary>
	public class frmQuickInfo : System.Windows.Forms.Form
	{
		public delegate void UserActionHandler(object sender, UserActionArgs e);
		public event UserActionHandler UserAction;

		private System.Windows.Forms.Label lblInfo;
		private zControls.zButton btnAccept;
		private zControls.zButton btnHangUp;
		private zControls.zButton btnClose;

		public frmQuickInfo()
		{
			InitializeComponent();
		}

		public Color AcceptColor
		{
			get { return btnAccept.FillColor; }
			set { btnAccept.FillColor = value; }
		}

		public Color HangUpColor
		{
			get { return btnHangUp.FillColor; }
			set { btnHangUp.FillColor = value; }
		}

		public Color CloseColor
		{
			get { return btnClose.FillColor; }
			set { btnClose.FillColor = value; }
		}

		public Image AcceptImage
		{
			get { return btnAccept.Image; }
			set { btnAccept.Image = value; }
		}

		public Image HangUpImage
		{
			get { return btnHangUp.Image; }
			set { btnHangUp.Image = value; }
		}

		public Image CloseImage
		{
			get { return btnClose.Image; }
			set { btnClose.Image = value; }
		}

		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// The label is null until InitializeComponent has created it, so text changes before
			// that point are skipped.
			if (lblInfo != null)
			{
				lblInfo.Text = Text;
			}
		}

		private void btnAccept_Click(object sender, EventArgs e)
		{
			if (UserAction != null)
			{
				UserAction(this, new UserActionArgs(true));
			}
		}

		private void btnHangUp_Click(object sender, EventArgs e)
		{
			if (UserAction != null)
			{
				UserAction(this, new UserActionArgs(false));
			}
		}

		private void btnClose_Click(object sender, EventArgs e)
		{
			// Hide, not Close, keeps the form and its colours and images for the next call, and no
			// UserAction is raised.
			Hide();
		}

		private void InitializeComponent()
		{
			this.lblInfo = new System.Windows.Forms.Label();
			this.btnAccept = new zControls.zButton(5, 70, 70, 25, "");
			this.btnHangUp = new zControls.zButton(80, 70, 70, 25, "");
			this.btnClose = new zControls.zButton(155, 70, 40, 25, "X");
			this.SuspendLayout();
			this.lblInfo.Location = new System.Drawing.Point(5, 5);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(190, 60);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Click += new EventHandler(this.btnAccept_Click);
			this.btnHangUp.Name = "btnHangUp";
			this.btnHangUp.Click += new EventHandler(this.btnHangUp_Click);
			this.btnClose.Name = "btnClose";
			this.btnClose.Click += new EventHandler(this.btnClose_Click);
			this.ClientSize = new System.Drawing.Size(200, 100);
			this.Controls.Add(this.lblInfo);
			this.Controls.Add(this.btnAccept);
			this.Controls.Add(this.btnHangUp);
			this.Controls.Add(this.btnClose);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmQuickInfo";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.ResumeLayout(false);
		}
	}
}
