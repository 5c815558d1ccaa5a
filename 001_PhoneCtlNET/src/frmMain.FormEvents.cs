using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DirectX.DirectSound;		// Sound
using System.IO;							// Filesystem
using System.Diagnostics;					// Show other Process
using System.Text;							// Have to convert Encoding from Unicode to ASCII and reverse
using System.Threading;						// Needed for Timer
using System.Xml;							// Access to XML Documents
using AxMSCommLib;
using Xheo.Licensing;						// for licensing

using zControls;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Summary description for Main
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Temp-Methods
		private void FindCurCaller()
		{
			if (m_iCurPBIndex != 0) {
				SwitchToPhonebook(0);
			}

			if (m_sCurCallerNumber == null) return;

			if (m_sCurCallerName == null || 
				!lstNames.SelectedItem.Text.Equals(m_sCurCallerName))
			{
				foreach (zListboxItem oItem in lstNames.Items)
				{
					if  (oItem.Text.Equals(m_sCurCallerName)			||
						ComparePhoneNumber(((string[])oItem.ItemObj)[0],m_sCurCallerNumber) ||
						ComparePhoneNumber(((string[])oItem.ItemObj)[1],m_sCurCallerNumber) ||
						ComparePhoneNumber(((string[])oItem.ItemObj)[2],m_sCurCallerNumber) ||
						ComparePhoneNumber(((string[])oItem.ItemObj)[3],m_sCurCallerNumber) ||
						ComparePhoneNumber(((string[])oItem.ItemObj)[4],m_sCurCallerNumber))
					{
						lstNames.SelectedIndex = lstNames.Items.IndexOf(oItem);
						m_sCurCallerName = oItem.Text;
						break;
					}
				}
			}
		}

		private string FindNumber(string pi_sName, int pi_iNumberNdx)
		{
			if (m_iCurPBIndex != 0) {
				SwitchToPhonebook(0);
			}

			foreach (zListboxItem oItem in lstNames.Items) {
				if (oItem.Text.Equals(pi_sName))
				{
					return ((string[])oItem.ItemObj)[pi_iNumberNdx];
				}
			}
			return null;
		}

		private string LookupMainPhonebook(string pi_sNumber, ref string po_sType)
		{
			int iPhonebookEntries = m_oPhoneBooks[0].PBEntries.Rows.Count;
			string sNumber = null;

			for (int ndx = 0; ndx < iPhonebookEntries; ndx++)
			{
				sNumber = m_oPhoneBooks[0].PBEntries.Rows[ndx]["Number"].ToString();
				if (ComparePhoneNumber(sNumber,pi_sNumber))
				{
					po_sType = m_oPhoneBooks[0].PBEntries.Rows[ndx]["Type"].ToString();
					return m_oPhoneBooks[0].PBEntries.Rows[ndx]["Name"].ToString();
				}
			}
			return null;
		}

		/// <summary>
		/// Compares two phone numbers without formatting and leading zeros.
		/// They match if they are equal or if the longer one ends with the shorter one.
		/// </summary>
		/// <param name="pi_sNumber"></param>
		/// <param name="pi_sCallingNumber"></param>
		/// <returns></returns>
		private bool ComparePhoneNumber(string pi_sNumber, string pi_sCallingNumber)
		{
			bool fResult = false;

			// Filter number and leave just a normal number
			string sFormattedNumber = FilterNumber(pi_sNumber);

			// Filter calling number and leave just a normal number
			string sFormattedCallingNumber = FilterNumber(pi_sCallingNumber);

			// Remove any leading zeros
			try{
				while (sFormattedNumber.StartsWith("0")) sFormattedNumber = sFormattedNumber.Remove(0,1);
				while (sFormattedCallingNumber.StartsWith("0")) sFormattedCallingNumber = sFormattedCallingNumber.Remove(0,1);

				if ((sFormattedNumber != null && sFormattedNumber != "") && (sFormattedCallingNumber != null && sFormattedCallingNumber != ""))
				{
					int ndxFound = -1;
					if (sFormattedNumber.Equals(sFormattedCallingNumber))
					{
						return true;
					} 
					else 
					{
						if (sFormattedCallingNumber.Length > sFormattedNumber.Length)
						{
							ndxFound = sFormattedCallingNumber.LastIndexOf(sFormattedNumber);
							if (ndxFound != -1 && sFormattedCallingNumber.Length - ndxFound == sFormattedNumber.Length)
							{
								return true;
							}
						}
						else
						{
							ndxFound = sFormattedNumber.LastIndexOf(sFormattedCallingNumber);
							if (ndxFound != -1 && sFormattedNumber.Length - ndxFound == sFormattedCallingNumber.Length)
							{
								return true;
							}
						}
						
					}
				}
			} catch (Exception) {}

			return fResult;
		}
		#endregion

		#region Config
		private bool DoInitialConfig()
		{
			XmlNode oTempXmlNode = null;
			bool fInit = false;

			frmConfig oConfigForm = new frmConfig();
			string[] sText = {m_sOKText,m_sCancelText,m_sCfgCaption,m_sCfgDesign,m_sCfgPort,m_sCfgVendor,m_sCfgLanguage};

			zTools oTools = new zTools();
			string sCommId = null;
			string sDesignFile = null;
		
			oTempXmlNode = m_oXMLCfg.SelectSingleNode("descendant::UseCommConfig");
			oTools.ApplySetting(oTempXmlNode,ref sCommId);

			oTempXmlNode = m_oXMLCfg.SelectSingleNode("descendant::UseDesign");
			oTools.ApplySetting(oTempXmlNode,ref sDesignFile);

			oConfigForm.Port = m_iPort;
			oConfigForm.Vendor = sCommId;
			oConfigForm.Language = m_sLanguage;
			oConfigForm.Design = sDesignFile.Replace("Designs\\","");

			oConfigForm.SetText(sText);
			oConfigForm.InitItems(m_oLanguageList,m_oVendorList,Application.StartupPath+"\\Designs\\");

			oConfigForm.ShowDialog(this);

			if (!oConfigForm.Canceled) 
			{
				// try to save settings and exit only if sucessful
				m_iPort = oConfigForm.Port;
				sCommId = oConfigForm.Vendor;
				m_sCommRoot="[@id='"+ sCommId +"']";
				m_sLanguage = oConfigForm.Language;
				m_sDesignFileDay = "Designs\\" + oConfigForm.Design;


				oConfigForm.Close();

				// Ansage-Settings
				oTempXmlNode = m_oXMLCfg.SelectSingleNode("descendant::UseLanguage");
				if (oTempXmlNode != null)
					oTempXmlNode.InnerText=m_sLanguage;

				oTempXmlNode = m_oXMLCfg.SelectSingleNode("descendant::UseDesign");
				if (oTempXmlNode != null)
					oTempXmlNode.InnerText=m_sDesignFileDay;

				oTempXmlNode = m_oXMLCfg.SelectSingleNode("descendant::UseCommConfig");
				if (oTempXmlNode != null) 
				{
					// select UseCommConfig and adjust to sCommId;
					oTempXmlNode.InnerText=sCommId; 

					// now adjust port and save configuration
					oTempXmlNode = m_oXMLCfg.SelectSingleNode(string.Format("descendant::Communication[@id='{0}']/Port",sCommId));
					if (oTempXmlNode != null) 
					{
						oTempXmlNode.InnerText=System.Convert.ToString(m_iPort);
						// save config
						try {
							m_oXMLCfg.Save(Application.StartupPath+"\\"+m_sCfgName);
							fInit = true;
						} catch (Exception oEx) {
							WriteLog("Saving "+m_sCfgName+" failed!\r\n"+oEx.ToString());
						}
					}
				}
			} else {
				oConfigForm.Close();
			}
			
			return fInit;
		}
		#endregion

		#region pos
		private void SetWindow()
		{
			Top = m_iTopPos;
			Left  = m_iLeftPos;
		}
		#endregion

		#region osk
		private void ShowOSK(bool pi_fState)
		{
			try
			{
				// search for process. if not found start it.

				IntPtr oIpcHnd = FindProcessByName(m_sOSKProcName);

				if (oIpcHnd == IntPtr.Zero)
				{
					if (pi_fState)
					{
						Process oProc = Process.Start(m_sOSKExecutable);
						m_sOSKProcName = oProc.ProcessName;
						oIpcHnd = oProc.MainWindowHandle;
					}
				}
				
				if (oIpcHnd != IntPtr.Zero)
				{
					if (pi_fState == true)
					{
						zControls.User32.ShowWindow(oIpcHnd, new IntPtr(zControls.User32.SW_RESTORE));
						zControls.User32.SetForegroundWindow(oIpcHnd);
					}
					else
					{
						zControls.User32.ShowWindow(oIpcHnd, new IntPtr(2));
					}
				}
			}
			catch (Exception oEx)
			{
				WriteLog("Starting OSK :" + oEx.ToString());
			}
		}
		#endregion

		#region Log
		public void WriteLog(string pi_sText)
		{
			if (m_fLogEnabled == false) return;
			lock (this) 
			{
				FileStream oFSLogfile;
				StreamWriter oSWLogfile;
				string sFullLog;

				oFSLogfile = new FileStream(Application.StartupPath + "\\" + m_sLogName, FileMode.OpenOrCreate, FileAccess.ReadWrite);
				oSWLogfile = new StreamWriter(oFSLogfile);

				oSWLogfile.BaseStream.Seek(0, SeekOrigin.End);
				sFullLog = System.DateTime.Now.ToString() + " \t" + pi_sText + "\r\n" + "----------------------------------------------------------------------------" + "\r\n";
				oSWLogfile.Write(sFullLog);
				oSWLogfile.Flush();
				oSWLogfile.Close();
			}
		}
		#endregion

		#region Sound
		public bool AssignSoundFile(string pi_sFilename, SoundType pi_iSndType)
		{
			BufferDescription oDesc;

			// The use of a try...catch is fully legitimate here, since we actually do want to catch any error thrown !
			try 
			{
				oDesc = new BufferDescription();

				oDesc.ControlFrequency = true;
				oDesc.ControlVolume = true;
				oDesc.GlobalFocus = true;

				if (m_oAppDevice != null)
				{
					switch (pi_iSndType) {
						case SoundType.SndOnCall:
							m_oSndBufferCall = new SecondaryBuffer(pi_sFilename,oDesc,m_oAppDevice);
							break;
						case SoundType.SndOnSMS:
							m_oSndBufferSMS = new SecondaryBuffer(pi_sFilename,oDesc,m_oAppDevice);
							break;
						case SoundType.SndOnKey:
							m_oSndBufferKey = new SecondaryBuffer(pi_sFilename,oDesc,m_oAppDevice);
							break;
					}
				}
			}
			catch (Exception oEx) 
			{
				WriteLog("Error loading sound file: " + pi_sFilename + "\n" + oEx.ToString());
				return false;
			}
			return true;
		}
		#endregion

		#region Controls
		private void pnlCallInfo_Click(object sender, System.EventArgs e)
		{
			ShowCallInfo(false);
		}

		private void btnBrowseSMS_Click(object sender, System.EventArgs e)
		{
			ShowSMSPanel();
		}

		private void btnRefreshSMS_Click(object sender, System.EventArgs e)
		{
			m_iLastSMSIndex = -1;

			ReadSMS(m_sSMSStore, -1);
			SetCurrentMessage();
		}

		private void btnDeleteSMS_Click(object sender, System.EventArgs e)
		{
			if (DeleteSMS(((SMS)m_oAllSMS[m_iLastSMSIndex]).Index)) 
			{
				try {
					m_oAllSMS.RemoveAt(m_iLastSMSIndex);
					if (m_iLastSMSIndex > 0) m_iLastSMSIndex--;
				} catch (Exception) {};
			}
			
			if (m_oAllSMS.Count == 0) 
			{
				pnlReadSMS.Hide();
				return;
			}

			SetCurrentMessage();
		}

		private void btnNextSMS_Click(object sender, System.EventArgs e)
		{
			if (m_iLastSMSIndex < (m_oAllSMS.Count-1)) 
			{
				m_iLastSMSIndex++;
			}

			if (m_iLastSMSIndex >= (m_oAllSMS.Count-1))
			{
				btnNextSMS.Enabled = false;
			}

			SetCurrentMessage();
		}

		private void btnPrevSMS_Click(object sender, System.EventArgs e)
		{
			if (m_iLastSMSIndex > 0) 
			{
				m_iLastSMSIndex--;
			}

			if (m_iLastSMSIndex == 0) 
			{
				btnPrevSMS.Enabled = false;
			}

			SetCurrentMessage();
		}

		private void btnReplySMS_Click(object sender, System.EventArgs e)
		{

			btnSMS_Click(null,null);
			if (m_iLastSMSIndex > -1 && ((SMS)m_oAllSMS[m_iLastSMSIndex]).Type == 2)
			{
				this.txtSMS.Text = ((SMS)m_oAllSMS[m_iLastSMSIndex]).Message;
				this.txtSMS.SelectAll();
			}
			else if (m_iLastSMSIndex > -1 && ((SMS)m_oAllSMS[m_iLastSMSIndex]).Name == null)
			{
				// no phone book entry to select: the sender is answered in the "#number text" form
				this.txtSMS.Text = "#" + ((SMS)m_oAllSMS[m_iLastSMSIndex]).Number + " ";
				this.txtSMS.SelectionStart = this.txtSMS.Text.Length;
			}
		}

		private void pnlSQ_DoubleClick(object sender, System.EventArgs e)
		{
			ForceDisconnect();
		}

		private void m_oQuickInfo_UserAction( object sender, UserActionArgs e)
		{
			AcceptOrHangup(e.ActionAccept);
		}

		private void m_oPopup_Clicked(object sender, EventArgs e)
		{
			SendToFront();
		}
		#endregion

		#region SetupForm
		private void frmMain_Load(object sender, System.EventArgs e)
		{
			bool fWaitForClosedSlave = false;
			bool fInitial = true;
			bool fConfigChanged = false;

			// init phone books
			for (int ndx = 0; ndx < m_cMAXPBCOUNT; ndx++)
			{
				m_oPhoneBooks[ndx] = new PhoneCtlPB();
			}

			if (InitCommSettings() == true) 
			{
				InitTextSettings(m_oXMLCfg);	// need here to fetch values to fill in text-items in config-box
				InitRemoteSettings(m_oXMLCfg);  // init Remote Control
#if !DEBUG
				// port is 0 - so do the config thomething
				if (m_iPort > 16) {
					MessageBox.Show(this,GetResString("msgPortNo"),m_sAppName,MessageBoxButtons.OK,MessageBoxIcon.Error);
				}

				if ((m_iPort == 0 || m_iPort > 16) || m_fInit)
				{
					// order to do config if fInitConfig is set
					fInitial = DoInitialConfig();
					fConfigChanged = true;
				}
#endif
				if (fInitial) 
				{
					try {
						// Init serial connection
						comMain.CommPort = m_iPort;
						comMain.InputMode = MSCommLib.InputModeConstants.comInputModeText;

						comMain.RTSEnable = true;
						comMain.DTREnable = true;
						comMain.Settings = m_sSettings;
						comMain.NullDiscard = false;
						comMain.InBufferSize = 512;
						comMain.OutBufferSize = 256;
						comMain.EOFEnable = false;

						switch (m_sHandshake.ToLower()) {
							case "none":
								comMain.Handshaking = MSCommLib.HandshakeConstants.comNone;
								break;
							case "hardware":
								comMain.Handshaking = MSCommLib.HandshakeConstants.comRTS;
								break;
							case "software":
								comMain.Handshaking = MSCommLib.HandshakeConstants.comXOnXoff;
								break;
						}
						WriteLog("Handshake used: " + m_sHandshake);

						comMain.RThreshold = 1;
						comMain.SThreshold = 1;
					} catch (Exception oEx) {
						WriteLog("Init settings: " + oEx.ToString());
					}

					try 
					{
						InitControls();
						InitQuickinfo();
					}
					catch (Exception oEx)
					{
						WriteLog("InitControls: " + oEx.ToString());
					}

					// if configured: mute mic
					if (m_fMuteMic)
					{
						AudioMixerHelper.MuteMicrophone(true);
					}

					// Initialize phone - last thing
					if (InitPhone(fConfigChanged,fWaitForClosedSlave)) 
					{
						// Pos asign window
						SendToFront();
					
						m_oSplash.TopMost = true;
						System.Windows.Forms.Application.DoEvents();
					} 
					else 
					{
						ExitApp();
					}
				}
				else
				{
					ExitApp();
				}
			} 
			else 
			{
				// Say good bye
				ExitApp();
			}

			AutoHideReset();
			lstNames.Focus();
			SetRemoteKeyState();
		}

		private void SetRemoteKeyState() {
			if (m_fRemoteKeysLocked) {
				this.pnlKeymap.Image = m_oImgKeysLocked;
			}else{
				this.pnlKeymap.Image = null;
			}
		}

		void ExitApp()
		{
			Application.Exit();
		}

		private void frmMain_VisibleChanged(object sender, System.EventArgs e)
		{
			if (Visible == true) 
			{
				if (m_sStartupMode.ToUpper() == "HIDDEN" || m_fHideOnRemote)
				{
					m_sStartupMode = "";
					HideForm();
				}
			} 
		}

		private void frmMain_Paint(object sender, PaintEventArgs e)
		{
			if (!Visible)	return;


			Font oTmpFont =  new Font(m_oMainFont.Name,m_oMainFont.Size,m_oMainFont.Style);
			SolidBrush oFontBrush, oOutlineBrush;
			StringFormat oStringFormat;
			string sMainText;



			Rectangle oClipRect = e.ClipRectangle;
			Rectangle oTextRect = new Rectangle(new Point(m_iTitleLeft,m_iTitleTop),e.Graphics.MeasureString(m_sAppName,oTmpFont).ToSize());
			// do not unnecessarily draw - some next text(maybe) is at top
			if (oClipRect.IntersectsWith(oTextRect))
			{
				if (!this.Font.Equals(oTmpFont))
				{	
					this.Font = oTmpFont;
				}
			
				oFontBrush = new SolidBrush(Color.FromName(m_sMainFontColor));
				oOutlineBrush = new SolidBrush(Color.FromArgb(200,Color.Black));
			
				oStringFormat = new StringFormat(StringFormatFlags.NoWrap);
				sMainText = m_sAppName;
				if (m_oRemote!=null && m_oRemote.ActiveClients > 0) sMainText += "  (rc)";
			
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				// Paste those into Form
				e.Graphics.DrawString(sMainText,oTmpFont,oOutlineBrush,m_iTitleLeft+1,m_iTitleTop+2,oStringFormat);
				e.Graphics.DrawString(sMainText,oTmpFont,oFontBrush,m_iTitleLeft,m_iTitleTop,oStringFormat);
				oFontBrush.Dispose();
				oOutlineBrush.Dispose();
				oStringFormat.Dispose();
			}
			// the form keeps the font it was given
			if (this.Font != oTmpFont) oTmpFont.Dispose();
		}
		#endregion

		#region Controls
		private void frmMain_Resize(object sender, System.EventArgs e)
		{
			if (((Form)sender).WindowState == FormWindowState.Minimized )
			{
				HideForm();
			}
		}

		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// some keys mean more than just keys - do some spare here
			AutoHideReset();

			#region Special keys (not configurable - do some more programming)
			if ((((int)e.KeyCode >= (int)Keys.D0 &&  (int)e.KeyCode <= (int)Keys.D9) || e.KeyCode == Keys.Add || e.KeyCode == Keys.Multiply || ((int)e.KeyCode >= (int)Keys.NumPad0 && (int)e.KeyCode <= (int)Keys.NumPad9)) &&
				pnlDial.Visible == true) 
			{
				switch (e.KeyCode) 
				{
						#region NumPadKeys
					case Keys.D0:
					case Keys.NumPad0:
						InvokeOnClick(btnDial0,null);
						break;
					case Keys.D1:
					case Keys.NumPad1:
						InvokeOnClick(btnDial1,null);
						break;
					case Keys.D2:
					case Keys.NumPad2:
						InvokeOnClick(btnDial2,null);
						break;
					case Keys.D3:
					case Keys.NumPad3:
						InvokeOnClick(btnDial3,null);
						break;
					case Keys.D4:
					case Keys.NumPad4:
						InvokeOnClick(btnDial4,null);
						break;
					case Keys.D5:
					case Keys.NumPad5:
						InvokeOnClick(btnDial5,null);
						break;
					case Keys.D6:
					case Keys.NumPad6:
						InvokeOnClick(btnDial6,null);
						break;
					case Keys.D7:
					case Keys.NumPad7:
						InvokeOnClick(btnDial7,null);
						break;
					case Keys.D8:
					case Keys.NumPad8:
						InvokeOnClick(btnDial8,null);
						break;
					case Keys.D9:
					case Keys.NumPad9: 
						InvokeOnClick(btnDial9,null);
						break;

					case Keys.Multiply:
						InvokeOnClick(btnDialStar,null);
						break;

					case Keys.Add:
						if(btnDialPlus.Enabled == true) 
						{
							InvokeOnClick(btnDialPlus,null);
						}
						break;
						#endregion
				}
				if (e.KeyValue == 35) 
				{
					InvokeOnClick(btnDialHash,null);
				}
			}


			if ((e.KeyCode == Keys.C || e.KeyCode == Keys.Back) && pnlDial.Visible == true)
			{
				InvokeOnClick(btnDialClr,null);
				e.Handled = true;
			}

			// ALT-C loads phone-config
			if (e.KeyCode == Keys.C && e.Alt == true) 
			{       
				// do config
				if (DoInitialConfig() == true) 
				{
					InitControls();
					this.Refresh();
					pnlOperator.Text = m_sOperator;
					if (m_sOperator != null) 
					{
						pnlOperator.Visible = true;
					} 
					else 
					{
						pnlOperator.Visible = false;
					}

				}
			}
			#endregion
			
			#region keys

			// Alt-s is swallowed
			if (e.KeyCode == Keys.S && e.Alt == true) 
			{
				e.Handled = true;
			}

			// Alt-i reinitializes the phone
			if (e.KeyCode ==  Keys.I && e.Alt == true) 
			{
				ReInitPhone();
				e.Handled = true;
			}

			// Alt-d = show dial panel
			if (e.KeyCode == Keys.D && e.Alt == true) 
			{
				pnlDial.Visible = true;
				e.Handled = true;
			}

			// Ctrl-Alt-x = force disconnect
			if (e.KeyCode == Keys.X && e.Alt == true && e.Control == true)
			{
				ForceDisconnect();
				e.Handled = true;
			}

			// Alt-u unlocks pb
			if (e.KeyCode == Keys.U && e.Alt == true) 
			{
				LockPhone(false);
				e.Handled = true;
			} 

			// Alt-L locks pb
			if (e.KeyCode == Keys.L && e.Alt == true) 
			{
				LockPhone(true);
				e.Handled = true;
			}

			// F2 = SMS (if any new) or newsms (with ALT-modifier)
			if (e.KeyCode == Keys.F2)
			{
				// New SMS with alt-modifier
				if (e.Alt == true) 
				{
					ShowSMSComposePanel();
				} 
				else // read sms, if possible 
				{
					if(btnSMS.Enabled) btnSMS_Click(null,null);
				}
				e.Handled = true;
			}

			// F3 = show call info of the selected entry or read SMS with alt-modifier
			if (e.KeyCode == Keys.F3) 
			{
				// Read SMS one by one with alt-modifier
				if (e.Alt == true) 
				{
					// Testing purpose only
					if (m_oAllSMS.Count == 0) 
					{
						SMS oNewSMS = new SMS();

						oNewSMS.Name = "Donald Duck";
						oNewSMS.Number = "+12312345678";
						oNewSMS.Message = "Lorem ipsum dolor sit amet, consectetuer adipiscing elit. Aenean pretium congue lorem. Nulla sed leo ac leo rhoncus rutrum. Phasellus et lacus. Nam eu ipsum.";
						oNewSMS.Date = "25.06.1965";
						oNewSMS.Time = "10:23";
						m_oAllSMS.Add(oNewSMS);

						oNewSMS = new SMS();

						oNewSMS.Name = "Mickey Mouse";
						oNewSMS.Number = "+87654321";
						oNewSMS.Message = "This messages is for testing purposes only. Don't reply. Don't delete. Just read it.";
						oNewSMS.Date = "04.12.2004";
						oNewSMS.Time = "11:15";
						m_oAllSMS.Add(oNewSMS);

						m_iLastSMSIndex = m_oAllSMS.Count - 1;
					}

					pnlReadSMS.Show();
				} 
				else if (lstNames.SelectedIndex > -1)
				{
					StopMusic();
					m_sCurCallerName = lstNames.Items[lstNames.SelectedIndex].Text;
					m_sCurCallerNumber = ((string[])(lstNames.Items[lstNames.SelectedIndex].ItemObj))[0];
					SetCallInfo(m_sCallFrom + "\n" + m_sCurCallerName  + "\n" + "(" + m_sCurCallerNumber + ")");	
					ShowCallInfo(true);
				}
				e.Handled = true;
			}

			// F4 = redraw and show state, Ctrl-F4 reloads the key map
			if (e.KeyCode == Keys.F4) 
			{
				if (e.Control == true) 
				{
					InitKeyMapSettings();
				}else{
					InitControls();
					this.Refresh();
					pnlBatteryLevel.Visible = true;
					pnlBatteryLevel.BackgndImage = m_oImgBattery[0];

					// low battery indicator
					if (m_oTmrFlashBattery == null)
					{
						m_oTmrFlashBattery = new System.Threading.Timer(new System.Threading.TimerCallback(FlashBattery),null,1000,1000);
					}
					pnlInfo.Visible = true;
					pnlOperator.Text = m_sOperator;
					if (m_sOperator != null) 
					{
						pnlOperator.Visible = true;
					} 
					else 
					{
						pnlOperator.Visible = false;
					}

					SetRemoteKeyState();
				}
				
				
				m_iKeystrokeCnt = -1;
				m_sLastKeystroke = null;
				e.Handled = true;

			}

			// F5 = Refresh phonebook
			if (e.KeyCode == Keys.F5) 
			{
				RefreshPB(true, m_iCurPBIndex);
				e.Handled = true;
			}

			// F6 - F10 = speed-dial-entries
			if (e.KeyCode == Keys.F6) 
			{
				DialEntry(0);
				e.Handled = true;
			}

			if (e.KeyCode == Keys.F7) 
			{
				DialEntry(1);
				e.Handled = true;
			}

			if (e.KeyCode == Keys.F8) 
			{
				DialEntry(2);
				e.Handled = true;
			}

			if (e.KeyCode == Keys.F9) 
			{
				DialEntry(3);
				e.Handled = true;
			}

			if (e.KeyCode == Keys.F10) 
			{
				DialEntry(4);
				e.Handled = true;
			}

			// F11 = disconnect line, Ctrl-F11 = redraw
			if (e.KeyCode == Keys.F11) 
			{
				if(e.Control == true)
				{
					this.Refresh();
				}
				else
				{
					AcceptOrHangup(false);
				}
				e.Handled = true;
			}

			// F12 - Accept incoming call (also between two rings, while it is announced and not accepted)
			if (e.KeyCode == Keys.F12) 
			{
				AcceptOrHangup(m_fIsRinging || (m_fCallerAnnounced && btnAccept.Enabled));
				e.Handled = true;
			}

			// Escape closes number call/message info
			if (e.KeyCode == Keys.Escape) 
			{
				pnlDial.Hide();
				pnlReadSMS.Hide();
				pnlCallInfo.Hide();
				pnlInfo.Hide();
				lstNames.Focus();
				e.Handled = true;
			}
			#endregion
		}
		#endregion

		#region Events
		private void frmMain_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			#region Shut down
			// A close dispatched by the DoEvents of a command this thread is sending, or of a re-init, can't wait for it:
			// close again once this thread is idle, i.e. that command and the ones sent with it are done. Nor can one
			// in the tray menu's own message loop: that loop would take the quit, and Application.Run never return.
			if (Monitor.IsEntered(m_oSendLock) || m_fReInit || m_fTrayMenuOpen)
			{
				e.Cancel = true;
				Application.Idle += new EventHandler(CloseOnIdle);
				return;
			}
			// nothing re-inits the phone from here on
			m_fReInit = true;
			m_iReconnectTimeout = Timeout.Infinite;
			System.Threading.Timer oReconnect = m_oTmrReconnect;
			if (oReconnect != null) oReconnect.Change(Timeout.Infinite, Timeout.Infinite);

			if (m_oTmrCheckPhone != null) 
			{
				m_oTmrCheckPhone.Dispose();
				m_oTmrCheckPhone = null;
			}

			// Wait for "inprocess"-operations on another thread and a running status check to finish - happens on slow connections  
			while (m_fSendInProcess || m_fCheckPhone) 
			{
				System.Threading.Thread.Sleep(200);
				System.Windows.Forms.Application.DoEvents();
			}

			// Delay closing properly, when Slave not yet closed.........
			if (m_iLastParent != 0) 
			{
				e.Cancel = true;
				return;
			}

			if (m_oRemote!=null) m_oRemote.Stop();

			if (m_oQuickInfo != null)
			{
				m_oQuickInfo.Close();
				m_oQuickInfo = null;
			}

			if (m_oSplash != null)
			{
				m_oSplash.Close();
				m_oSplash = null;
			}

			if (m_oTooltip != null)
			{
				m_oTooltip.Close();
				m_oTooltip = null;
			}

			// deinit telephone only when telephone or pc present
			if (!m_fPhoneAbsent && m_sAddDeinitString != null && comMain.PortOpen == true)
			{
				SendATCommand(m_sAddDeinitString);
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(500);
			}
			#endregion

			if (comMain.PortOpen == true) comMain.PortOpen = false;
			if (comSlave.PortOpen == true) comSlave.PortOpen = false;

			// for some reason this is needed - otherwise (win98) - port could not be freed !!!
			System.Threading.Thread.Sleep(500);
		}

		private void CloseOnIdle(object sender, EventArgs e)
		{
			Application.Idle -= new EventHandler(CloseOnIdle);
			Close();
		}

		private void frmMain_Closed(object sender, System.EventArgs e)
		{
		}

		// doubleclick design
		private void frmMain_DoubleClick(object sender, System.EventArgs e)
		{
			SwitchDesign();
		}

		private void frmMain_MouseWheel(object sender, MouseEventArgs e)
		{
			AutoHideReset();
		}

		private void frmMain_MouseDown(object sender, MouseEventArgs e)
		{
			AutoHideReset();
		}

		private void frmMain_MouseMove(object sender, MouseEventArgs e)
		{
			AutoHideReset();
		}
		#endregion

		private void frmMain_Layout(object sender, System.Windows.Forms.LayoutEventArgs e)
		{
			btnPBSelect.Visible = m_fMultiplePB && btnPBSelect.Visible;
			btnPBSelect.Text = m_oPhoneBooks[m_iCurPBIndex].Name;

			btnPB1.Visible = m_fMultiplePB && m_oPhoneBooks[0].InUse && m_oPhoneBooks[0].Shortcut && btnPB1.Visible;
			btnPB2.Visible = m_fMultiplePB && m_oPhoneBooks[1].InUse && m_oPhoneBooks[1].Shortcut && btnPB2.Visible;
			btnPB3.Visible = m_fMultiplePB && m_oPhoneBooks[2].InUse && m_oPhoneBooks[2].Shortcut && btnPB3.Visible;
			btnPB4.Visible = m_fMultiplePB && m_oPhoneBooks[3].InUse && m_oPhoneBooks[3].Shortcut && btnPB4.Visible;
			btnPB5.Visible = m_fMultiplePB && m_oPhoneBooks[4].InUse && m_oPhoneBooks[4].Shortcut && btnPB5.Visible;
		}

		private void frmMain_Enter(object sender, System.EventArgs e)
		{
		}

		private void frmMain_BackgroundImageChanged(object sender, System.EventArgs e)
		{
		}

		private void frmMain_Activated(object sender, System.EventArgs e)
		{
		}
}
}
