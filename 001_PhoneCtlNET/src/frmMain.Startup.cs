using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using Microsoft.DirectX.DirectSound;
using zControls;

namespace PhoneCtl.NET
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Construction
		/// <summary>
		/// Sets the names, AT commands and defaults the settings files may override, shows the
		/// splash and checks the licence. Flags: -remote (hidden, driven by remote clients),
		/// -nodesign (with -remote: no texts or design), -init (configuration dialog at start).
		/// </summary>
		public frmMain(string[] argv)
		{
			// frmMain_Layout reads the current phone book's name while the controls are created
			m_oPhoneBooks = new PhoneCtlPB[m_cMAXPBCOUNT];
			for (int ndx = 0; ndx < m_cMAXPBCOUNT; ndx++)
			{
				m_oPhoneBooks[ndx] = new PhoneCtlPB();
			}

			InitializeComponent();

			m_sAppName = "PhoneControl.NET";
			m_sCfgName = "PhoneCtl.Config.xml";
			m_sLogName = "PhoneCtl.log";
			m_sSMSTemplateFile = "PhoneCtl.Templates.xml";
			m_sSunDataFile = "PhoneCtl.SunData.txt";
			m_sKeysLockedImg = "Icons/KeysLocked.png";

			m_sEOL = "\r\n";
			m_sCR = "\r";
			m_sLF = "\n";
			m_sOKString = "OK";
			m_sPromptString = ">";
			m_sErrorString1 = "ERROR";
			m_sErrorString2 = "+CME ERROR";
			m_sBusyString1 = "BUSY";
			m_sBusyString2 = "NO CARRIER";
			m_sBusyString3 = "NO ANSWER";

			m_sCE = "E";
			m_sCZ = "Z";
			m_sCA = "A";
			m_sCD = "D";
			m_sCHUP = "+CHUP";
			m_sCKPD = "+CKPD";
			m_sCSQ = "+CSQ";
			m_sCBC = "+CBC";
			m_sCLCC = "+CLCC";
			m_sCPAS = "+CPAS";
			m_sCLIP = "+CLIP";
			m_sCRC = "+CRC";
			m_sRING = "RING";
			m_sCRING = "+CRING";
			m_sCPBR = "+CPBR";
			m_sCPBS = "+CPBS";
			m_sCPMS = "+CPMS";
			m_sCMGF = "+CMGF";
			m_sCMGR = "+CMGR";
			m_sCMGS = "+CMGS";
			m_sCMGL = "+CMGL";
			m_sCMGD = "+CMGD";
			m_sCMGW = "+CMGW";
			m_sCMTI = "+CMTI";
			m_sCNMI = "+CNMI";
			m_sCSCS = "+CSCS";
			m_sCPIN = "+CPIN";
			m_sCREG = "+CREG";
			m_sCGSN = "+CGSN";
			m_sGMI = "+CGMI";
			m_sCOPS = "+COPS";
			m_sCKEV = "+CKEV";
			m_sCIEV = "+CIEV";
			m_sCLCK = "+CLCK";
			m_sCLCKFac = "CS";
			m_sClipMode = "1";
			m_sCRCMode = "1";

			m_sHandshake = "none";
			m_sCharSet = "";
			m_sMediaPlayerName = "";
			m_sStartupMode = "";

			m_iDefaultTimeout = 5;
			m_iCheckPhoneTimeout = 5000;
			m_iReconnectTimeout = 10000;
			m_iHideMsgBoxTimeout = 5000;
			m_iHidePanelTimeout = 3000;
			m_iSignalFlashTimeout = 500;
			m_iMouseMoveTimeout = 50;
			m_iKeystrokeTimeout = 1000;
			m_iMouseStepWidth = 10;
			m_iMouseStep = 1;
			m_iLastSMSIndex = -1;

			foreach (string sArg in argv)
			{
				switch (sArg.ToLower())
				{
					case "-remote":
						m_fHideOnRemote = true;
						break;
					case "-nodesign":
						m_fNoDesign = true;
						break;
					case "-init":
						m_fInit = true;
						break;
				}
			}

			m_oResMgr = new ResourceManager("PhoneCtl.NET.Resource", Assembly.GetExecutingAssembly());
			m_oAllSMS = new ArrayList();
			m_oImgBattery = new Image[2];
			m_oKeyHelper = new KeyHelper();
			m_oKeyState = new TimerKeyState();
			m_oPopup = new frmPopup();
			m_oTooltip = new frmTooltip();
			m_oQuickInfo = new frmQuickInfo();
			m_oVoice = new SpeechLib.SpVoice();
			m_oAppDevice = new Device();
			m_oAppDevice.SetCooperativeLevel(this, CooperativeLevel.Normal);
			try
			{
				nfyMain.Icon = new Icon(Application.StartupPath + @"\Icons\NotifyIcon1.ico");
			}
			catch (Exception)
			{
				//Doesnt really matter if icon is not found ...
			}
			InitToolTip();

			try
			{
				m_oLicense = LicenseManager.Validate(typeof(frmMain), this);
			}
			catch (LicenseException)
			{
				// not licensed: m_oLicense stays null and Main does not run the form
			}

			m_oSplash = new frmSplash();
			m_oSplash.Show();
			Application.DoEvents();
		}
		#endregion

		#region Phone
		/// <summary>
		/// Opens the port and sets the phone up with the configured commands, then reads the
		/// startup phone book and starts the status checks. Where no phone answers, btnNoPhone
		/// shows and the reconnect timer tries again; the window opens all the same. Both flags
		/// are the callers' (a changed configuration, the second stage directly); the port and
		/// settings already hold what they chose.
		/// </summary>
		private bool InitPhone(bool pi_fConfigChanged, bool pi_fInit2Direct)
		{
			SetSplashStatus("strInitPhone");
			StopCheckTimer();
			m_fInitDone = false;
			m_iEscalationLevel = 0;
			InitBTManager();
			try
			{
				if (!comMain.PortOpen)
				{
					comMain.CommPort = m_iPort;
					comMain.PortOpen = true;
				}
			}
			catch (Exception oEx)
			{
				WriteLog("Port " + m_iPort + " not opened: " + oEx.Message);
			}

			// A command without answer ends the set-up: a second timeout would re-init from within.
			m_fTimedOut = !comMain.PortOpen;
			foreach (string sCmd in new string[] { m_sPreInit, m_fUseReset ? m_sCZ : null, m_sCE + "0" })
			{
				if (sCmd != null && !m_fTimedOut) SendATCommand(sCmd);
			}
			if (!m_fTimedOut && m_fUsePIN) SetPIN();
			if (!m_fTimedOut) CheckRegistered();
			foreach (string sCmd in new string[] {
				m_sCharSet != "" ? m_sCSCS + "=" + zTools.Quote(m_sCharSet) : null,
				m_fUseClip ? m_sCLIP + "=" + m_sClipMode : null,
				m_fUseCRC ? m_sCRC + "=" + m_sCRCMode : null,
				m_fUseCNMI && m_sCNMIMode != null ? m_sCNMI + "=" + m_sCNMIMode : null,
				m_sCMGF + "=" + (m_fSMSTextMode ? "1" : "0"),
				m_sAddInitString })
			{
				if (sCmd != null && !m_fTimedOut) SendATCommand(sCmd);
			}
			if (!m_fTimedOut)
			{
				m_sRealVendor = GetReply(m_sGMI);
				m_sIMEI2 = GetReply(m_sCGSN);
				WriteLog("Phone: " + m_sRealVendor + ", IMEI " + m_sIMEI2);
			}
			m_fPhoneAbsent = m_fTimedOut;
			SendRemoteEvent(String.Format("<InitDone stage=\"1\" timedOut=\"{0}\"/>", m_fPhoneAbsent));

			btnNoPhone.Visible = m_fPhoneAbsent;
			if (m_fPhoneAbsent)
			{
				SendRemoteEvent("<Disconnected/>");
				if (m_oTmrReconnect == null)
				{
					m_oTmrReconnect = new System.Threading.Timer(new TimerCallback(ReConnect), true, m_iReconnectTimeout, Timeout.Infinite);
				}
			}
			else
			{
				m_iEscalationLevel = 0;
				pnlInfo.Visible = false;
				SendRemoteEvent("<Connected/>");
				try
				{
					SwitchToPhonebook(m_iCurPBIndex);
				}
				catch (Exception oEx)
				{
					WriteLog("Reading phonebook: " + oEx.ToString());
				}
				if (m_fReadAllSMS)
				{
					ReadSMS(m_sSMSStore, -1);
				}
				m_fInitDone = true;
				StartCheckTimer();
				if (m_oTmrCheckPhone == null)
				{
					m_oTmrCheckPhone = new System.Threading.Timer(new TimerCallback(CheckPhone), null, m_iCheckPhoneTimeout, Timeout.Infinite);
				}
				SendRemoteEvent("<InitDone stage=\"2\" timedOut=\"False\"/>");
			}

			m_oSplash.Hide();
			return true;
		}

		/// <summary>
		/// Sends a query and gives its answer without the final OK, or null.
		/// </summary>
		private string GetReply(string pi_sCmd)
		{
			SendATCommand(pi_sCmd);
			if (!IsOK(m_sRecvBuffer))
			{
				return null;
			}
			RemoveOK();
			return m_sRecvBuffer.Trim();
		}

		/// <summary>
		/// Gives the rest of the line after pi_sTag, trimmed, or null. A tag that begins with the
		/// line end is also found at the start of the buffer or after other text. With pi_fRemove
		/// the tag and its line are taken out of the buffer, so loops over several indications end.
		/// </summary>
		private string GetStringAfter(string pi_sTag, bool pi_fRemove)
		{
			if (m_sRecvBuffer == null)
			{
				return null;
			}
			string sTag = pi_sTag;
			int iStart = m_sRecvBuffer.IndexOf(sTag);
			if (iStart < 0)
			{
				sTag = pi_sTag.TrimStart();
				iStart = m_sRecvBuffer.IndexOf(sTag);
				if (iStart < 0)
				{
					return null;
				}
			}
			int iValue = iStart + sTag.Length;
			int iEnd = m_sRecvBuffer.IndexOf(m_sEOL, iValue);
			if (iEnd < 0)
			{
				iEnd = m_sRecvBuffer.Length;
			}
			string sValue = m_sRecvBuffer.Substring(iValue, iEnd - iValue).Trim();
			if (pi_fRemove)
			{
				m_sRecvBuffer = m_sRecvBuffer.Remove(iStart, iEnd - iStart);
			}
			return sValue;
		}

		private bool IsOK(string pi_sBuffer)
		{
			return StartsLine(pi_sBuffer, m_sOKString + m_sCR);
		}

		private bool IsError(string pi_sBuffer)
		{
			// the SMS commands (+CPMS, +CMGR, +CMGD, +CMGS ...) fail with "+CMS ERROR: n"
			return StartsLine(pi_sBuffer, m_sErrorString1) || StartsLine(pi_sBuffer, m_sErrorString2) || StartsLine(pi_sBuffer, "+CMS ERROR");
		}

		private bool IsPrompt(string pi_sBuffer)
		{
			return StartsLine(pi_sBuffer, m_sPromptString);
		}

		private bool IsBusy(string pi_sBuffer)
		{
			return StartsLine(pi_sBuffer, m_sBusyString1) || StartsLine(pi_sBuffer, m_sBusyString2) || StartsLine(pi_sBuffer, m_sBusyString3);
		}

		/// <summary>
		/// True when a line of the reply starts with pi_sText. The buffer is read as if a line
		/// end stood before and after it, so "OK" appended without one still counts.
		/// </summary>
		private bool StartsLine(string pi_sBuffer, string pi_sText)
		{
			return pi_sBuffer != null && pi_sText != null && (m_sLF + pi_sBuffer + m_sCR).IndexOf(m_sLF + pi_sText) > -1;
		}

		private void RemoveOK()
		{
			RemoveString(m_sOKString);
		}
		#endregion
	}
}
