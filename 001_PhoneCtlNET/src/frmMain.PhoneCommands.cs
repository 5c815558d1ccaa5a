using System;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Phone status, calls, phone books, SMS, phone keys and Bluetooth.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		// Phone status
		/// <summary>
		/// Asks the phone whether a call is in progress, with +CLCC (a call listed that is not an
		/// incoming one still to be taken) or +CPAS (4 = call in progress), as the configuration
		/// chooses. Without either, or without an answer, the +CIEV call indicator's state stays.
		/// </summary>
		private bool CheckInCall()
		{
			string sRes = null;
			if (m_fUseCLCC)
			{
				SendATCommand(m_sCLCC);
				if (IsOK(m_sRecvBuffer))
				{
					bool fInCall = false;
					while ((sRes = GetStringAfter(m_sEOL + m_sCLCC + ": ", true)) != null)
					{
						// id,dir,stat,...: stat 4 (incoming) and 5 (waiting) are not taken yet
						string[] asFields = sRes.Split(',');
						fInCall |= asFields.Length > 2 && asFields[2] != "4" && asFields[2] != "5";
					}
					return fInCall;
				}
			}
			else if (m_fUseCPAS)
			{
				SendATCommand(m_sCPAS);
				if (IsOK(m_sRecvBuffer))
				{
					return GetStringAfter(m_sEOL + m_sCPAS + ": ", true) == "4";
				}
			}
			return m_fIsInCall;
		}

		/// <summary>
		/// Shows the +CBC answer in the receive buffer: bcs 1 = charger connected (2 on the +CIEV
		/// charger scale, else 1), bcl = level in percent.
		/// </summary>
		private void SetBatteryStatus()
		{
			string sRes = GetStringAfter(m_sEOL + m_sCBC + ": ", true);
			if (sRes != null)
			{
				string[] asFields = sRes.Split(',');
				if (asFields.Length > 1)
				{
					m_iChargerConn = (asFields[0] == "1") ? 2 : 1;
					ApplyBatteryStatus(m_iChargerConn, Convert.ToInt32(asFields[1]));
				}
			}
		}

		/// <summary>
		/// Shows the battery level (percent) in its panel, with the low image at 20 % and below and
		/// the very low one, flashing while no charger is connected (+CIEV charger 2), at 10 % and
		/// below; remote clients get it as BatteryStatus.
		/// </summary>
		private void ApplyBatteryStatus(int pi_iCharger, int pi_iLevel)
		{
			bool fCharging = (pi_iCharger == 2);
			m_iBatteryLevel = pi_iLevel;
			pnlBatteryLevel.Text = pi_iLevel + "%";
			pnlBatteryLevel.BackgndImage = (pi_iLevel > 20) ? null : m_oImgBattery[(pi_iLevel > 10) ? 0 : 1];
			if (pi_iLevel <= 10 && !fCharging)
			{
				if (m_oTmrFlashBattery == null)
				{
					m_oTmrFlashBattery = new System.Threading.Timer(new System.Threading.TimerCallback(FlashBattery), null, 1000, 1000);
				}
			}
			else if (m_oTmrFlashBattery != null)
			{
				m_oTmrFlashBattery.Dispose();
				m_oTmrFlashBattery = null;
				pnlBatteryLevel.Transparency = m_iOrgBatTransparency;
			}
			SendRemoteEvent(String.Format("<BatteryStatus value=\"{0}\" charging=\"{1}\"/>", pi_iLevel, fCharging ? 1 : 0));
		}

		/// <summary>
		/// Shows a +CSQ signal quality (0-31, 99 = not known) as 0 to 6 bars, five steps a bar:
		/// the bars above it are dimmed. Remote clients get it as SignalQuality.
		/// </summary>
		private void ApplySignalQuality(int pi_iQuality)
		{
			zControls.zPanel[] aoBars = { pnlSQ1, pnlSQ2, pnlSQ3, pnlSQ4, pnlSQ5, pnlSQ6 };
			m_iSignalStrength = pi_iQuality;
			m_iSignalBars = (pi_iQuality == 99) ? 0 : Math.Min(6, (pi_iQuality + 4) / 5);
			for (int i = 0; i < aoBars.Length; i++)
			{
				aoBars[i].Transparency = (i < m_iSignalBars) ? m_iOrgQSTransparency : m_iOrgQSTransparency / 5;
			}
			SendRemoteEvent(String.Format("<SignalQuality value=\"{0}\" bars=\"{1}\"/>", m_iSignalStrength, m_iSignalBars));
		}

		/// <summary>
		/// Reads the network with +COPS? and shows its name: a numeric code (format 2) is looked up
		/// in PhoneCtl.NetCodes.xml and stays as it is when not found there. Remote clients get it
		/// as Operator.
		/// </summary>
		private void GetOperator()
		{
			SendATCommand(m_sCOPS + "?");
			if (IsOK(m_sRecvBuffer))
			{
				string sRes = GetStringAfter(m_sEOL + m_sCOPS + ": ", true);
				string[] asFields = (sRes == null) ? new string[0] : sRes.Split(',');
				m_sOperator = null;
				if (asFields.Length > 2)
				{
					m_sOperator = asFields[2].Trim('"');
					string sName = (asFields[1] == "2") ? ParseOperatorCode(m_sOperator) : null;
					m_sOperator = sName ?? m_sOperator;
					SendRemoteEvent("<Operator>" + System.Security.SecurityElement.Escape(m_sOperator) + "</Operator>");
				}
				pnlOperator.Text = m_sOperator;
				pnlOperator.Visible = (m_sOperator != null);
			}
		}

		// Calls
		/// <summary>
		/// Dials number pi_iSlot (0 mobile, 1 work, 2 home, 3 fax, 4 other) of the selected entry.
		/// </summary>
		private void DialEntry(int pi_iSlot)
		{
			if (m_oCurEntry == null || ((string[])m_oCurEntry.ItemObj)[pi_iSlot] == "")
			{
				return;
			}
			m_sCurCallerName = m_oCurEntry.Text;
			m_sCurCallerNumber = ((string[])m_oCurEntry.ItemObj)[pi_iSlot];
			SetCallInfo(m_sDialingText + "\n" + m_sCurCallerName);
			DialNumber(m_sCurCallerNumber, false);
		}

		/// <summary>
		/// Dials with the Dial command (quoted, ';'-terminated as configured), then sends the
		/// afterDial command. A number typed in the dialer (pi_fManual) sets the call info itself.
		/// </summary>
		private void DialNumber(string pi_sNumber, bool pi_fManual)
		{
			string sNumber = FilterNumber(pi_sNumber);
			if (sNumber == null || sNumber == "")
			{
				return;
			}
			if (pi_fManual)
			{
				m_sCurCallerName = null;
				m_sCurCallerNumber = sNumber;
				SetCallInfo(m_sDialingText + "\n" + sNumber);
			}
			ShowCallInfo(true);
			StopMusic();

			string sCmd = m_sCD + (m_fQuoteDial ? zControls.zTools.Quote(sNumber) : sNumber);
			if (m_fTerminateDial)
			{
				sCmd += ";";
			}
			SendATCommand(sCmd);
			if (m_sAfterDial != null && m_sAfterDial != "")
			{
				SendATCommand(m_sAfterDial);
			}
			btnHangUp.Enabled = true;
		}

		/// <summary>
		/// Leaves the digits, '+' and '*' of a number ('#' too with DontFilterHash); null stays null.
		/// </summary>
		private string FilterNumber(string pi_sNumber)
		{
			if (pi_sNumber == null)
			{
				return null;
			}
			string sResult = "";
			foreach (char c in pi_sNumber)
			{
				if (Char.IsDigit(c) || c == '+' || c == '*' || (c == '#' && m_fDontFilterHash))
				{
					sResult += c;
				}
			}
			return sResult;
		}

		/// <summary>
		/// Takes the caller's number from the line +CLIP: "number",type and removes the line.
		/// </summary>
		private void ExtractCLIP()
		{
			string sClip = GetStringAfter(m_sEOL + m_sCLIP + ": ", true);
			if (sClip != null)
			{
				m_sCurCallerNumber = sClip.Split(',')[0].Trim('"');
			}
		}

		/// <summary>
		/// Announces a ringing call: the caller's name from the main phone book (else the Unknown
		/// text) and number in the call info or the quick info, the ringtone, the media players
		/// paused, and &lt;IncomingCall name number photo/&gt; to remote clients.
		/// </summary>
		private void HandleIncomingCall()
		{
			// IncomingCallTimeout runs on a timer thread
			if (InvokeRequired)
			{
				BeginInvoke(new System.Windows.Forms.MethodInvoker(HandleIncomingCall));
				return;
			}
			string sType = null;
			m_fHandlingIncomingCall = true;
			m_fCallerAnnounced = true;
			// the ringing call holds the call info between the rings, until it ends
			m_fIsInCall = true;

			m_sCurCallerName = LookupMainPhonebook(m_sCurCallerNumber, ref sType);
			if (m_sCurCallerName == null)
			{
				m_sCurCallerName = m_sUnknown;
			}
			string sPhoto = System.Windows.Forms.Application.StartupPath + "/Photos/" + m_sCurCallerName + ".jpg";
			if (!System.IO.File.Exists(sPhoto))
			{
				sPhoto = "";
			}
			string sInfo = m_sCallFrom + "\n" + m_sCurCallerName + "\n" + "(" + m_sCurCallerNumber + ")";

			StopMusic();
			SetRingtone(true);
			btnAccept.Enabled = true;
			btnHangUp.Enabled = true;
			if (m_fQuickInfo)
			{
				m_oQuickInfo.Text = sInfo;
				m_oQuickInfo.Show();
			}
			else
			{
				SetCallInfo(sInfo);
				ShowCallInfo(true);
				SendToFront();
			}
			SendRemoteEvent(String.Format("<IncomingCall name=\"{0}\" number=\"{1}\" photo=\"{2}\"/>",
				System.Security.SecurityElement.Escape(m_sCurCallerName),
				System.Security.SecurityElement.Escape(m_sCurCallerNumber),
				System.Security.SecurityElement.Escape(sPhoto)));
		}

		/// <summary>
		/// Accepts the ringing call (Accept command) or ends the call (Hangup command); the call
		/// info and quick info go once no call is left.
		/// </summary>
		private void AcceptOrHangup(bool pi_fAccept)
		{
			SetRingtone(false);
			if (pi_fAccept)
			{
				SendATCommand(m_sCA);
				if (IsOK(m_sRecvBuffer))
				{
					m_fIsInCall = true;
					btnAccept.Enabled = false;
				}
			}
			else
			{
				SendATCommand(m_sCHUP);
				m_fIsInCall = false;
			}
			m_fIsRinging = false;
			m_fHandlingIncomingCall = false;
			if (!m_fIsInCall)
			{
				m_oQuickInfo.Hide();
			}
			IsInCall();
			HideCall();
		}

		// Phone books
		/// <summary>
		/// Reads a phone book afresh from the phone and writes it to its cache file. Without
		/// pi_fFromPhone, or where the phone gives no book, the cache file is read instead; a book
		/// without one comes from the phone. The names list then shows the book.
		/// </summary>
		private void RefreshPB(bool pi_fFromPhone, int pi_iPBIndex)
		{
			PhoneCtlPB oPB = m_oPhoneBooks[pi_iPBIndex];
			string sFile = System.Windows.Forms.Application.StartupPath + "\\" + oPB.GetFilename();
			bool fRead = false;
			bool fCheckStopped = m_fCheckTimerStopped;

			pnlInfo.Text = m_sRereadPhonebook;
			pnlInfo.Visible = true;
			SetWait(true);
			// a status check running now would take the phone's replies from the buffer
			StopCheckTimer();
			while (m_fCheckPhone)
			{
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(100);
			}
			try
			{
				if ((pi_fFromPhone || !System.IO.File.Exists(sFile)) && !m_fPhoneAbsent)
				{
					fRead = ReadPhonePB(oPB);
				}
				if (fRead)
				{
					System.Xml.XmlTextWriter oWriter = new System.Xml.XmlTextWriter(sFile, System.Text.Encoding.GetEncoding(oPB.Encoding));
					oPB.PBEntries.DataSet.WriteXml(oWriter);
					oWriter.Close();
				}
				else if (System.IO.File.Exists(sFile))
				{
					oPB.PBEntries.Clear();
					oPB.PBEntries.DataSet.ReadXml(sFile);
				}
			}
			catch (Exception oEx)
			{
				WriteLog("Phonebook " + oPB.Name + ": " + oEx.ToString());
			}
			m_fCheckTimerStopped = fCheckStopped;
			SetWait(false);
			pnlInfo.Visible = false;
			FillNamesList(pi_iPBIndex);
		}

		/// <summary>
		/// Selects the book's storage on the phone and reads all entries of its range into the
		/// book. A name may end in its number's type ("Anna/M"), which goes to the Type column.
		/// A Symbian phone gives its contacts instead.
		/// </summary>
		private bool ReadPhonePB(PhoneCtlPB pi_oPB)
		{
			if (m_fIsSymbianOS)
			{
				SymbianConnector.SymbianContacts oContacts = (SymbianConnector.SymbianContacts)m_oSymbianContacts;
				SymbianConnector.OpenContactsResult eResult = oContacts.OpenContacts(m_sIMEI1);
				WriteLog("Symbian contacts: " + eResult);
				if (eResult != SymbianConnector.OpenContactsResult.DBOpened)
				{
					return false;
				}
				pi_oPB.PBEntries.Clear();
				oContacts.GetContacts(ref pi_oPB.PBEntries);
				return true;
			}
			string sRead = (pi_oPB.PBRead != null) ? pi_oPB.PBRead : m_sCPBR;
			string sSelect = (pi_oPB.PBSelect != null) ? pi_oPB.PBSelect : m_sCPBS;
			string sRange = null;
			string sName;
			string sType;
			string[] asEntry;
			int iType;

			SendATCommand(sSelect + "=" + zControls.zTools.Quote(pi_oPB.Location));
			if (IsOK(m_sRecvBuffer))
			{
				// "(1-250),40,24": the first and last index, then the lengths of number and name
				SendATCommand(sRead + "=?");
				sRange = IsOK(m_sRecvBuffer) ? GetStringAfter(m_sEOL + sRead + ": (", false) : null;
			}
			if (sRange == null)
			{
				return false;
			}
			SendATCommand(sRead + "=" + sRange.Substring(0, sRange.IndexOf(")")).Replace("-", ","), pi_oPB.Timeout);
			if (!IsOK(m_sRecvBuffer))
			{
				return false;
			}
			pi_oPB.PBEntries.Clear();
			// +CPBR: 1,"+491701234567",145,"Anna Alt/M"
			foreach (string sLine in m_sRecvBuffer.Split(m_sLF.ToCharArray()))
			{
				asEntry = sLine.Split('"');
				if (sLine.StartsWith(sRead + ": ") && asEntry.Length > 3)
				{
					sName = m_sCharSet.ToUpper() == m_cUCS2 ? FromUCS2(asEntry[3]) : asEntry[3];
					sType = "";
					iType = sName.LastIndexOf("/");
					if (iType >= 0 && Array.IndexOf(new string[] { "/M", "/W", "/H", "/F", "/O", "/@", "/DT" }, sName.Substring(iType)) >= 0)
					{
						sType = sName.Substring(iType);
						sName = sName.Substring(0, iType);
					}
					pi_oPB.PBEntries.Rows.Add(new object[] { sName, asEntry[1], sType });
				}
			}
			return true;
		}

		// SMS (the PDU coding is in zPDUTools.cs)
		/// <summary>the message states as text mode names them; PDU mode numbers them in this order</summary>
		private static readonly string[] m_asSMSStates = { "REC UNREAD", "REC READ", "STO UNSENT", "STO SENT" };

		/// <summary>
		/// Reads the message pi_iIndex of the store (null: the phone's current one) into m_oAllSMS, or with -1 all
		/// messages of the ReadAllSMS category (by default all) in place of the list. m_iLastSMSIndex then points
		/// at the message read, or at the last one listed.
		/// </summary>
		private bool ReadSMS(string pi_sStore, int pi_iIndex)
		{
			string sHead = pi_iIndex < 0 ? m_sCMGL : m_sCMGR;

			if (pi_sStore != null)
			{
				SendATCommand(m_sCPMS + "=" + Quote(pi_sStore.Trim('"')));
				if (!IsOK(m_sRecvBuffer))
				{
					return false;
				}
			}
			if (pi_iIndex < 0)
			{
				string sCategory = m_sSMSCategory == null ? (m_fSMSTextMode ? "ALL" : "4") : (m_fSMSTextMode ? m_sSMSCategory : m_iSMSCategory.ToString());
				SendATCommand(sHead + "=" + (m_fSMSTextMode ? Quote(sCategory) : sCategory));
			}
			else
			{
				SendATCommand(sHead + "=" + pi_iIndex);
			}
			if (!IsOK(m_sRecvBuffer))
			{
				return false;
			}

			// each message: its header line after the command's name, then its text or PDU
			string[] asParts = m_sRecvBuffer.Substring(0, m_sRecvBuffer.LastIndexOf(m_sOKString)).Split(
				new string[] { m_sEOL + sHead + ": " }, StringSplitOptions.None);
			if (pi_iIndex < 0)
			{
				m_oAllSMS.Clear();
			}
			for (int i = 1; i < asParts.Length; i++)
			{
				SMS oSMS = ParseSMS(asParts[i], pi_iIndex);
				int iAt = m_oAllSMS.Count;
				for (int j = 0; j < m_oAllSMS.Count; j++)
				{
					if (((SMS)m_oAllSMS[j]).Index == oSMS.Index) iAt = j;
				}
				if (iAt < m_oAllSMS.Count)
				{
					m_oAllSMS[iAt] = oSMS;
				}
				else
				{
					m_oAllSMS.Add(oSMS);
				}
				m_iLastSMSIndex = iAt;
			}
			if (pi_iIndex < 0)
			{
				m_iLastSMSIndex = m_oAllSMS.Count - 1;
			}
			return asParts.Length > 1;
		}

		/// <summary>
		/// One message of a +CMGR or +CMGL reply: its header (which +CMGL begins with the index) and its body. The
		/// sender's name comes from the main phone book, else in text mode from the phone's name field.
		/// </summary>
		private SMS ParseSMS(string pi_sPart, int pi_iIndex)
		{
			SMS oSMS = new SMS();
			int iEOL = pi_sPart.IndexOf(m_sEOL);
			string[] asFields = pi_sPart.Substring(0, iEOL).Split(',');
			string sBody = pi_sPart.Substring(iEOL + m_sEOL.Length).TrimEnd('\r', '\n');
			int iFirst = pi_iIndex < 0 ? 1 : 0;
			string sType = null;

			oSMS.Index = pi_iIndex < 0 ? Convert.ToInt32(asFields[0]) : pi_iIndex;
			if (m_fSMSTextMode)
			{
				// fields as the SMSTextmode positions count them: "stat","number","name","yy/MM/dd,hh:mm:ss+zz"
				oSMS.Type = Array.IndexOf(m_asSMSStates, SMSField(asFields, iFirst));
				oSMS.Number = SMSField(asFields, iFirst + m_iSMSCallerNumberPos);
				string sDate = SMSField(asFields, iFirst + m_iSMSDatePos);
				string sTime = SMSField(asFields, iFirst + m_iSMSTimePos);
				oSMS.Date = sDate.Length == 8 ? "20" + sDate.Replace('/', '-') : "";
				oSMS.Time = sTime.Length >= 8 ? sTime.Substring(0, 8) : "";
				oSMS.Message = m_sCharSet.ToUpper() == m_cUCS2 ? FromUCS2(sBody) : sBody;
			}
			else
			{
				// header: stat,[alpha],length
				zPDUTools.PDUMessage oPDU = zPDUTools.PDUMessage.Decode(sBody.Trim());
				oSMS.Type = Convert.ToInt32(asFields[iFirst]);
				oSMS.Number = oPDU.Number;
				oSMS.Date = oPDU.TimeStamp == DateTime.MinValue ? "" : oPDU.TimeStamp.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
				oSMS.Time = oPDU.TimeStamp == DateTime.MinValue ? "" : oPDU.TimeStamp.ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
				oSMS.Message = oPDU.Text;
			}
			oSMS.Name = LookupMainPhonebook(oSMS.Number, ref sType);
			if (oSMS.Name == null && m_fSMSTextMode && m_iSMSCallerNamePos > 0 && SMSField(asFields, iFirst + m_iSMSCallerNamePos) != "")
			{
				oSMS.Name = SMSField(asFields, iFirst + m_iSMSCallerNamePos);
			}
			return oSMS;
		}

		private string SMSField(string[] pi_asFields, int pi_iPos)
		{
			return pi_iPos < pi_asFields.Length ? pi_asFields[pi_iPos].Trim().Trim('"') : "";
		}

		/// <summary>
		/// Deletes the message at pi_iIndex of the store read last.
		/// </summary>
		private bool DeleteSMS(int pi_iIndex)
		{
			SendATCommand(m_sCMGD + "=" + pi_iIndex);
			return IsOK(m_sRecvBuffer);
		}

		/// <summary>
		/// Sends the text to the number (+CMGS) and, with StoreSentSMS, keeps a copy in the phone (+CMGW; its mode
		/// is the state given to the copy, 0 the phone's default); shows the sent or error text.
		/// </summary>
		private bool SendSMS(string pi_sNumber, string pi_sText)
		{
			string sToda = pi_sNumber.StartsWith("+") ? ",145" : ",129";
			bool fSent;

			// a short message ends its lines with LF; at the text mode prompt CR starts a new line
			string sText = pi_sText.Replace(m_sEOL, m_sLF);

			StopCheckTimer();
			if (m_fSMSTextMode)
			{
				sText = m_sCharSet.ToUpper() == m_cUCS2 ? ToUCS2(sText) : sText.Replace(m_sLF, m_sCR);
				fSent = SubmitSMS(m_sCMGS + "=" + Quote(pi_sNumber) + (m_fTODA ? sToda : ""), sText);
				if (fSent && m_fSMSStoreSent)
				{
					SubmitSMS(m_sCMGW + "=" + Quote(pi_sNumber) + (m_iSMSStoreMode > 0 ? sToda + "," + Quote(m_asSMSStates[m_iSMSStoreMode]) : ""), sText);
				}
			}
			else
			{
				int iLength;
				string sPDU = zPDUTools.PDUMessage.Encode(pi_sNumber, sText, out iLength);
				fSent = SubmitSMS(m_sCMGS + "=" + iLength, sPDU);
				if (fSent && m_fSMSStoreSent)
				{
					SubmitSMS(m_sCMGW + "=" + iLength + (m_iSMSStoreMode > 0 ? "," + m_iSMSStoreMode : ""), sPDU);
				}
			}
			StartCheckTimer();
			SetCallInfo(fSent ? m_sSMSOK : m_sSMSError);
			ShowCallInfo(true);
			return fSent;
		}

		/// <summary>
		/// Gives an SMS command (+CMGS, +CMGW) and, at the phone's prompt, the text or PDU ended by Ctrl-Z.
		/// </summary>
		private bool SubmitSMS(string pi_sCmd, string pi_sBody)
		{
			SendATCommand(pi_sCmd);
			if (!IsPrompt(m_sRecvBuffer))
			{
				return false;
			}
			m_sRecvBuffer = null;
			m_fGotData = false;
			SendCOMMessage(pi_sBody + (char)26, m_iDefaultTimeout);
			return IsOK(m_sRecvBuffer);
		}

		// Phone keys and key maps (DoUserScript is in frmMain.Remote.cs)
		/// <summary>
		/// Makes the key map named by its file, as UseKeyMap names it, the current one; an empty name takes the next
		/// map of the config. pnlKeymap shows the given description, else the map's own.
		/// </summary>
		private void DoSwitchMap(string pi_sMap, string pi_sDesc)
		{
			int iMap = Array.IndexOf(m_sKeyMapFiles, pi_sMap);
			if (iMap < 0 && (pi_sMap == null || pi_sMap == ""))
			{
				iMap = (m_iCurKeyMapFile + 1) % m_sKeyMapFiles.Length;
			}
			if (iMap < 0)
			{
				WriteLog("Keymap \"" + pi_sMap + "\" is not configured!");
				return;
			}
			m_iCurKeyMapFile = iMap;
			m_sKeyMapFile = m_sKeyMapFiles[iMap];
			InitKeyMapSettings();
			if (pi_sDesc != null && pi_sDesc != "")
			{
				pnlKeymap.Text = pi_sDesc;
			}
		}

		/// <summary>
		/// Locks or unlocks the phone's keys for the key map, and the phone itself where the map allows it.
		/// </summary>
		private void ToggleRemoteKeyLocking()
		{
			m_fRemoteKeysLocked = !m_fRemoteKeysLocked;
			if (m_fLockPhone)
			{
				LockPhone(m_fRemoteKeysLocked);
			}
			SetRemoteKeyState();
			pnlInfo.Text = m_fRemoteKeysLocked ? m_sKeysLocked : m_sKeysUnlocked;
			pnlInfo.Show();
			TimerHideState oState = new TimerHideState(pnlInfo);
			oState.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(HidePanel), oState, m_iHidePanelTimeout, 0);
			Invalidate();
		}

		/// <summary>
		/// Reads the text aloud, without waiting; nothing when SpeechEnabled is off.
		/// </summary>
		private void DoSay(string pi_sText)
		{
			if (m_oVoice != null)
			{
				((SpeechLib.SpVoice)m_oVoice).Speak(pi_sText, SpeechLib.SpeechVoiceSpeakFlags.SVSFlagsAsync);
			}
		}

		// Bluetooth
		/// <summary>
		/// With UseBTManager: creates the Bluetooth helper once, with its events handled on the UI thread, finds the
		/// devices and connects the headset where the mode says at start-up. Each time it connects the configured
		/// device's serial link, before the port opens.
		/// </summary>
		private void InitBTManager()
		{
			if (!m_fUseBT)
			{
				return;
			}
			if (m_oBTH == null)
			{
				zBTHelper.BTHelper oBTH = new zBTHelper.BTHelper();
				if (oBTH.DeviceUp() == 0)
				{
					WriteLog("Bluetooth stack is not running!");
					return;
				}
				oBTH.InitSPP();
				oBTH.InitDUN();
				oBTH.InitHSP();
				oBTH.SPPStateChange += delegate(zBTHelper.BTDevice oDevice, short iPort, bool fConnected) { BeginInvoke(new zBTHelper.BTHelper.SPPStateChangeHandler(m_oBTH_SPPStateChange), oDevice, iPort, fConnected); };
				oBTH.DUNStateChange += delegate(zBTHelper.BTDevice oDevice, short iPort, bool fConnected) { BeginInvoke(new zBTHelper.BTHelper.SPPStateChangeHandler(m_oBTH_DUNStateChange), oDevice, iPort, fConnected); };
				oBTH.HSPStateChange += delegate(zBTHelper.BTDevice oDevice, int iHandle, int iStatus) { BeginInvoke(new zBTHelper.BTHelper.HSPStateChangeHandler(m_oBTH_HSPStateChange), oDevice, iHandle, iStatus); };
				System.Threading.ManualResetEvent oFound = new System.Threading.ManualResetEvent(false);
				oBTH.InquiryComplete += delegate(int iFound) { oFound.Set(); };
				oBTH.StartInquiry();
				oFound.WaitOne(12000, false);
				m_oBTH = oBTH;
				if (m_fControlHeadset && m_fHSPOnStartup)
				{
					ConnectBTHeadset(m_sBTDevice, true);
				}
			}
			ConnectBTSerial(m_sBTDevice, true, false);
		}

		private void ConnectBTHeadset(string pi_sDevice, bool pi_fConnect)
		{
			zBTHelper.BTDevice oDevice = zBTHelper.BTDevice.FindDevice(pi_sDevice);
			if (oDevice == null)
			{
				WriteLog("Bluetooth device '" + pi_sDevice + "' not found!");
			}
			else if (pi_fConnect)
			{
				m_oBTH.HSPConnect(oDevice);
			}
			else
			{
				m_oBTH.HSPDisconnect(oDevice);
			}
		}

		/// <summary>
		/// Connects the device's serial port (SPP) or dial-up (DUN) service, unless it is connected, or disconnects it.
		/// </summary>
		private void ConnectBTSerial(string pi_sDevice, bool pi_fConnect, bool pi_fDUN)
		{
			zBTHelper.BTDevice oDevice = zBTHelper.BTDevice.FindDevice(pi_sDevice);
			zBTHelper.BTService oService = null;
			if (oDevice != null)
			{
				m_oBTH.RefreshServices(oDevice);
				oService = oDevice.FindService(pi_fDUN ? zBTHelper.BTHelper.GuidDUN : zBTHelper.BTHelper.GuidSPP);
			}
			if (oService == null)
			{
				WriteLog("Bluetooth device '" + pi_sDevice + "' with " + (pi_fDUN ? "DUN" : "SPP") + " not found!");
			}
			else if (pi_fConnect && oService.ConnectedPort == 0)
			{
				if (pi_fDUN)
				{
					m_oBTH.DUNConnect(oDevice);
				}
				else
				{
					m_oBTH.SPPConnect(oDevice, oService.Name);
				}
			}
			else if (!pi_fConnect && oService.ConnectedPort != 0)
			{
				if (pi_fDUN)
				{
					m_oBTH.DUNDisconnect((short)oService.ConnectedPort);
				}
				else
				{
					m_oBTH.SPPDisconnect((short)oService.ConnectedPort);
				}
			}
		}
	}
}
