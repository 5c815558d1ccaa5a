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
