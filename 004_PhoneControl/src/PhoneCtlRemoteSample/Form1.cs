/*
 * A Windows Forms sample that drives a PhoCoInterface object over a local socket connection. The
 * Connect button calls Init with the port from spnPort and the loopback address, then enables the
 * command buttons; a second click calls Deinit and disables them, with the button's Tag tracking
 * the state. Every other command button goes through one click handler that switches on the
 * control's Name and calls the matching PhoCoInterface method. Results come back as events
 * subscribed in the constructor, and the handlers fill the list views, progress bars and event
 * log. lvwData is reused for several result lists, and its first column header tells its selection
 * handler which text box to fill.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net.Sockets;
using PhoneControl;

namespace PhoneCtlRemoteSample
{
	/// <summary>
	/// Sample application demonstrating the phoneControl.NET wrapper object.
	/// </summary>
	public class Form1 : Form
	{
		/// <summary>
		/// Most buttons below share btnCmd_Click, which dispatches on the control's Name string, so
		/// renaming one in the designer silently drops its case from the switch.
		/// </summary>
		private Button btnAccept; 
		private Label lblText1;
		private Button btnConnect;
		private Button btnHangup;
		private Button btnShow;
		private Button btnHide;
		private Button btnQuit;
		private Button btnGetPB;
		private Button btnSendSMS;
		private Button btnDial;
		private Label lblText2;
		private Label lblText3;
		private Label lblText4;
		private Label lblText5;
		private Label lblText6;
		private TextBox txtSMS;
		private TextBox txtEvents;
		private ProgressBar pgbSignal;
		private ProgressBar pgbBattery;
		/// <summary>
		/// Holds the port handed to Init; the designer limits it to 1024–65535 and starts it at
		/// 17015.
		/// </summary>
		private NumericUpDown spnPort;
		/// <summary>
		/// Filled by PhonebookEntry events with Name, Number and Type columns; Dial and Send SMS
		/// read the number from sub-item index 1 of the selected row.
		/// </summary>
		private ListView lvwPB;
		private ColumnHeader colName;
		private ColumnHeader colNumber;
		private ColumnHeader colType;
       private Button btnForceDisc;
		private Button btnReinit;
		private Button btnRefreshSMS;
		private Button btnGetAllSMS;
		private Button btnLockKeys;
		private Button btnGetBTDevs;
		private Button btnGetBTSvcs;
       private Button btnInquireBT;
		private Button btnConnectHS;
		private TextBox txtBTDev;
		private Label lblText8;
      private TextBox txtPbk;
		private Label lblText9;
		private Button btnGetPbks;
       /// <summary>
       /// Shared result grid whose columns are cleared and rebuilt by whichever list event arrived
       /// last.
       /// </summary>
       private ListView lvwData;
		/// <summary>
		/// Created with the form and set to null in Form1_Closing.
		/// </summary>
		private PhoCoInterface m_oPhoCoIfc = new PhoCoInterface();

		/// <summary>
		/// Stays null here; Dispose checks for that before disposing it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Ctor.
		/// </summary>
		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Subscriptions are made after InitializeComponent so every handler can reach its
			// controls once Init starts producing events.
			m_oPhoCoIfc.BatteryStatus += new PhoneControl.PhoCoInterface.BatteryStatusHandler( m_oPhoCoIfc_BatteryStatus);
         m_oPhoCoIfc.Connected += new System.EventHandler(this.m_oPhoCoIfc_Connected);
         m_oPhoCoIfc.ConnectionLost += new System.EventHandler(this.m_oPhoCoIfc_ConnectionLost);
         m_oPhoCoIfc.ConnectionRecovered += new System.EventHandler(this.m_oPhoCoIfc_ConnectionRecovered);
         m_oPhoCoIfc.Disconnected += new System.EventHandler(this.m_oPhoCoIfc_Disconnected);
         m_oPhoCoIfc.Error += new PhoneControl.PhoCoInterface.ErrorHandler(this.m_oPhoCoIfc_Error);
         m_oPhoCoIfc.InCall += new PhoneControl.PhoCoInterface.InCallHandler(this.m_oPhoCoIfc_InCall);
         m_oPhoCoIfc.IncomingCall += new PhoneControl.PhoCoInterface.IncomingCallHandler(this.m_oPhoCoIfc_IncomingCall);
         m_oPhoCoIfc.IncomingSMS += new PhoneControl.PhoCoInterface.IncomingSMSHandler(this.m_oPhoCoIfc_IncomingSMS);
         m_oPhoCoIfc.InitDone += new PhoneControl.PhoCoInterface.InitDoneHandler(this.m_oPhoCoIfc_InitDone);
         m_oPhoCoIfc.PhonebookEntry += new PhoneControl.PhoCoInterface.PhonebookEntryHandler(this.m_oPhoCoIfc_PhonebookEntry);
         m_oPhoCoIfc.RemoteKey += new PhoneControl.PhoCoInterface.RemoteKeyHandler(this.m_oPhoCoIfc_RemoteKey);
         m_oPhoCoIfc.SignalQuality += new PhoneControl.PhoCoInterface.SignalQualityHandler(this.m_oPhoCoIfc_SignalQuality);
         m_oPhoCoIfc.SMSSent += new PhoneControl.PhoCoInterface.SMSSentHandler(this.m_oPhoCoIfc_SMSSent);
			m_oPhoCoIfc.AllSMS += new PhoneControl.PhoCoInterface.AllSMSHandler(this.m_oPhoCoIfc_AllSMS);
         m_oPhoCoIfc.BTDevices += new PhoneControl.PhoCoInterface.BTDevicesHandler(this.m_oPhoCoIfc_BTDevices);
         m_oPhoCoIfc.BTServices += new PhoneControl.PhoCoInterface.BTServicesHandler(this.m_oPhoCoIfc_BTServices);
			m_oPhoCoIfc.Phonebooks += new PhoneControl.PhoCoInterface.PhonebooksHandler(this.m_oPhoCoIfc_Phonebooks);
         m_oPhoCoIfc.Operator += new PhoneControl.PhoCoInterface.OperatorHandler(this.m_oPhoCoIfc_Operator);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not during
			// finalization.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Generated Windows Form Designer code
		/// <summary>
		/// Required method for Designer support
		/// </summary>
		private void InitializeComponent()
		{
         System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Form1));
			this.btnAccept = new System.Windows.Forms.Button();
			this.lblText1 = new System.Windows.Forms.Label();
			this.btnConnect = new System.Windows.Forms.Button();
			this.btnHangup = new System.Windows.Forms.Button();
			this.btnShow = new System.Windows.Forms.Button();
			this.btnHide = new System.Windows.Forms.Button();
			this.btnQuit = new System.Windows.Forms.Button();
			this.txtEvents = new System.Windows.Forms.TextBox();
			this.lblText2 = new System.Windows.Forms.Label();
			this.lblText3 = new System.Windows.Forms.Label();
			this.btnGetPB = new System.Windows.Forms.Button();
			this.txtSMS = new System.Windows.Forms.TextBox();
			this.lblText4 = new System.Windows.Forms.Label();
			this.btnSendSMS = new System.Windows.Forms.Button();
			this.btnDial = new System.Windows.Forms.Button();
			this.pgbSignal = new System.Windows.Forms.ProgressBar();
			this.lblText5 = new System.Windows.Forms.Label();
			this.lblText6 = new System.Windows.Forms.Label();
			this.pgbBattery = new System.Windows.Forms.ProgressBar();
			this.btnForceDisc = new System.Windows.Forms.Button();
			this.spnPort = new System.Windows.Forms.NumericUpDown();
			this.lvwPB = new System.Windows.Forms.ListView();
			this.colName = new System.Windows.Forms.ColumnHeader();
			this.colNumber = new System.Windows.Forms.ColumnHeader();
			this.colType = new System.Windows.Forms.ColumnHeader();
			this.btnGetPbks = new System.Windows.Forms.Button();
			this.btnReinit = new System.Windows.Forms.Button();
			this.btnRefreshSMS = new System.Windows.Forms.Button();
			this.btnGetAllSMS = new System.Windows.Forms.Button();
			this.btnLockKeys = new System.Windows.Forms.Button();
			this.btnGetBTDevs = new System.Windows.Forms.Button();
			this.btnGetBTSvcs = new System.Windows.Forms.Button();
			this.btnInquireBT = new System.Windows.Forms.Button();
			this.btnConnectHS = new System.Windows.Forms.Button();
			this.txtBTDev = new System.Windows.Forms.TextBox();
			this.lblText8 = new System.Windows.Forms.Label();
			this.txtPbk = new System.Windows.Forms.TextBox();
			this.lblText9 = new System.Windows.Forms.Label();
			this.lvwData = new System.Windows.Forms.ListView();
			((System.ComponentModel.ISupportInitialize)(this.spnPort)).BeginInit();
			this.SuspendLayout();
			// 
			// btnAccept
			// 
			this.btnAccept.BackColor = System.Drawing.Color.Green;
			this.btnAccept.Enabled = false;
			this.btnAccept.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAccept.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnAccept.ForeColor = System.Drawing.Color.White;
			this.btnAccept.Image = ((System.Drawing.Image)(resources.GetObject("btnAccept.Image")));
			this.btnAccept.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.btnAccept.Location = new System.Drawing.Point(8, 344);
			this.btnAccept.Name = "btnAccept";
			this.btnAccept.Size = new System.Drawing.Size(96, 48);
			this.btnAccept.TabIndex = 0;
			this.btnAccept.Text = "Accept";
			this.btnAccept.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.btnAccept.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// lblText1
			// 
			this.lblText1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblText1.Location = new System.Drawing.Point(112, 352);
			this.lblText1.Name = "lblText1";
			this.lblText1.Size = new System.Drawing.Size(200, 32);
			this.lblText1.TabIndex = 1;
			this.lblText1.Text = "Not connected";
			this.lblText1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// btnConnect
			// 
			this.btnConnect.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnConnect.Location = new System.Drawing.Point(320, 8);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(96, 40);
			this.btnConnect.TabIndex = 2;
			this.btnConnect.Text = "Connect";
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// btnHangup
			// 
			this.btnHangup.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(192)), ((System.Byte)(0)), ((System.Byte)(0)));
			this.btnHangup.Enabled = false;
			this.btnHangup.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnHangup.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.btnHangup.ForeColor = System.Drawing.Color.White;
			this.btnHangup.Image = ((System.Drawing.Image)(resources.GetObject("btnHangup.Image")));
			this.btnHangup.ImageAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnHangup.Location = new System.Drawing.Point(320, 344);
			this.btnHangup.Name = "btnHangup";
			this.btnHangup.Size = new System.Drawing.Size(96, 48);
			this.btnHangup.TabIndex = 3;
			this.btnHangup.Text = "Hang up";
			this.btnHangup.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
			this.btnHangup.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnShow
			// 
			this.btnShow.Enabled = false;
			this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnShow.Location = new System.Drawing.Point(320, 56);
			this.btnShow.Name = "btnShow";
			this.btnShow.Size = new System.Drawing.Size(96, 40);
			this.btnShow.TabIndex = 4;
			this.btnShow.Text = "Show PhoCo";
			this.btnShow.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnHide
			// 
			this.btnHide.Enabled = false;
			this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnHide.Location = new System.Drawing.Point(320, 96);
			this.btnHide.Name = "btnHide";
			this.btnHide.Size = new System.Drawing.Size(96, 40);
			this.btnHide.TabIndex = 5;
			this.btnHide.Text = "Hide PhoCo";
			this.btnHide.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnQuit
			// 
			this.btnQuit.Enabled = false;
			this.btnQuit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnQuit.Location = new System.Drawing.Point(320, 136);
			this.btnQuit.Name = "btnQuit";
			this.btnQuit.Size = new System.Drawing.Size(96, 40);
			this.btnQuit.TabIndex = 6;
			this.btnQuit.Text = "Quit PhoCo";
			this.btnQuit.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// txtEvents
			// 
			this.txtEvents.Location = new System.Drawing.Point(8, 248);
			this.txtEvents.Multiline = true;
			this.txtEvents.Name = "txtEvents";
			this.txtEvents.ReadOnly = true;
			this.txtEvents.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtEvents.Size = new System.Drawing.Size(304, 88);
			this.txtEvents.TabIndex = 7;
			this.txtEvents.Text = "";
			// 
			// lblText2
			// 
			this.lblText2.Location = new System.Drawing.Point(8, 232);
			this.lblText2.Name = "lblText2";
			this.lblText2.Size = new System.Drawing.Size(56, 16);
			this.lblText2.TabIndex = 9;
			this.lblText2.Text = "Events:";
			// 
			// lblText3
			// 
			this.lblText3.Location = new System.Drawing.Point(8, 40);
			this.lblText3.Name = "lblText3";
			this.lblText3.Size = new System.Drawing.Size(72, 16);
			this.lblText3.TabIndex = 10;
			this.lblText3.Text = "Phonebook:";
			// 
			// btnGetPB
			// 
			this.btnGetPB.Enabled = false;
			this.btnGetPB.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetPB.Location = new System.Drawing.Point(736, 344);
			this.btnGetPB.Name = "btnGetPB";
			this.btnGetPB.Size = new System.Drawing.Size(96, 40);
			this.btnGetPB.TabIndex = 11;
			this.btnGetPB.Text = "Get PhoneBook";
			this.btnGetPB.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// txtSMS
			// 
			this.txtSMS.Location = new System.Drawing.Point(64, 200);
			this.txtSMS.Multiline = true;
			this.txtSMS.Name = "txtSMS";
			this.txtSMS.Size = new System.Drawing.Size(248, 24);
			this.txtSMS.TabIndex = 12;
			this.txtSMS.Text = "";
			// 
			// lblText4
			// 
			this.lblText4.Location = new System.Drawing.Point(8, 206);
			this.lblText4.Name = "lblText4";
			this.lblText4.Size = new System.Drawing.Size(56, 16);
			this.lblText4.TabIndex = 13;
			this.lblText4.Text = "SMS:";
			// 
			// btnSendSMS
			// 
			this.btnSendSMS.Enabled = false;
			this.btnSendSMS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnSendSMS.Location = new System.Drawing.Point(320, 256);
			this.btnSendSMS.Name = "btnSendSMS";
			this.btnSendSMS.Size = new System.Drawing.Size(96, 40);
			this.btnSendSMS.TabIndex = 14;
			this.btnSendSMS.Text = "Send SMS";
			this.btnSendSMS.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnDial
			// 
			this.btnDial.Enabled = false;
			this.btnDial.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnDial.Location = new System.Drawing.Point(320, 216);
			this.btnDial.Name = "btnDial";
			this.btnDial.Size = new System.Drawing.Size(96, 40);
			this.btnDial.TabIndex = 15;
			this.btnDial.Text = "Dial number";
			this.btnDial.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// pgbSignal
			// 
			this.pgbSignal.Location = new System.Drawing.Point(16, 16);
			this.pgbSignal.Maximum = 6;
			this.pgbSignal.Name = "pgbSignal";
			this.pgbSignal.Size = new System.Drawing.Size(88, 16);
			this.pgbSignal.TabIndex = 16;
			// 
			// lblText5
			// 
			this.lblText5.Location = new System.Drawing.Point(16, 0);
			this.lblText5.Name = "lblText5";
			this.lblText5.Size = new System.Drawing.Size(56, 16);
			this.lblText5.TabIndex = 17;
			this.lblText5.Text = "Signal:";
			// 
			// lblText6
			// 
			this.lblText6.Location = new System.Drawing.Point(216, 0);
			this.lblText6.Name = "lblText6";
			this.lblText6.Size = new System.Drawing.Size(56, 16);
			this.lblText6.TabIndex = 19;
			this.lblText6.Text = "Battery:";
			// 
			// pgbBattery
			// 
			this.pgbBattery.Location = new System.Drawing.Point(216, 16);
			this.pgbBattery.Name = "pgbBattery";
			this.pgbBattery.Size = new System.Drawing.Size(96, 16);
			this.pgbBattery.TabIndex = 18;
			// 
			// btnForceDisc
			// 
			this.btnForceDisc.Enabled = false;
			this.btnForceDisc.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnForceDisc.Location = new System.Drawing.Point(320, 296);
			this.btnForceDisc.Name = "btnForceDisc";
			this.btnForceDisc.Size = new System.Drawing.Size(96, 40);
			this.btnForceDisc.TabIndex = 20;
			this.btnForceDisc.Text = "Force Disc.";
			this.btnForceDisc.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// spnPort
			// 
			this.spnPort.Location = new System.Drawing.Point(112, 16);
			this.spnPort.Maximum = new System.Decimal(new int[] {
																	  65535,
																	  0,
																	  0,
																	  0});
			this.spnPort.Minimum = new System.Decimal(new int[] {
																	  1024,
																	  0,
																	  0,
																	  0});
			this.spnPort.Name = "spnPort";
			this.spnPort.Size = new System.Drawing.Size(96, 20);
			this.spnPort.TabIndex = 21;
			this.spnPort.Value = new System.Decimal(new int[] {
																  17015,
																  0,
																  0,
																  0});
			// 
			// lvwPB
			// 
			this.lvwPB.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					this.colName,
																					this.colNumber,
																					this.colType});
			this.lvwPB.Location = new System.Drawing.Point(8, 56);
			this.lvwPB.Name = "lvwPB";
			this.lvwPB.Size = new System.Drawing.Size(304, 136);
			this.lvwPB.TabIndex = 22;
			this.lvwPB.View = System.Windows.Forms.View.Details;
			this.lvwPB.SelectedIndexChanged += new System.EventHandler(this.lvwPB_SelectedIndexChanged);
			// 
			// colName
			// 
			this.colName.Text = "Name";
			this.colName.Width = 120;
			// 
			// colNumber
			// 
			this.colNumber.Text = "Number";
			this.colNumber.Width = 90;
			// 
			// colType
			// 
			this.colType.Text = "Type";
			// 
			// btnGetPbks
			// 
			this.btnGetPbks.Enabled = false;
			this.btnGetPbks.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetPbks.Location = new System.Drawing.Point(320, 176);
			this.btnGetPbks.Name = "btnGetPbks";
			this.btnGetPbks.Size = new System.Drawing.Size(96, 40);
			this.btnGetPbks.TabIndex = 23;
			this.btnGetPbks.Text = "Get PhoneBooks";
			this.btnGetPbks.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnReinit
			// 
			this.btnReinit.Enabled = false;
			this.btnReinit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnReinit.Location = new System.Drawing.Point(448, 248);
			this.btnReinit.Name = "btnReinit";
			this.btnReinit.Size = new System.Drawing.Size(96, 40);
			this.btnReinit.TabIndex = 24;
			this.btnReinit.Text = "Reinit";
			this.btnReinit.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnRefreshSMS
			// 
			this.btnRefreshSMS.Enabled = false;
			this.btnRefreshSMS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRefreshSMS.Location = new System.Drawing.Point(544, 248);
			this.btnRefreshSMS.Name = "btnRefreshSMS";
			this.btnRefreshSMS.Size = new System.Drawing.Size(96, 40);
			this.btnRefreshSMS.TabIndex = 25;
			this.btnRefreshSMS.Text = "Refresh SMS";
			this.btnRefreshSMS.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnGetAllSMS
			// 
			this.btnGetAllSMS.Enabled = false;
			this.btnGetAllSMS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetAllSMS.Location = new System.Drawing.Point(640, 248);
			this.btnGetAllSMS.Name = "btnGetAllSMS";
			this.btnGetAllSMS.Size = new System.Drawing.Size(96, 40);
			this.btnGetAllSMS.TabIndex = 26;
			this.btnGetAllSMS.Text = "Get all SMS";
			this.btnGetAllSMS.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnLockKeys
			// 
			this.btnLockKeys.Enabled = false;
			this.btnLockKeys.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnLockKeys.Location = new System.Drawing.Point(736, 248);
			this.btnLockKeys.Name = "btnLockKeys";
			this.btnLockKeys.Size = new System.Drawing.Size(96, 40);
			this.btnLockKeys.TabIndex = 27;
			this.btnLockKeys.Text = "Lock Keys";
			this.btnLockKeys.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnGetBTDevs
			// 
			this.btnGetBTDevs.Enabled = false;
			this.btnGetBTDevs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetBTDevs.Location = new System.Drawing.Point(448, 296);
			this.btnGetBTDevs.Name = "btnGetBTDevs";
			this.btnGetBTDevs.Size = new System.Drawing.Size(96, 40);
			this.btnGetBTDevs.TabIndex = 28;
			this.btnGetBTDevs.Text = "Get BT devices";
			this.btnGetBTDevs.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnGetBTSvcs
			// 
			this.btnGetBTSvcs.Enabled = false;
			this.btnGetBTSvcs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnGetBTSvcs.Location = new System.Drawing.Point(544, 296);
			this.btnGetBTSvcs.Name = "btnGetBTSvcs";
			this.btnGetBTSvcs.Size = new System.Drawing.Size(96, 40);
			this.btnGetBTSvcs.TabIndex = 29;
			this.btnGetBTSvcs.Text = "Get BT services";
			this.btnGetBTSvcs.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnInquireBT
			// 
			this.btnInquireBT.Enabled = false;
			this.btnInquireBT.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnInquireBT.Location = new System.Drawing.Point(640, 296);
			this.btnInquireBT.Name = "btnInquireBT";
			this.btnInquireBT.Size = new System.Drawing.Size(96, 40);
			this.btnInquireBT.TabIndex = 30;
			this.btnInquireBT.Text = "Inquire BT";
			this.btnInquireBT.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// btnConnectHS
			// 
			this.btnConnectHS.Enabled = false;
			this.btnConnectHS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnConnectHS.Location = new System.Drawing.Point(736, 296);
			this.btnConnectHS.Name = "btnConnectHS";
			this.btnConnectHS.Size = new System.Drawing.Size(96, 40);
			this.btnConnectHS.TabIndex = 31;
			this.btnConnectHS.Text = "Connect HS";
			this.btnConnectHS.Click += new System.EventHandler(this.btnCmd_Click);
			// 
			// txtBTDev
			// 
			this.txtBTDev.Location = new System.Drawing.Point(448, 364);
			this.txtBTDev.Name = "txtBTDev";
			this.txtBTDev.Size = new System.Drawing.Size(88, 20);
			this.txtBTDev.TabIndex = 32;
			this.txtBTDev.Text = "";
			// 
			// lblText8
			// 
			this.lblText8.Location = new System.Drawing.Point(448, 348);
			this.lblText8.Name = "lblText8";
			this.lblText8.Size = new System.Drawing.Size(56, 16);
			this.lblText8.TabIndex = 33;
			this.lblText8.Text = "BT-Dev.:";
			this.lblText8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtPbk
			// 
			this.txtPbk.Location = new System.Drawing.Point(552, 364);
			this.txtPbk.Name = "txtPbk";
			this.txtPbk.Size = new System.Drawing.Size(80, 20);
			this.txtPbk.TabIndex = 34;
			this.txtPbk.Text = "";
			// 
			// lblText9
			// 
			this.lblText9.Location = new System.Drawing.Point(552, 348);
			this.lblText9.Name = "lblText9";
			this.lblText9.Size = new System.Drawing.Size(72, 16);
			this.lblText9.TabIndex = 35;
			this.lblText9.Text = "Phonebook:";
			this.lblText9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lvwData
			// 
			this.lvwData.FullRowSelect = true;
			this.lvwData.GridLines = true;
			this.lvwData.HideSelection = false;
			this.lvwData.Location = new System.Drawing.Point(448, 8);
			this.lvwData.MultiSelect = false;
			this.lvwData.Name = "lvwData";
			this.lvwData.Size = new System.Drawing.Size(384, 232);
			this.lvwData.TabIndex = 36;
			this.lvwData.View = System.Windows.Forms.View.Details;
			this.lvwData.SelectedIndexChanged += new System.EventHandler(this.lvwData_SelectedIndexChanged);
			// 
			// Form1
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(840, 398);
			this.Controls.Add(this.lvwData);
			this.Controls.Add(this.lblText9);
			this.Controls.Add(this.txtPbk);
			this.Controls.Add(this.lblText8);
			this.Controls.Add(this.txtBTDev);
			this.Controls.Add(this.btnConnectHS);
			this.Controls.Add(this.btnInquireBT);
			this.Controls.Add(this.btnGetBTSvcs);
			this.Controls.Add(this.btnGetBTDevs);
			this.Controls.Add(this.btnLockKeys);
			this.Controls.Add(this.btnGetAllSMS);
			this.Controls.Add(this.btnRefreshSMS);
			this.Controls.Add(this.btnReinit);
			this.Controls.Add(this.btnGetPbks);
			this.Controls.Add(this.lvwPB);
			this.Controls.Add(this.spnPort);
			this.Controls.Add(this.btnForceDisc);
			this.Controls.Add(this.lblText6);
			this.Controls.Add(this.pgbBattery);
			this.Controls.Add(this.lblText5);
			this.Controls.Add(this.pgbSignal);
			this.Controls.Add(this.btnDial);
			this.Controls.Add(this.btnSendSMS);
			this.Controls.Add(this.lblText4);
			this.Controls.Add(this.txtSMS);
			this.Controls.Add(this.txtEvents);
			this.Controls.Add(this.btnGetPB);
			this.Controls.Add(this.lblText3);
			this.Controls.Add(this.lblText2);
			this.Controls.Add(this.btnQuit);
			this.Controls.Add(this.btnHide);
			this.Controls.Add(this.btnShow);
			this.Controls.Add(this.btnHangup);
			this.Controls.Add(this.btnConnect);
			this.Controls.Add(this.lblText1);
			this.Controls.Add(this.btnAccept);
			this.Name = "Form1";
			this.Text = "PhoneControl Remote Sample";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			((System.ComponentModel.ISupportInitialize)(this.spnPort)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Main entry of this application.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Runs the message loop on this STA thread until the form closes.
			Application.Run(new Form1());
		}

		/// <summary>
		/// Toggles between connected and disconnected; the Tag holds the current state and starts
		/// null.
		/// </summary>
		private void btnConnect_Click(object sender, System.EventArgs e)
		{
			try
			{
				// Convert.ToBoolean returns false for the initial null Tag, so the first click
				// takes the connect branch.
				if( Convert.ToBoolean( btnConnect.Tag ))
				{
					// If Deinit throws a SocketException, the rest of this branch is skipped and
					// the form keeps its connected state.
					m_oPhoCoIfc.Deinit();
               btnConnect.Text = "Connect";
					lblText1.Text = "Not connected";
					btnConnect.Tag = false;
					btnShow.Enabled = false;
					btnHide.Enabled = false;
					btnQuit.Enabled = false;
               btnGetPB.Enabled = false;
					btnAccept.Enabled = false;
					btnHangup.Enabled = false;
					btnForceDisc.Enabled = false;
					btnReinit.Enabled = false;
					btnInquireBT.Enabled = false;
					btnGetBTDevs.Enabled = false;
					btnGetBTSvcs.Enabled = false;
					btnLockKeys.Enabled = false;
					btnGetPbks.Enabled = false;
					btnGetAllSMS.Enabled = false;
					btnRefreshSMS.Enabled = false;
					// btnDial and btnSendSMS are left alone here; lvwPB_SelectedIndexChanged
					// controls them.
					btnConnectHS.Enabled = false;
				}
				else
				{
					// spnPort.Value is a decimal, so 17015 converts to the int 17015. A
					// SocketException here skips the enabling below, so Tag stays false and the
					// next click tries to connect again.
					m_oPhoCoIfc.Init( Convert.ToInt32( spnPort.Value ), "127.0.0.1");
					btnConnect.Text = "Disconnect";
					lblText1.Text = "Connected";
					btnConnect.Tag = true;
					btnShow.Enabled = true;
					btnHide.Enabled = true;
					btnQuit.Enabled = true;
               btnGetPB.Enabled = true;
					btnAccept.Enabled = true;
					btnHangup.Enabled = true;
					btnForceDisc.Enabled = true;
					btnReinit.Enabled = true;
					btnInquireBT.Enabled = true;
					btnGetBTDevs.Enabled = true;
					btnGetBTSvcs.Enabled = true;
					btnLockKeys.Enabled = true;
					btnGetPbks.Enabled = true;
					btnGetAllSMS.Enabled = true;
					btnRefreshSMS.Enabled = true;
					btnConnectHS.Enabled = true;
				}
			}
			catch( SocketException ex )
			{
				// Only SocketException is caught; any other exception from Init or Deinit escapes
				// the handler.
				MessageBox.Show( this, "Error while connecting to PhoneControl.NET!" + ex.ToString() );
			}
		}

		/// <summary>
		/// Handles click event of 18 command buttons.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnCmd_Click(object sender, EventArgs e)
		{
         string sNumber = null;
			// The wait cursor is restored at the end of the method, after the chosen call has
			// returned.
			Cursor = Cursors.WaitCursor;

			// The sender's designer Name picks the action, so each case string must match a button
			// Name exactly.
			switch ( ((System.Windows.Forms.Control)sender).Name )
			{
				case "btnAccept":
					m_oPhoCoIfc.Accept();
					break;

				case "btnHangup":
					m_oPhoCoIfc.Hangup();
					break;

				case "btnGetPB":
					// Entries arrive afterwards as PhonebookEntry events appended to lvwPB, so
					// clearing first keeps two requests from mixing.
					lvwPB.Items.Clear();
					// A blank or whitespace-only txtPbk selects the parameterless overload;
					// otherwise the trimmed text names the phonebook.
					if(txtPbk.Text.Trim() == "")
						m_oPhoCoIfc.GetPhonebook();
					else
						m_oPhoCoIfc.GetPhonebook( txtPbk.Text.Trim() );
					break;

				case "btnQuit":
					m_oPhoCoIfc.Quit();
					// Simulating a Connect click while Tag is true runs the Deinit branch and
					// resets the buttons. Close then raises Form1_Closing, which calls Deinit
					// again inside a catch-all.
					base.InvokeOnClick( btnConnect, new EventArgs() );
					base.Close();
					break;

				case "btnShow":
					m_oPhoCoIfc.Show( 0, false, false );
					break;

				case "btnHide":
					m_oPhoCoIfc.Hide();
					break;

				case "btnDial":
               // Nothing is sent when no phonebook row is selected.
               if( lvwPB.SelectedIndices.Count > 0 )
					{
						sNumber = lvwPB.SelectedItems[0].SubItems[1].Text.ToString();
						m_oPhoCoIfc.Dial( sNumber );
					}
					break;

				case "btnSendSMS":
					if( lvwPB.SelectedIndices.Count > 0 )
					{
						sNumber = lvwPB.SelectedItems[0].SubItems[1].Text.ToString();
						// The SMS text is trimmed but otherwise sent as typed.
						m_oPhoCoIfc.SendSMS(sNumber, txtSMS.Text.Trim() );
					}
					break;

				case "btnForceDisc":
					m_oPhoCoIfc.ForceDisconnect();
					break;
				
				case "btnReinit":
					m_oPhoCoIfc.ReInit();
					break;

				case "btnLockKeys":
					// Always passes true; no button here sends false.
					m_oPhoCoIfc.LockRemoteKeys( true );
					break;

				case "btnRefreshSMS":
					m_oPhoCoIfc.RefreshSMS();
					break;

				case "btnGetAllSMS":
					m_oPhoCoIfc.GetAllSMS();
					break;

				case "btnGetBTDevs":
					m_oPhoCoIfc.GetBTDevices();
					break;

				case "btnInquireBT":
					m_oPhoCoIfc.InquireBTDevices();
					break;

				case "btnGetBTSvcs":
					// txtBTDev is usually filled by selecting a row in the "Device" list in
					// lvwData; its text is passed untrimmed.
					m_oPhoCoIfc.GetBTServices( txtBTDev.Text );
					break;

				case "btnConnectHS":
					// Uses the same device text as the service query.
					m_oPhoCoIfc.BTConnectHSP( txtBTDev.Text, true );
					break;

				case "btnGetPbks":
					m_oPhoCoIfc.GetPhonebooks();
					break;

			} // switch

			Cursor = Cursors.Default;
		}

		/// <summary>
		/// Appends a timestamped line to the event log. It re-posts itself to the UI thread when
		/// needed, so callers can use it from any thread; callers supply the trailing line break.
		/// </summary>
		private void LogEvents( string pi_sText )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new MethodInvoker( delegate { LogEvents( pi_sText ); } ) ); return; }
			txtEvents.AppendText( DateTime.Now + "  " + pi_sText );
		}

		/// <summary>
		/// Deinit failures, including when no connection was made, are swallowed so closing is
		/// never blocked.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				m_oPhoCoIfc.Deinit();
				m_oPhoCoIfc = null;
			}
			catch( Exception )
			{}
		}

		/// <summary>
		/// Dial and Send SMS are usable only while a phonebook row is selected.
		/// </summary>
		private void lvwPB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( lvwPB.SelectedItems.Count > 0 )
			{
				btnDial.Enabled = true;
				btnSendSMS.Enabled = true;
			}
			else
			{
				btnDial.Enabled = false;
				btnSendSMS.Enabled = false;
			}
		}

		private void m_oPhoCoIfc_BatteryStatus( object sender, PhoneControl.BatteryStatusArgs e )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.BatteryStatusHandler( m_oPhoCoIfc_BatteryStatus ), new object[] { sender, e } ); return; }
			// pgbBattery keeps the default 0–100 range, so e.Value is treated as a percentage; a
			// value outside that range makes the assignment throw.
			this.pgbBattery.Value = e.Value;
			LogEvents( string.Format( "BatteryStatus: {0}%\r\n", e.Value ));
		}

		private void m_oPhoCoIfc_Connected( object sender, System.EventArgs e )
		{
			// These status handlers touch no control themselves and rely on LogEvents to marshal.
			LogEvents( "Connected\r\n" );
		}

		private void m_oPhoCoIfc_ConnectionLost( object sender, System.EventArgs e )
		{
			LogEvents( "ConnectionLost\r\n" );
		}

		private void m_oPhoCoIfc_ConnectionRecovered( object sender, System.EventArgs e )
		{
			LogEvents( "ConnectionRecovered\r\n" );
		}

		private void m_oPhoCoIfc_Disconnected( object sender, System.EventArgs e )
		{
			LogEvents( "Disconnected\r\n" );
		}

		private void m_oPhoCoIfc_Error( object sender, System.Net.Sockets.SocketException e )
		{
			LogEvents( string.Format( "Error occured: {0}\r\n", e.ToString() ));
		}

		private void m_oPhoCoIfc_InCall( object sender, PhoneControl.BoolArgs e )
		{
			// State true is logged as in call, false as not in call.
			if( e.State )
				LogEvents( "In call\r\n" );
			else
				LogEvents( "Not in call\r\n" );
		}

		private void m_oPhoCoIfc_IncomingCall( object sender, PhoneControl.IncomingCallArgs e )
		{
			LogEvents( "Incoming Call from: " + e.Name + " (" + e.Number + ")\r\n" );
		}

		private void m_oPhoCoIfc_IncomingSMS( object sender, PhoneControl.IncomingSMSArgs e )
		{
			LogEvents( "Incoming SMS from: " + e.Name + " (" + e.Number + ")\r\n" );
			LogEvents( "\"" + e.Message + "\"\r\n");

			// The received text is placed in txtSMS, where the Send SMS button would pick it up
			// for a reply.
			this.txtSMS.Text = e.Message;
		}

		private void m_oPhoCoIfc_InitDone( object sender, PhoneControl.InitDoneArgs e )
		{
			// For Stage 2 with Timedout false this logs "Init done (stage=2)." followed by a tab
			// and a line break.
			LogEvents( "Init done (stage=" + e.Stage + ").\t" + (e.Timedout? "TIMED OUT\r\n": "\r\n") );
		}

		private void m_oPhoCoIfc_PhonebookEntry( object sender, PhoneControl.PhonebookEntryArgs e )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.PhonebookEntryHandler( m_oPhoCoIfc_PhonebookEntry ), new object[] { sender, e } ); return; }
			ListViewItem li = null;
         string sType = null;

			// Name becomes column 0 and Number column 1, the index that Dial and Send SMS read.
			li = lvwPB.Items.Add(e.Name);
			li.SubItems.Add(e.Number);
			// Maps the type code to a label, for example "/M" to Mobile; an unrecognised code
			// passes null as the Type text.
			switch( e.NumberType )
			{
				case "/H":
					sType = "Home";
					break;
				case "/M":
					sType = "Mobile";
					break;
				case "/W":
					sType = "Work";
					break;
				case "/F":
					sType = "Fax";
					break;
				case "/O":
					sType = "Other";
					break;
				case "/@":
					sType = "Email";
					break;
				default:
					sType = null;
					break;
			}
			li.SubItems.Add(sType);
		}

		private void m_oPhoCoIfc_RemoteKey( object sender, PhoneControl.RemoteKeyArgs e )
		{
			LogEvents( "Remote key=" + e.Key + "  pressed=" + e.Pressed + "\r\n" );
		}

		private void m_oPhoCoIfc_SignalQuality( object sender, PhoneControl.SignalQualityArgs e )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.SignalQualityHandler( m_oPhoCoIfc_SignalQuality ), new object[] { sender, e } ); return; }
			// Bars drives the bar and must stay within 0–6, the Maximum set in the designer, while
			// the logged Value is reported separately.
			pgbSignal.Value = e.Bars;
			LogEvents( string.Format( "SignalQuality: {0}\r\n", e.Value ));
		}

		private void m_oPhoCoIfc_SMSSent( object sender, PhoneControl.BoolArgs e )
		{
			if( e.State )
				LogEvents( "SMS sending was ok\r\n" );
			else
				LogEvents( "SMS sending has failed\r\n" );
		}

      private void m_oPhoCoIfc_AllSMS( object sender, SMS[] AllSMS )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.AllSMSHandler( m_oPhoCoIfc_AllSMS ), new object[] { sender, AllSMS } ); return; }
			ListViewItem oItem = null;

			// Each result event clears both items and columns before rebuilding, so lvwData shows
			// only the latest list.
			lvwData.Items.Clear();
			lvwData.Columns.Clear();
			lvwData.Columns.Add("Message", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Sender", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Number", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Date", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Time", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Index", 120, System.Windows.Forms.HorizontalAlignment.Left );

			// One row per message with six columns; the message's Index is shown as text.
			foreach( SMS mySMS in AllSMS )
			{
				oItem = lvwData.Items.Add( mySMS.Message );
				oItem.SubItems.Add( mySMS.Sender );
				oItem.SubItems.Add( mySMS.Number );
				oItem.SubItems.Add( mySMS.SMSDate );
				oItem.SubItems.Add( mySMS.SMSTime );
				oItem.SubItems.Add( mySMS.Index.ToString() );
			}
		}

      private void m_oPhoCoIfc_BTDevices( object sender, BTDevice[] BTDevices )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.BTDevicesHandler( m_oPhoCoIfc_BTDevices ), new object[] { sender, BTDevices } ); return; }
			ListViewItem oItem = null;

			lvwData.Items.Clear();
			lvwData.Columns.Clear();
			// The "Device" header in column 0 is what lvwData_SelectedIndexChanged checks to copy
			// a selected name into txtBTDev.
			lvwData.Columns.Add("Device", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Class", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("BDA", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Paired", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Services", 120, System.Windows.Forms.HorizontalAlignment.Left );

			foreach( BTDevice myBTDev in BTDevices )
			{
				oItem = lvwData.Items.Add( myBTDev.Name );
				oItem.SubItems.Add( myBTDev.DevClass );
				oItem.SubItems.Add( myBTDev.BDA );
				oItem.SubItems.Add( myBTDev.Paired.ToString() );
				oItem.SubItems.Add( myBTDev.ServiceCnt.ToString() );
			}
		}

      /// <summary>
      /// The device string is accepted but not displayed; only the service list is shown.
      /// </summary>
      private void m_oPhoCoIfc_BTServices( object sender, string BTDevice, BTService[] BTServices )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.BTServicesHandler( m_oPhoCoIfc_BTServices ), new object[] { sender, BTDevice, BTServices } ); return; }
			ListViewItem oItem = null;

			lvwData.Items.Clear();
			lvwData.Columns.Clear();
			lvwData.Columns.Add("Service", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Guid", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("State", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Port", 120, System.Windows.Forms.HorizontalAlignment.Left );

			foreach( BTService myBTSrv in BTServices )
			{
				oItem = lvwData.Items.Add( myBTSrv.Name );
				oItem.SubItems.Add( myBTSrv.Guid );
				oItem.SubItems.Add( myBTSrv.State );
				oItem.SubItems.Add( myBTSrv.ConnectedPort.ToString() );
			}
		}

      private void m_oPhoCoIfc_Phonebooks( object sender, Phonebook[] Phonebooks )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.PhonebooksHandler( m_oPhoCoIfc_Phonebooks ), new object[] { sender, Phonebooks } ); return; }
			ListViewItem oItem = null;

			lvwData.Items.Clear();
			lvwData.Columns.Clear();
			// The "Name" header in column 0 is what lvwData_SelectedIndexChanged checks to copy a
			// selected phonebook into txtPbk.
			lvwData.Columns.Add("Name", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Static", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Sorted", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Show date", 120, System.Windows.Forms.HorizontalAlignment.Left );
			lvwData.Columns.Add("Show time", 120, System.Windows.Forms.HorizontalAlignment.Left );

			foreach( Phonebook myPBk in Phonebooks )
			{
				oItem = lvwData.Items.Add( myPBk.Name );
				oItem.SubItems.Add( myPBk.IsStatic.ToString() );
				oItem.SubItems.Add( myPBk.IsSorted.ToString() );
				oItem.SubItems.Add( myPBk.ShowDate.ToString() );
				oItem.SubItems.Add( myPBk.ShowTime.ToString() );
			}
		}

      private void m_oPhoCoIfc_Operator( object sender, string Operator )
		{
			// Events come on the receiver thread; the controls are written on their own.
			if( InvokeRequired ) { BeginInvoke( new PhoCoInterface.OperatorHandler( m_oPhoCoIfc_Operator ), new object[] { sender, Operator } ); return; }
			// The operator string replaces the connection status text in lblText1.
			lblText1.Text = Operator;
		}

		private void lvwData_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if( lvwData.SelectedItems.Count > 0 )
			{
				// Column 0's header shows which list is loaded: "Device" fills txtBTDev and "Name"
				// fills txtPbk. Selecting a row in the SMS or service lists changes nothing.
				if( lvwData.Columns[0].Text == "Device")
					txtBTDev.Text = lvwData.SelectedItems[0].Text;
				else if( lvwData.Columns[0].Text == "Name")
					txtPbk.Text = lvwData.SelectedItems[0].Text;
			}
		}
	}
}
