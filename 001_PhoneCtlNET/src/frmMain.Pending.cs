using System;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Methods that the later 001 issues write; each group names its issue.
	/// </summary>
	public partial class frmMain : System.Windows.Forms.Form
	{
		// [001-status] issue 6
		private bool CheckInCall() { throw new NotImplementedException(); }
		private void SetBatteryStatus() { throw new NotImplementedException(); }
		private void ApplyBatteryStatus(int pi_iCharger, int pi_iLevel) { throw new NotImplementedException(); }
		private void ApplySignalQuality(int pi_iQuality) { throw new NotImplementedException(); }
		private void GetOperator() { throw new NotImplementedException(); }

		// [001-calls] issue 7
		private void DialEntry(int pi_iSlot) { throw new NotImplementedException(); }
		private void DialNumber(string pi_sNumber, bool pi_fManual) { throw new NotImplementedException(); }
		private string FilterNumber(string pi_sNumber) { throw new NotImplementedException(); }
		private void ExtractCLIP() { throw new NotImplementedException(); }
		private void HandleIncomingCall() { throw new NotImplementedException(); }
		private void AcceptOrHangup(bool pi_fAccept) { throw new NotImplementedException(); }

		// [001-phonebook] issue 8
		private void RefreshPB(bool pi_fFromPhone, int pi_iPBIndex) { throw new NotImplementedException(); }

		// [001-sms] issue 9 (and the PDU library in zPDUTools.cs)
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

		// [001-keys] issue 10 (and the body of DoUserScript in frmMain.5.cs)
		private void DoSwitchMap(string pi_sMap, string pi_sDesc) { throw new NotImplementedException(); }
		private void ToggleRemoteKeyLocking() { throw new NotImplementedException(); }
		private void DoSay(string pi_sText) { throw new NotImplementedException(); }

		// [001-bluetooth] issue 11
		private void ConnectBTHeadset(string pi_sDevice, bool pi_fConnect) { throw new NotImplementedException(); }
		private void ConnectBTSerial(string pi_sDevice, bool pi_fConnect, bool pi_fDUN) { throw new NotImplementedException(); }
	}
}
