using System;
using System.Windows.Forms;
using zControls;

namespace PhoneCtl.NET
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Creates the controls. Places, sizes, colours and captions come from the design file
		/// (InitDesignSettings); a design places each control within its parent. Controls added
		/// first lie on top.
		/// </summary>
		private void InitializeComponent()
		{
			EventHandler oDial = new EventHandler(this.btnDial_Click);
			EventHandler oDialNumber = new EventHandler(this.btnDialNumber_Click);
			EventHandler oPB = new EventHandler(this.btnPB_Click);
			EventHandler oUsr = new EventHandler(this.btnUsr_Click);
			EventHandler oSQ = new EventHandler(this.pnlSQ_DoubleClick);

			this.components = new System.ComponentModel.Container();
			this.tmrScroll = new System.Windows.Forms.Timer(this.components);
			this.tmrAutoHide = new System.Windows.Forms.Timer(this.components);
			this.ttpMain = new System.Windows.Forms.ToolTip(this.components);
			this.hlpMain = new System.Windows.Forms.HelpProvider();
			this.comMain = new AxMSCommLib.AxMSComm();
			this.comSlave = new AxMSCommLib.AxMSComm();
			this.mnuConfig = new System.Windows.Forms.MenuItem();
			this.mnuExtConfig = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem("-");
			this.mnuForceDisc = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem("-");
			this.mnuQuit = new System.Windows.Forms.MenuItem();
			this.mnuPopTray = new System.Windows.Forms.ContextMenu(new MenuItem[] {
				this.mnuConfig, this.mnuExtConfig, this.menuItem2, this.mnuForceDisc, this.menuItem3, this.mnuQuit});
			this.nfyMain = new System.Windows.Forms.NotifyIcon(this.components);
			this.SuspendLayout();

			this.components.Add(this.comMain);
			this.components.Add(this.comSlave);
			this.components.Add(this.nfyMain);
			this.comMain.OnComm += new EventHandler(this.comMain_OnComm);
			this.tmrScroll.Interval = 300;
			this.tmrScroll.Tick += new EventHandler(this.tmrScroll_Tick);
			this.tmrAutoHide.Tick += new EventHandler(this.tmrAutoHide_Tick);
			this.mnuConfig.Click += new EventHandler(this.mnuConfig_Click);
			this.mnuExtConfig.Click += new EventHandler(this.mnuExtConfig_Click);
			this.mnuForceDisc.Click += new EventHandler(this.mnuForceDisc_Click);
			this.mnuQuit.Click += new EventHandler(this.mnuQuit_Click);
			this.mnuPopTray.Popup += new EventHandler(this.mnuPopTray_Popup);
			this.mnuPopTray.Collapse += new EventHandler(this.mnuPopTray_Collapse);
			this.nfyMain.ContextMenu = this.mnuPopTray;
			this.nfyMain.Text = "PhoneControl.NET";
			this.nfyMain.Visible = true;
			this.nfyMain.DoubleClick += new EventHandler(this.nfyMain_DoubleClick);

			// panels shown over the phone book
			this.pnlDial = NewPanel("pnlDial", this, false);
			this.pnlDial.VisibleChanged += new EventHandler(this.pnlDial_VisibleChanged);
			this.pnlComposeSMS = NewPanel("pnlComposeSMS", this, false);
			this.pnlComposeSMS.Resize += new EventHandler(this.pnlComposeSMS_Resize);
			this.pnlReadSMS = NewPanel("pnlReadSMS", this, false);
			this.pnlReadSMS.VisibleChanged += new EventHandler(this.pnlSMSCallInfo_VisibleChanged);
			this.pnlReadSMS.Paint += new PaintEventHandler(this.pnlReadSMS_Paint);
			this.pnlCallInfo = NewPanel("pnlCallInfo", this, false);
			this.pnlCallInfo.Click += new EventHandler(this.pnlCallInfo_Click);
			this.pnlCallInfo.VisibleChanged += new EventHandler(this.pnlSMSCallInfo_VisibleChanged);
			this.pnlInfo = NewPanel("pnlInfo", this, true);
			this.pnlWait = NewPanel("pnlWait", this, false);

			// dialler
			this.lblNumber = NewPanel("lblNumber", this.pnlDial, true);
			this.lblNumber.Click += new EventHandler(this.lblNumber_Click);
			this.lblNumber.TextChanged += new EventHandler(this.lblNumber_TextChanged);
			this.btnCloseDial = NewButton("btnCloseDial", "X", this.pnlDial, new EventHandler(this.btnCloseDial_Click));
			this.btnDial1 = NewButton("btnDial1", "1", this.pnlDial, oDialNumber);
			this.btnDial2 = NewButton("btnDial2", "2", this.pnlDial, oDialNumber);
			this.btnDial3 = NewButton("btnDial3", "3", this.pnlDial, oDialNumber);
			this.btnDial4 = NewButton("btnDial4", "4", this.pnlDial, oDialNumber);
			this.btnDial5 = NewButton("btnDial5", "5", this.pnlDial, oDialNumber);
			this.btnDial6 = NewButton("btnDial6", "6", this.pnlDial, oDialNumber);
			this.btnDial7 = NewButton("btnDial7", "7", this.pnlDial, oDialNumber);
			this.btnDial8 = NewButton("btnDial8", "8", this.pnlDial, oDialNumber);
			this.btnDial9 = NewButton("btnDial9", "9", this.pnlDial, oDialNumber);
			this.btnDial0 = NewButton("btnDial0", "0", this.pnlDial, oDialNumber);
			this.btnDialStar = NewButton("btnDialStar", "*", this.pnlDial, oDialNumber);
			this.btnDialHash = NewButton("btnDialHash", "#", this.pnlDial, oDialNumber);
			this.btnDialPlus = NewButton("btnDialPlus", "+", this.pnlDial, oDialNumber);
			this.btnDialClr = NewButton("btnDialClr", "C", this.pnlDial, new EventHandler(this.btnDialClr_Click));

			// SMS composer; the text box lies over the template list
			this.txtSMS = new System.Windows.Forms.TextBox();
			this.txtSMS.Name = "txtSMS";
			this.txtSMS.Multiline = true;
			this.txtSMS.KeyPress += new KeyPressEventHandler(this.txtSMS_KeyPress);
			this.txtSMS.Enter += new EventHandler(this.txtSMS_Enter);
			this.txtSMS.Leave += new EventHandler(this.txtSMS_Leave);
			this.txtSMS.VisibleChanged += new EventHandler(this.txtSMS_VisibleChanged);
			this.txtSMS.TextChanged += new EventHandler(this.txtSMS_TextChanged);
			this.pnlComposeSMS.Controls.Add(this.txtSMS);
			this.lstPredefSMS = new zControls.zListbox();
			this.lstPredefSMS.Name = "lstPredefSMS";
			this.lstPredefSMS.DoubleClick += new EventHandler(this.lstPredefSMS_DoubleClick);
			this.pnlComposeSMS.Controls.Add(this.lstPredefSMS);
			this.pnlSMSLength = NewPanel("pnlSMSLength", this.pnlComposeSMS, true);
			this.btnOK = NewButton("btnOK", "OK", this.pnlComposeSMS, new EventHandler(this.btnOK_Click));
			this.btnCancel = NewButton("btnCancel", "Cancel", this.pnlComposeSMS, new EventHandler(this.btnCancel_Click));
			this.btnSwitchMode = NewButton("btnSwitchMode", "", this.pnlComposeSMS, new EventHandler(this.btnSwitchMode_Click));

			// SMS reader
			this.btnReplySMS = NewButton("btnReplySMS", "", this.pnlReadSMS, new EventHandler(this.btnReplySMS_Click));
			this.btnPrevSMS = NewButton("btnPrevSMS", "<", this.pnlReadSMS, new EventHandler(this.btnPrevSMS_Click));
			this.btnNextSMS = NewButton("btnNextSMS", ">", this.pnlReadSMS, new EventHandler(this.btnNextSMS_Click));
			this.btnDeleteSMS = NewButton("btnDeleteSMS", "", this.pnlReadSMS, new EventHandler(this.btnDeleteSMS_Click));
			this.btnRefreshSMS = NewButton("btnRefreshSMS", "", this.pnlReadSMS, new EventHandler(this.btnRefreshSMS_Click));
			this.btnCloseSMS = NewButton("btnCloseSMS", "X", this.pnlReadSMS, new EventHandler(this.btnCloseSMS_Click));

			// status: btnNoPhone covers the signal bars while no phone answers
			this.btnNoPhone = NewButton("btnNoPhone", "?", this, new EventHandler(this.nfyMain_DoubleClick));
			this.btnNoPhone.Visible = false;
			this.pnlQS = new System.Windows.Forms.Panel();
			this.pnlQS.Name = "pnlQS";
			this.pnlQS.BackColor = System.Drawing.Color.Transparent;
			this.pnlQS.DoubleClick += oSQ;
			this.Controls.Add(this.pnlQS);
			this.pnlSQ1 = NewPanel("pnlSQ1", this.pnlQS, true);
			this.pnlSQ2 = NewPanel("pnlSQ2", this.pnlQS, true);
			this.pnlSQ3 = NewPanel("pnlSQ3", this.pnlQS, true);
			this.pnlSQ4 = NewPanel("pnlSQ4", this.pnlQS, true);
			this.pnlSQ5 = NewPanel("pnlSQ5", this.pnlQS, true);
			this.pnlSQ6 = NewPanel("pnlSQ6", this.pnlQS, true);
			this.pnlSQ1.DoubleClick += oSQ;
			this.pnlSQ2.DoubleClick += oSQ;
			this.pnlSQ3.DoubleClick += oSQ;
			this.pnlSQ4.DoubleClick += oSQ;
			this.pnlSQ5.DoubleClick += oSQ;
			this.pnlSQ6.DoubleClick += oSQ;
			this.pnlBatteryLevel = NewPanel("pnlBatteryLevel", this, true);
			this.pnlOperator = NewPanel("pnlOperator", this, true);
			this.pnlKeymap = NewPanel("pnlKeymap", this, false);
			this.pnlKeymap.Click += new EventHandler(this.pnlKeymap_Click);
			this.pnlHeadset = NewPanel("pnlHeadset", this, false);
			this.pnlHeadset.Click += new EventHandler(this.pnlHeadset_Click);
			this.pnlCallDateTime = NewPanel("pnlCallDateTime", this, false);

			// phone book and its buttons
			this.lstNames = new zControls.zListbox();
			this.lstNames.Name = "lstNames";
			this.lstNames.SelectedIndexChanged += new EventHandler(this.lstNames_SelectedIndexChanged);
			this.lstNames.Enter += new EventHandler(this.lstNames_Enter);
			this.Controls.Add(this.lstNames);
			this.btnPBSelect = NewButton("btnPBSelect", "", this, new EventHandler(this.btnPBSelect_Click));
			this.btnPB1 = NewButton("btnPB1", "", this, oPB);
			this.btnPB2 = NewButton("btnPB2", "", this, oPB);
			this.btnPB3 = NewButton("btnPB3", "", this, oPB);
			this.btnPB4 = NewButton("btnPB4", "", this, oPB);
			this.btnPB5 = NewButton("btnPB5", "", this, oPB);
			this.btnPBRefresh = NewButton("btnPBRefresh", "", this, new EventHandler(this.btnPBRefresh_Click));
			this.btnDialMobile = NewButton("btnDialMobile", "", this, oDial);
			this.btnDialWork = NewButton("btnDialWork", "", this, oDial);
			this.btnDialHome = NewButton("btnDialHome", "", this, oDial);
			this.btnDialFax = NewButton("btnDialFax", "", this, oDial);
			this.btnDialOther = NewButton("btnDialOther", "", this, oDial);
			this.btnSMS = NewButton("btnSMS", "", this, new EventHandler(this.btnSMS_Click));
			this.btnDialer = NewButton("btnDialer", "", this, new EventHandler(this.btnDialer_Click));
			this.btnBrowseSMS = NewButton("btnBrowseSMS", "", this, new EventHandler(this.btnBrowseSMS_Click));
			this.btnReadSMS = NewButton("btnReadSMS", "", this, new EventHandler(this.btnBrowseSMS_Click));
			this.btnAccept = NewButton("btnAccept", "", this, new EventHandler(this.btnAccept_Click));
			this.btnHangUp = NewButton("btnHangUp", "", this, new EventHandler(this.btnHangUp_Click));
			this.btnHide = NewButton("btnHide", "_", this, new EventHandler(this.btnHide_Click));
			this.btnSwitchApp = NewButton("btnSwitchApp", "X", this, new EventHandler(this.btnSwitchApp_Click));
			this.btnUsr1 = NewButton("btnUsr1", "", this, oUsr);
			this.btnUsr2 = NewButton("btnUsr2", "", this, oUsr);
			this.btnUsr3 = NewButton("btnUsr3", "", this, oUsr);
			this.btnUsr4 = NewButton("btnUsr4", "", this, oUsr);
			this.btnUsr5 = NewButton("btnUsr5", "", this, oUsr);

			// frmMain: a borderless skin
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.KeyPreview = true;
			this.Name = "frmMain";
			this.Text = "PhoneControl.NET";
			this.Load += new EventHandler(this.frmMain_Load);
			this.VisibleChanged += new EventHandler(this.frmMain_VisibleChanged);
			this.Paint += new PaintEventHandler(this.frmMain_Paint);
			this.Resize += new EventHandler(this.frmMain_Resize);
			this.KeyDown += new KeyEventHandler(this.frmMain_KeyDown);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.frmMain_Closing);
			this.Closed += new EventHandler(this.frmMain_Closed);
			this.DoubleClick += new EventHandler(this.frmMain_DoubleClick);
			this.MouseWheel += new MouseEventHandler(this.frmMain_MouseWheel);
			this.MouseDown += new MouseEventHandler(this.frmMain_MouseDown);
			this.MouseMove += new MouseEventHandler(this.frmMain_MouseMove);
			this.Layout += new LayoutEventHandler(this.frmMain_Layout);
			this.Enter += new EventHandler(this.frmMain_Enter);
			this.BackgroundImageChanged += new EventHandler(this.frmMain_BackgroundImageChanged);
			this.Activated += new EventHandler(this.frmMain_Activated);
			this.ResumeLayout(false);
		}
		#endregion

		private zButton NewButton(string pi_sName, string pi_sText, Control pi_oParent, EventHandler pi_oClick)
		{
			zButton oButton = new zButton();
			oButton.Name = pi_sName;
			oButton.Text = pi_sText;
			oButton.Click += pi_oClick;
			pi_oParent.Controls.Add(oButton);
			return oButton;
		}

		private zPanel NewPanel(string pi_sName, Control pi_oParent, bool pi_fVisible)
		{
			zPanel oPanel = new zPanel();
			oPanel.Name = pi_sName;
			oPanel.Text = "";
			oPanel.Visible = pi_fVisible;
			pi_oParent.Controls.Add(oPanel);
			return oPanel;
		}
	}
}
