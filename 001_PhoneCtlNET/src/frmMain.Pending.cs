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
					sName = asEntry[3];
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

		// [001-sms] issue 9 (and the namespace zPDUTools below)
		private bool ReadSMS(string pi_sStore, int pi_iIndex) { throw new NotImplementedException(); }
		private bool DeleteSMS(int pi_iIndex) { throw new NotImplementedException(); }
		private bool SendSMS(string pi_sNumber, string pi_sText) { throw new NotImplementedException(); }

		// [001-keys] issue 10 (and the body of DoUserScript in frmMain.5.cs)
		private void DoSwitchMap(string pi_sMap, string pi_sDesc) { throw new NotImplementedException(); }
		private void ToggleRemoteKeyLocking() { throw new NotImplementedException(); }
		private void DoSay(string pi_sText) { throw new NotImplementedException(); }

		// [001-bluetooth] issue 11
		private void ConnectBTHeadset(string pi_sDevice, bool pi_fConnect) { throw new NotImplementedException(); }
		private void ConnectBTSerial(string pi_sDevice, bool pi_fConnect, bool pi_fDUN) { throw new NotImplementedException(); }
	}
}

// [001-sms] issue 9: the SMS PDU library
namespace zPDUTools
{
}
