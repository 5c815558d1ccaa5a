/*
 * Handles the main form's events, turning input from the serial phone link, timers, buttons,
 * lists, panels, the tray menu and remote clients into calls on the form's other members. Serial
 * data arrives through comMain_OnComm and builds up in m_sRecvBuffer. ProcessCOMInput then scans
 * that buffer for unsolicited result codes and hands each complete line to its handler. Ring
 * handling uses the shared flags m_fIsRinging, m_fCallerAnnounced and m_fHandlingIncomingCall, and
 * it starts one-shot 1500 ms timers only when none exists. CheckPhone is a self-rearming thread
 * timer callback that polls the phone and switches between day and night designs.
 */
using System;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using System.Security;
using System.Security.Permissions;
using Microsoft.Win32;
using Xheo.Licensing;
using Speech = SpeechLib;

namespace PhoneCtl.NET
{
	#region frmMain
	/// <summary>Main form</summary>
	public partial class frmMain : Form
	{
		#region Mouse wheel
		/// <summary>Handle mouse-wheel for scrolling</summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Delta is in units of 120 per wheel notch, and integer division truncates. For
			// example, -240 gives -2, while a finer 60 gives 0 and is treated as an upward turn.
			// Only the sign is used below: each event sends exactly one key, however many notches
			// it reports.
			int iCount= e.Delta / 120;
			int iXpos = -1, iYpos = -1;
			zControls.User32.MINPUT inp;

			// With the names list or the predefined SMS list focused, the wheel falls through to
			// the base class so those lists scroll normally. Elsewhere it moves focus between
			// controls.
			if (!lstNames.Focused && !lstPredefSMS.Focused)
			{
				if (iCount < 0)
				{
					SendKey(m_oKeyHelper.GetCodeFromName("TAB"), 0, false);
				}
				else
				{
					SendKey((short)(m_oKeyHelper.GetCodeFromName("TAB") + 256), 0, true);
				}

				// Lets the injected key be processed so that focus has already moved before the
				// loop reads Focused.
				Application.DoEvents();
				// Only direct children of the form are checked. If the focused control sits inside
				// a panel, no position is found and the mouse is not moved.
				foreach (Control oChild in Controls)
				{
					if (oChild.Focused)
					{
						// Maps the focused control's centre to SendInput's absolute 0..65535
						// range. For example, on a 1920-wide screen the scale is 65535/1920 = 34,
						// so a centre at form x 200 plus control x 100 gives 300 * 34 = 10200.
						iXpos = (oChild.Location.X + (oChild.Size.Width / 2) + this.Location.X) * (65535 / Screen.GetBounds(this).Width);
						iYpos = (oChild.Location.Y + (oChild.Size.Height/ 2) + this.Location.Y) * (65535 / Screen.GetBounds(this).Height);
						break;
					}
				}
				if (iXpos > -1 && iYpos > -1)
				{
					inp = new zControls.User32.MINPUT();
					inp.type = zControls.User32.INPUT_MOUSE;
					inp.mi.dx = iXpos;
					inp.mi.dy = iYpos;
					inp.mi.dwFlags = zControls.User32.MOUSEEVENTF_MOVE | zControls.User32.MOUSEEVENTF_ABSOLUTE;
					inp.mi.mouseData = 0;
					inp.mi.time = 0;
					inp.mi.dwExtraInfo= 0;
					// Moves the pointer onto the newly focused control, passing one input and the
					// marshalled size of the structure.
					zControls.User32.SendInput(1, ref inp, Marshal.SizeOf(inp));
				}
			}
			else
			{
				base.OnMouseWheel (e);
			}
		}
		#endregion

		#region COM-Events
		/// <summary>Event from COM-object</summary>
		private void comMain_OnComm(object sender, EventArgs e)
		{
			string sIn = null;
			int i;

			// The cases mix values from three MSComm enumerations, all compared as short against
			// CommEvent.
			switch (comMain.CommEvent)
			{
				case (short)MSCommLib.OnCommConstants.comEvSend:
					// After a send, the receive state is reset so the reply to the new command
					// builds up from an empty buffer. The send is also recorded in
					// m_fEvSendReceived.
					m_fGotData = false;
					m_fIsRinging = false;
					try
					{
						m_sRecvBuffer = null;
					}
					catch (Exception)
					{
						//ignore
					}
					m_fEvSendReceived = true;
					break;

				case (short)MSCommLib.OnCommConstants.comEvCTS:
					m_fGotData = false;
					m_fCTS = true;
					break;

				case (short)MSCommLib.OnCommConstants.comEvReceive:
				case (short)MSCommLib.OnCommConstants.comEvDSR:
					// Receive and DSR events are handled the same way: whatever is waiting in the
					// input buffer is appended to m_sRecvBuffer.
					if (comMain.InBufferCount > 0) 
					{
						sIn = comMain.Input.ToString();
						m_sRecvBuffer += sIn;
						sIn = sIn.Replace("\r", "<cr>");

						// When the modem echoes the command, everything up to and including the
						// first m_sCR is dropped, so the echo is not parsed as part of the reply.
						// The +1 skips exactly one character.
						if (m_sRecvBuffer.StartsWith("AT"))
						{
							i = m_sRecvBuffer.IndexOf(m_sCR);
							if (i > -1)
							{
								m_sRecvBuffer = m_sRecvBuffer.Substring(i + 1);
							}
						}
						// Logs only once the buffer holds a final reply (error, OK, prompt or
						// busy), so partial chunks are not logged one by one.
						if (IsError(m_sRecvBuffer) || IsOK(m_sRecvBuffer) || IsPrompt(m_sRecvBuffer) || IsBusy(m_sRecvBuffer))
						{
							// When the buffer contains the PIN command, the log shows "xxxx" in
							// place of the PIN and resumes at the first m_sEOL.
							if (m_sRecvBuffer.IndexOf(m_sCPIN + "=") > -1) 
							{ //CPIN should not appear in log
								WriteLog("COM: <" + m_sCPIN + "=xxxx" + m_sRecvBuffer.Substring(m_sRecvBuffer.IndexOf(m_sEOL)));
							}
							else
							{
								WriteLog("COM: <" + m_sRecvBuffer);
							}
						}
						if (m_sRecvBuffer != "")
						{
							ProcessCOMInput();
						}
					}
					break;

				//Ring-indicator
				case (short)MSCommLib.OnCommConstants.comEvRing:
					// A ring signal is taken up only when the buffer does not already hold RING
					// text, since ProcessCOMInput handles that text itself. With a null buffer the
					// event is ignored.
					if (m_sRecvBuffer != null && m_sRecvBuffer.IndexOf(m_sRING) < 0)
					{
						m_fIsRinging = true;
						// Timers are created only when the field is null, so rings arriving within
						// the 1500 ms window do not stack further timers.
						if (m_oTmrRinging == null)
						{
							m_oTmrRinging = new System.Threading.Timer(new TimerCallback(RingingTimeout), null, 1500, System.Threading.Timeout.Infinite);
						}
						if (!m_fCallerAnnounced && !m_fHandlingIncomingCall && m_oTmrIncomingCall == null)
						{
							m_oTmrIncomingCall = new System.Threading.Timer(new TimerCallback(IncomingCallTimeout), null, 1500, System.Threading.Timeout.Infinite);
						}
					}
					break;

				//Carrier Detect (CD)
				case (short)MSCommLib.OnCommConstants.comEvCD:
					WriteLog("COM-Event \"CD\" received");
					if (m_fUseCD)
					{
						// Appends the OK string so a later IsOK check on the buffer succeeds when
						// carrier-detect is configured as the success signal.
						m_sRecvBuffer += m_sOKString;
					}
					break;

				case (short)MSCommLib.OnCommConstants.comEvEOF:
					WriteLog("COM-Event \"EOF\" received");
					break;

				//Handshake timeouts
				case (short)MSCommLib.CommEventConstants.comEventCTSTO:
				case (short)MSCommLib.CommEventConstants.comEventDSRTO:
					WriteLog("COM-Error");
					m_fTimedOut = true;
					break;

				//Transmit buffer full
				case (short)MSCommLib.CommEventConstants.comEventTxFull:
					WriteLog("comTxFull Error");
					m_fTimedOut = true;
					break;

				case (short)MSCommLib.CommEventConstants.comEventBreak:
					WriteLog("COM Break");
					// The level is set before EscalateTimeout is called, so a line break and a
					// closed port both enter escalation at level 3.
					m_iEscalationLevel=3;
					EscalateTimeout();
					break;

				case (short)MSCommLib.ErrorConstants.comPortNotOpen:
					WriteLog("comPortNotOpen Error");
					m_iEscalationLevel = 3;
					EscalateTimeout();
					break;

				case (short)MSCommLib.ErrorConstants.comPortInvalid:
					WriteLog("comPortInvalid Error");
					break;

				case (short)MSCommLib.ErrorConstants.comPortAlreadyOpen:
					WriteLog("comPortAlreadyOpen Error");
					break;

				case (short)MSCommLib.ErrorConstants.comNoOpen:
					WriteLog("comNotOpen Error");
					break;

				default:
					WriteLog("Unexpected COM-Event: " + Convert.ToString(comMain.CommEvent));
					break;
			}
		}

		/// <summary>Process input coming from COM-port</summary>
		private void ProcessCOMInput()
		{
			int iIndex = 0;

			// The four codes are checked in separate ifs rather than else-if, so one buffer
			// holding several codes reaches every matching handler. A handler runs only after
			// m_sEOL follows its code; until then the text stays in the buffer and is checked
			// again with the next chunk, and it may be logged again each time.
			if ((iIndex = m_sRecvBuffer.IndexOf(m_sCKEV + ": ")) > -1)
			{
				WriteLog("COM: <" + m_sRecvBuffer);
				if (m_sRecvBuffer.IndexOf(m_sEOL, iIndex) > -1)
				{
					HandleIncomingKey();
				}
			}
			if ((iIndex = m_sRecvBuffer.IndexOf(m_sCIEV + ": ")) > -1)
			{
				WriteLog("COM: <" + m_sRecvBuffer);
				if (m_sRecvBuffer.IndexOf(m_sEOL, iIndex) > -1)
				{
					HandleIncomingInd();
				}
			}
			// Caller-ID lines are ignored until initialisation is complete.
			if ((iIndex = m_sRecvBuffer.IndexOf(m_sCLIP + ": ")) > -1 && m_fInitDone)
			{
				WriteLog("COM: <" + m_sRecvBuffer);
				if (m_sRecvBuffer.IndexOf(m_sEOL, iIndex) > -1)
				{
					ExtractCLIP();
				}
			}
			if ((iIndex = m_sRecvBuffer.IndexOf(m_sCMTI + ": ")) > -1)
			{
				WriteLog("COM: <" + m_sRecvBuffer);
				if (m_sRecvBuffer.IndexOf(m_sEOL, iIndex) > -1)
				{
					HandleIncomingSMS();
				}
			}
			// A ring is recognised either by the +CRING prefix or by a RING line that is already
			// terminated.
			if (m_sRecvBuffer.IndexOf(m_sCRING + ": ") > -1 || m_sRecvBuffer.IndexOf(m_sRING + m_sEOL) > -1)
			{
				// Finds the end of the RING line; RING is also found within +CRING. It is -1
				// while that line is not complete.
				iIndex = m_sRecvBuffer.IndexOf(m_sEOL, m_sRecvBuffer.IndexOf(m_sRING));
				WriteLog("COM: <" + m_sRecvBuffer);
				m_fIsRinging = true;

				if (m_oTmrRinging == null)
				{
					m_oTmrRinging = new System.Threading.Timer(new TimerCallback(RingingTimeout), null, 1500, System.Threading.Timeout.Infinite);
				}
				if (!m_fCallerAnnounced && !m_fHandlingIncomingCall)
				{
					// With no caller number yet, the timer gives the caller-ID line time to
					// arrive. Once a number is known and the RING line is complete, the call is
					// handled immediately.
					if (m_sCurCallerNumber == null)
					{
						if(m_oTmrIncomingCall == null)
						{
							m_oTmrIncomingCall = new System.Threading.Timer(new TimerCallback(IncomingCallTimeout), null, 1500, System.Threading.Timeout.Infinite);
						}
					}
					else if (iIndex > -1)
					{
						HandleIncomingCall();
					}
				}
				// The +CRING text is handled before RING because RING also occurs inside +CRING.
				RemoveString(m_sCRING + ": ");
				RemoveString(m_sRING);
			}
		}
		#endregion

		#region UI-specific
		private void txtSMS_KeyPress(object sender, KeyPressEventArgs e)
		{
		}
		/// <summary>Enter predef-sms editbox</summary>
		private void txtSMS_Enter(object sender, EventArgs e)
		{
			if (m_fUseOSK) 
			{
				ShowOSK(true);
			}
		}
		/// <summary>Leave predef-sms editbox</summary>
		private void txtSMS_Leave(object sender, EventArgs e)
		{
			if (m_fUseOSK) 
			{
				ShowOSK(false);
			}
		}
		private void txtSMS_VisibleChanged(object sender, EventArgs e)
		{
		}
		/// <summary>Change to SMS if text typed</summary>
		private void txtSMS_TextChanged(object sender, EventArgs e)
		{
			AutoHideReset();
			pnlSMSLength.Text = txtSMS.Text.Length.ToString();
			// OK is enabled only when there is text to send.
			if (txtSMS.Text.Length > 0)
			{
				btnOK.Enabled = true;
			}
			else
			{
				btnOK.Enabled = false;
			}
			// 160 characters is the length of a single standard SMS. Longer text turns the counter
			// firebrick, and shorter text restores the colour saved in m_oOrgSMSLengthColor.
			if (txtSMS.Text.Length > 160)
			{
				pnlSMSLength.FillColor = Color.FromName("Firebrick");
			}
			else
			{
				pnlSMSLength.FillColor = m_oOrgSMSLengthColor;
			}
		}
		#endregion

		#region Timers & UI-Events
		/// <summary>Restore from systray</summary>
		private void nfyMain_DoubleClick(object sender, EventArgs e)
		{
			SendToFront();
			if (m_fPhoneAbsent)
			{
				ReInitPhone();
			}
		}

		/// <summary>Periodically check phone-status</summary>
		private void CheckPhone(Object State)
		{
			// A poll is skipped while a send is in progress, before initialisation, while checks
			// are stopped, while the phone is ringing, or while a previous poll is still running.
			// m_fCheckPhone guards against re-entry and also blocks keypad tones in
			// btnDialNumber_Click.
			if (!m_fSendInProcess && m_fInitDone && !m_fCheckTimerStopped && !m_fIsRinging && !m_fCheckPhone)
			{
				m_fCheckPhone = true;
				try
				{
					m_fIsInCall = CheckInCall();
					IsInCall();
					if (!m_fPhoneAbsent)
					{
						GetSignalBatteryQuality();
						m_iOperatorReread++;
						// The operator is read again on every 15th successful poll. For example,
						// with a 2000 ms interval that is every 30 seconds.
						if (m_iOperatorReread == 15)
						{
							m_iOperatorReread = 0;
							GetOperator();
						}
					}
				}
				catch (Exception e)
				{
					WriteLog("Exception in tmrCheckPhone: " + e.ToString());
				}
				// The flag is cleared after the try/catch, so an exception cannot leave polling
				// blocked.
				m_fCheckPhone = false;
			}

			//Check design-switch
			if (!m_dtDayTime.Equals(DateTime.MinValue) && !m_dtNightTime.Equals(DateTime.MinValue) && m_sDesignFileNight != null)
			{
				// Night runs from the night time, across midnight, to the day time. With day at
				// 07:00 and night at 19:00, both 22:00 and 05:00 select night, and 12:00 selects
				// day. SwitchDesign is called only when the current file differs from the wanted
				// one.
				if (   DateTime.Now.TimeOfDay >= m_dtNightTime.TimeOfDay 
					|| DateTime.Now.TimeOfDay < m_dtDayTime.TimeOfDay
					)
				{
					if (m_sCurDesignFile != m_sDesignFileNight)
					{
						SwitchDesign();
					}
				}
				if (DateTime.Now.TimeOfDay >= m_dtDayTime.TimeOfDay)
				{
					if (DateTime.Now.TimeOfDay < m_dtNightTime.TimeOfDay && m_sCurDesignFile != m_sDesignFileDay)
					{
						SwitchDesign();
					}
				}
				//Get night/day times for tomorrow
				if (DateTime.Now.Subtract(m_dtDayTime).Days != 0 && m_fAutoDayTime)
				{
					string sTime = ParseSunTimes(true);
					if (sTime != null)
					{
						m_dtDayTime = DateTime.Parse(sTime);
					}
				}
				if (DateTime.Now.Subtract(m_dtNightTime).Days != 0 && m_fAutoNightTime)
				{
					string sTime = ParseSunTimes(false);
					if (sTime != null)
					{
						m_dtNightTime = DateTime.Parse(sTime);
					}
				}
			}
			try
			{
				// The one-shot timer is re-armed only after all the work, so the interval runs
				// from the end of one poll to the start of the next and the timer itself never
				// overlaps polls.
				m_oTmrCheckPhone.Change(m_iCheckPhoneTimeout, System.Threading.Timeout.Infinite);
			}
			catch (Exception)
			{
				// the window has closed meanwhile and dropped the timer
			}
		}

		/// <summary>Enable buttons after timer is fired</summary>
		private void tmrScroll_Tick(object sender, EventArgs e)
		{
			// Runs once after the list stops changing, because every selection restarts tmrScroll.
			// ItemObj slots are 0 mobile, 1 work, 2 home, 3 fax and 4 other. An empty string
			// disables the matching button, and SMS follows the mobile slot.
			tmrScroll.Stop();
			this.SuspendLayout();
			if (m_oCurEntry != null)
			{
				btnDialMobile.Enabled = ((string[])m_oCurEntry.ItemObj)[0]==""?false:true;
				btnDialWork.Enabled = ((string[])m_oCurEntry.ItemObj)[1]==""?false:true;
				btnDialHome.Enabled = ((string[])m_oCurEntry.ItemObj)[2]==""?false:true;
				btnDialOther.Enabled = ((string[])m_oCurEntry.ItemObj)[4]==""?false:true;
				btnDialFax.Enabled = ((string[])m_oCurEntry.ItemObj)[3]==""?false:true;
				btnSMS.Enabled = btnDialMobile.Enabled;
				pnlReadSMS.Refresh();
			}
			this.ResumeLayout();
		}

		/// <summary>Hide form after interval</summary>
		private void tmrAutoHide_Tick(object sender, EventArgs e)
		{
			// When the form is already hidden, the tick returns without stopping the timer, so the
			// timer keeps ticking.
			if (IsHidden())
			{
				return;
			}
			tmrAutoHide.Stop();
			// During a call the timer is restarted, so hiding is put off by a full interval
			// instead of happening mid-call.
			if (IsInCall())
			{
				tmrAutoHide.Start();
				return;
			}
			WriteLog("Hidding");
			HideForm();
		}

		/// <summary>Flash battery-level after timer is fired</summary>
		private void FlashBattery(Object State)
		{
			// Each call toggles the panel between 50 and 250. Any other starting value goes to 50
			// first.
			if (pnlBatteryLevel.Transparency == 50)
			{
				pnlBatteryLevel.Transparency = 250;
			}
			else
			{
				pnlBatteryLevel.Transparency = 50;
			}
		}
		#endregion

		#region UIButton-Handling
		/// <summary>Send SMS</summary>
		//-----------------------
		private void btnOK_Click(object sender, EventArgs e)
		{
			AutoHideReset();

			if (!m_fPhoneAbsent)
			{
				// In predefined-list mode, txtSMS is hidden, so the selected text is copied into
				// it. Both modes then reach DoSMS with the message in txtSMS. If the phone is
				// absent, nothing is sent and the panel stays open.
				if (!txtSMS.Visible)
				{
					//User selected a predef SMS
					txtSMS.Text = lstPredefSMS.Items[lstPredefSMS.SelectedIndex].Text;
				}
				DoSMS();
				pnlComposeSMS.Hide();
			}
		}
		
		/// <summary>Abort SMS sending</summary>
		//---------------------------
		private void btnCancel_Click(object sender, EventArgs e)
		{
			pnlComposeSMS.Visible = false;
			lstNames.Focus();
		}

		/// <summary>Make a call upon a button's event</summary>
		//---------------------------
		private void btnDial_Click(object sender, EventArgs e)
		{
			AutoHideReset();

			// The slot numbers match the ItemObj layout used in tmrScroll_Tick: fax is 3 and other
			// is 4.
			if (sender.Equals(btnDialMobile))
			{
				DialEntry(0);
			}
			if (sender.Equals(btnDialWork))
			{
				DialEntry(1);
			}
			if (sender.Equals(btnDialHome))
			{
				DialEntry(2);
			}
			if (sender.Equals(btnDialFax))
			{
				DialEntry(3);
			}
			if (sender.Equals(btnDialOther))
			{
				DialEntry(4);
			}
		}
		
		/// <summary>Show SMS-sending controls</summary>
		//-----------------------------
		private void btnSMS_Click(object sender, EventArgs e)
		{
			ShowSMSComposePanel();
		}

		/// <summary>Accept incoming call</summary>
		//----------------------
		private void btnAccept_Click(object sender, EventArgs e)
		{
			AutoHideReset();

			// With the dialer open, Accept dials the typed number and enables hang-up. Otherwise
			// it answers the incoming call.
			if (pnlDial.Visible)
			{
				DialNumber(lblNumber.Text, true);
				pnlDial.Visible = false;
				btnHangUp.Enabled = true;
			}
			else
			{
				AcceptOrHangup(true);
			}
		}

		/// <summary>End a call</summary>
		//---------------------
		private void btnHangUp_Click(object sender, EventArgs e)
		{

			AutoHideReset();
			AcceptOrHangup(false);
		}

		/// <summary>Show/hide the dialer</summary>
		//---------------------
		private void btnDialer_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			
			if (pnlDial.Visible)
			{
				pnlDial.Visible = false;
			}
			else
			{
				pnlDial.Visible = true;
			}
		}
		
		/// <summary>Hide this form</summary>
		//--------------------
		private void btnHide_Click(object sender, EventArgs e)
		{
			HideForm();
		}

		/// <summary>Numerical keys of dialer</summary>
		//---------------------
		private void btnDialNumber_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			lblNumber.Text += ((zControls.zButton)sender).Text;
			// The digit is always appended. During a call (hang-up enabled), with a keypad command
			// configured and no poll running, it is also sent to the phone as a keypad press.
			if (btnHangUp.Enabled && m_sCKPD != null && !m_fCheckPhone)
			{
				SendKeyPad(((zControls.zButton)sender).Text);
			}
		}
		
		/// <summary>Clear number</summary>
		//---------------------
		private void btnDialClr_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			// An empty number is left as it is.
			if (lblNumber.Text.Length > 0)
			{
				lblNumber.Text = lblNumber.Text.Substring(0, lblNumber.Text.Length - 1);
			}
		}

		/// <summary>Switch to application</summary>
		//----------------------------
		private void btnSwitchApp_Click(object sender, EventArgs e)
		{
			bool fFound = false;
			Process[] pList = Process.GetProcesses();
			int iLen = pList.Length, i;

			// Takes the first process whose main window title equals the configured title exactly,
			// restores that window and brings it to the front.
			if (pList.Length > 1 && m_sWindowToSwitch != null)
			{
				for (i = 0; i < iLen; i++)
				{
					if (pList[i].MainWindowTitle == m_sWindowToSwitch)
					{
						zControls.User32.ShowWindow(pList[i].MainWindowHandle, (IntPtr)zControls.User32.SW_RESTORE);
						zControls.User32.SetForegroundWindow(pList[i].MainWindowHandle);
						fFound = true;
						break;
					}
				}
			}
			// When no title is configured or no window matches, this form closes. The log line is
			// written in both cases, because fFound is still false when no title is set.
			if (m_sWindowToSwitch == null || !fFound)
			{
				if (!fFound)
				{
					WriteLog("SwitchToApp not running. Closing.");
				}
				Close();
			}
		}

		/// <summary>Close dialer</summary>
		//---------------------
		private void btnCloseDial_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			pnlDial.Visible = false;
			lstNames.Focus();
		}

		/// <summary>Close SMS-read form</summary>
		//---------------------
		private void btnCloseSMS_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			pnlReadSMS.Visible = false;
		}

		private void btnMute_Click(object sender, EventArgs e)
		{
		}

		/// <summary>Select phonebook</summary>
		//---------------------
		private void btnPBSelect_Click(object sender, EventArgs e)
		{
			m_iCurPBIndex++;
			// Advances to the next phonebook, wrapping to 0 at m_cMAXPBCOUNT or at the first
			// unused slot. The count test comes first, so the array is never indexed past its end.
			// For example, with a maximum of 5 and books 0-2 in use, index 2 moves on to 3, which
			// is unused, and wraps to 0.
			if (m_iCurPBIndex == m_cMAXPBCOUNT || !m_oPhoneBooks[m_iCurPBIndex].InUse)
			{
				m_iCurPBIndex = 0;
			}
			SwitchToPhonebook(m_iCurPBIndex);
			AutoHideReset();
		}

		/// <summary>Select phonebook</summary>
		//---------------------
		private void btnPB_Click(object sender, EventArgs e)
		{
			// A sender that is none of the five buttons keeps the current index and simply
			// switches to the current book again.
			if (sender.Equals(btnPB1))
			{
				m_iCurPBIndex = 0;
			}
			if (sender.Equals(btnPB2))
			{
				m_iCurPBIndex = 1;
			}
			if (sender.Equals(btnPB3))
			{
				m_iCurPBIndex = 2;
			}
			if (sender.Equals(btnPB4))
			{
				m_iCurPBIndex = 3;
			}
			if (sender.Equals(btnPB5))
			{
				m_iCurPBIndex = 4;
			}

			SwitchToPhonebook(m_iCurPBIndex);
			AutoHideReset();
		}

		/// <summary>Refresh a phonebook</summary>
		//---------------------
		private void btnPBRefresh_Click(object sender, EventArgs e)
		{
			RefreshPB(true, m_iCurPBIndex);
			AutoHideReset();
		}
		#endregion

		#region Label-events
		/// <summary>Clear number on click</summary>
		//---------------------
		private void lblNumber_Click(object sender, EventArgs e)
		{
			AutoHideReset();
			lblNumber.Text = null;
		}
		
		/// <summary>Set some controls state on change</summary>
		//---------------------
		private void lblNumber_TextChanged(object sender, EventArgs e)
		{
			// The plus key is enabled only while the number is empty, so '+' can only be the first
			// character.
			if (lblNumber.Text == "" || lblNumber.Text == null)
			{
				btnDialPlus.Enabled = true;
			}
			else
			{
				btnDialPlus.Enabled = false;
			}
		}
		#endregion

		#region List-events
		/// <summary>Display Name-related information</summary>
		//--------------------------------
		private void lstNames_SelectedIndexChanged(object sender, EventArgs e)
		{
			AutoHideReset();
			int curIndex = ((zControls.zListbox)sender).SelectedIndex;

			// A negative index means nothing is selected. In that case m_oCurEntry is cleared, and
			// tmrScroll_Tick then leaves the dial buttons as they are.
			if (curIndex >= 0)
			{
				m_oCurEntry = lstNames.SelectedItem;
				m_sCurName = m_oCurEntry.Text;

				// With m_fShowNumber set, the dial buttons show the numbers themselves as their
				// captions.
				if (m_fShowNumber)
				{
					btnDialMobile.Text = ((string[])m_oCurEntry.ItemObj)[0];
					btnDialWork.Text = ((string[])m_oCurEntry.ItemObj)[1];
					btnDialHome.Text = ((string[])m_oCurEntry.ItemObj)[2];
					btnDialOther.Text = ((string[])m_oCurEntry.ItemObj)[4];
					btnDialFax.Text = ((string[])m_oCurEntry.ItemObj)[3];
				}

				//Show buttons
				if (btnDialMobile.Visible)
				{
					btnDialMobile.Show();
				}
				if (btnDialWork.Visible)
				{
					btnDialWork.Show();
				}
				if (btnDialHome.Visible)
				{
					btnDialHome.Show();
				}
				if (btnDialOther.Visible)
				{
					btnDialOther.Show();
				}

				//Txts, e.g. CallTime
				pnlCallDateTime.Text = ((string[])m_oCurEntry.ItemObj)[6];
				// ItemObj slot 6 holds the call date and time text, and the panel is shown only
				// when that text is not empty.
				if (pnlCallDateTime.Text != "")
				{
					pnlCallDateTime.Show();
				}
				else
				{
					pnlCallDateTime.Hide();
				}
			}
			else
			{
				m_oCurEntry = null;
			}

			//Enable buttons after timer is fired
			tmrScroll.Stop();
			// Stopping and then starting restarts the interval, so fast scrolling updates the
			// buttons only once, after it pauses.
			tmrScroll.Start();
		}
		#endregion

		#region panel-events
		/// <summary>Resize name-list on show</summary>
		//------------------------
		private void pnlSMSCallInfo_VisibleChanged(object sender, EventArgs e)
		{
			// This handler is shared by the call-info and SMS-read panels and tells them apart by
			// Name. On show, the list height is saved, and with m_fResizePB the list is shortened
			// to end 10 pixels above the panel. On hide, the saved height is restored.
			if (((zControls.zPanel)sender).Visible)
			{
				m_lOrgNamesHeight = lstNames.Height;
				if (m_fResizePB)
				{
					//Enable if list doesnt fit entirely on screen!!
					lstNames.Height = ((zControls.zPanel)sender).Top - lstNames.Top - 10;
				}
				if (((zControls.zPanel)sender).Name == "pnlCallInfo")
				{
					//Load current caller photo, if exists
					try
					{
						// the photo of the call before is released
						Image oPhoto = ((Label)sender).Image;
						((Label)sender).Image = null;
						// The previous caller's photo is disposed before a new one loads, so its
						// bitmap and file are released.
						if (oPhoto != null)
						{
							oPhoto.Dispose();
						}
						// The photo is looked up as Photos/<caller name>.jpg under the startup
						// folder.
						string sFileName = Application.StartupPath + "/Photos/" + m_sCurCallerName + ".jpg";
						FileInfo fInfo = new FileInfo(sFileName);
						if (fInfo.Exists)
						{
							((Label)sender).Image = new Bitmap(sFileName);
						}
						else
						{
							WriteLog("Callers photo not found!");
						}
					}
					catch (Exception) 
					{
						((Label)sender).Image = null;
						WriteLog("Callers photo not found!");
					}
				}
				
				if (((zControls.zPanel)sender).Name == "pnlReadSMS")
				{
					this.EnableSMSButtons();
				}
			}
			else
			{
				//Restore Listbox-Height
				if (m_fResizePB)
				{
					lstNames.Height = m_lOrgNamesHeight;
				}
				lstNames.Focus();
			}
		}

		/// <summary>Paint background-image for SMS-read panel: Create table with attributes</summary>
		//---------------------
		private void pnlReadSMS_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_sSMSBackImg != null)
			{
				// The identity matrix with 0.3 in the alpha row draws the image at 30% opacity.
				// For example, an opaque pixel's alpha of 255 becomes about 77.
				float[][] ptsArray =
				{
					new float[] {1, 0, 0, 0, 0},
					new float[] {0, 1, 0, 0, 0},
					new float[] {0, 0, 1, 0, 0},
					new float[] {0, 0, 0, 0.3f, 0},
					new float[] {0, 0, 0, 0, 1}
				};
				System.Drawing.Imaging.ColorMatrix clrMatrix = new System.Drawing.Imaging.ColorMatrix(ptsArray);
				System.Drawing.Imaging.ImageAttributes imgAttributes = new System.Drawing.Imaging.ImageAttributes();
				imgAttributes.SetColorMatrix(clrMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
				Image oImageTest = null;
				try
				{
					// The image is loaded again on every paint and released once drawn. A file
					// that cannot be read is skipped, and no background is drawn.
					oImageTest = Image.FromFile(m_sSMSBackImg);
				}
				catch (Exception) 
				{
					//ignore
				}
				if (oImageTest != null)
				{
					// The image is stretched to fill the panel's client area.
					e.Graphics.DrawImage(oImageTest, pnlReadSMS.ClientRectangle, 0, 0, oImageTest.Width, oImageTest.Height, GraphicsUnit.Pixel, imgAttributes);
					oImageTest.Dispose();
				}
				imgAttributes.Dispose();
			}
		}

		#endregion

		//------------------ Misc functions ------------------

		/// <summary>Align SMS editbox with predef-sms list on panel resize</summary>
		//-------------------------
		private void pnlComposeSMS_Resize(object sender, EventArgs e)
		{
			// The edit box lies exactly over the predefined list. btnOK_Click uses txtSMS.Visible
			// to tell which of the two is in use.
			txtSMS.Top = lstPredefSMS.Top;
			txtSMS.Left = lstPredefSMS.Left;
			txtSMS.Width = lstPredefSMS.Width;
			txtSMS.Height = lstPredefSMS.Height;
		}

		/// <summary>Resize signal-quality bars</summary>
		//--------------------
		private void pnlQSResize()
		{
			try
			{
				// Six signal bars side by side with 3-pixel gaps. For example, a panel 120
				// wide gives bars 17 wide set 20 apart.
				int iWidth = (pnlQS.Width / 6) - 3;

				pnlSQ1.Width = iWidth;
				pnlSQ2.Width = iWidth;
				pnlSQ3.Width = iWidth;
				pnlSQ4.Width = iWidth;
				pnlSQ5.Width = iWidth;
				pnlSQ6.Width = iWidth;

				// Bars rise in sixths of the panel height, and each Top aligns its bottom edge.
				// For example, a panel 60 high gives 10, 20, 30, 40, 50 and 60. Integer division
				// means a height of 65 still gives 10 to 50, with the last bar at 65.
				pnlSQ1.Height = (pnlQS.Height / 6);
				pnlSQ2.Height = (pnlQS.Height / 6) * 2;
				pnlSQ3.Height = (pnlQS.Height / 6) * 3;
				pnlSQ4.Height = (pnlQS.Height / 6) * 4;
				pnlSQ5.Height = (pnlQS.Height / 6) * 5;
				pnlSQ6.Height = pnlQS.Height;

				pnlSQ1.Top = pnlQS.Height - pnlSQ1.Height;
				pnlSQ2.Top = pnlQS.Height - pnlSQ2.Height;
				pnlSQ3.Top = pnlQS.Height - pnlSQ3.Height;
				pnlSQ4.Top = pnlQS.Height - pnlSQ4.Height;
				pnlSQ5.Top = pnlQS.Height - pnlSQ5.Height;

				pnlSQ2.Left = pnlSQ1.Left + iWidth + 3;
				pnlSQ3.Left = pnlSQ2.Left + iWidth + 3;
				pnlSQ4.Left = pnlSQ3.Left + iWidth + 3;
				pnlSQ5.Left = pnlSQ4.Left + iWidth + 3;
				pnlSQ6.Left = pnlSQ5.Left + iWidth + 3;
			}
			catch (Exception) 
			{
				//ignore (e.g. on startup)
			}
		}

		/// <summary>Enable accept-button while the dialer is visible</summary>
		private void pnlDial_VisibleChanged(object sender, EventArgs e)
		{
			// The Accept button is usable only while the dialer is shown. Answering calls through
			// btnAccept_Click relies on the button being enabled elsewhere.
			if (pnlDial.Visible)
			{
				btnAccept.Enabled = true;
			}
			else
			{
				btnAccept.Enabled = false;
			}
		}


		//------------------ MenuItemHandling ------------------

		/// <summary>Handle Quit selection in Systray-menu</summary>
		//------------------------
		private void mnuQuit_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void mnuPopTray_Popup(object sender, EventArgs e)
		{
			// m_fTrayMenuOpen records whether the tray menu is currently open.
			m_fTrayMenuOpen = true;
		}

		private void mnuPopTray_Collapse(object sender, EventArgs e)
		{
			m_fTrayMenuOpen = false;
		}

		/// <summary>Start external configuration tool</summary>
		//------------------------
		private void mnuExtConfig_Click(object sender, EventArgs e)
		{
			// Any failure to start the configuration tool, such as it not being found, shows a
			// warning instead of an exception.
			try
			{
				ProcessStartInfo oPSI = new ProcessStartInfo();
				Process oProc = new Process();

				oPSI.FileName = "PhoneCtlConfig";
				oPSI.Arguments = "";
				oProc.StartInfo = oPSI;
				oProc.Start();
			}
			catch (Exception) 
			{
				MessageBox.Show(this, GetResString("strNoExtConfig"), m_sAppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>Force disconnect if server remains in communicating state</summary>
		//------------------------
		private void mnuForceDisc_Click(object sender, EventArgs e)
		{
			ForceDisconnect();
		}

		/// <summary>Do initial configuration</summary>
		//------------------------
		private void mnuConfig_Click(object sender, EventArgs e)
		{
			// Controls are rebuilt only when the configuration succeeds. The operator panel is
			// shown only when an operator name is known.
			if (DoInitialConfig())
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

		#region UserButtons
		/// <summary>Handle UI-events from user-buttons</summary>
		private void btnUsr_Click(object sender, System.EventArgs e)
		{
			string[] sParts;
			string sTag = (string)((zControls.zButton)sender).Tag;

			if (sTag != null)
			{
				// The Tag has the form kind::value. Splitting on the colon characters breaks the
				// value at every colon. For example, "script::a:b" gives "script", "", "a", "b",
				// so the value is rebuilt below. A tag with a single colon gives only two parts
				// and is ignored.
				sParts = sTag.Split("::".ToCharArray());
				if (sParts.Length > 2)
				{
					// the value is all after "::", colons included (Bluetooth addresses)
					sParts[2] = sTag.Substring(sTag.IndexOf("::") + 2);
					// The kind is matched without regard to case, and unknown kinds do nothing.
					switch (sParts[0].ToLower()) 
					{
						case "script":
							//Generic one-commandline script
							DoUserScript(sParts[2]);
							break;

						case "atcommand":
							DoUserCommand(sParts[2]);
							break;

						case "func":
							// Phonebook functions set the button to repeat its click action.
							if (sParts[2].ToLower().IndexOf("phonebook") > -1)
							{
								((zControls.zButton)sender).RepeatOnClick = true;
							}
							DoUserFunction(sParts[2].Trim());
							break;

						default:
							break;
					}
				}
			}
		}
		#endregion

		#region Event-Redirectors
		/// <summary>Redirect to force select-event on list</summary>
		//----------------------------
		private void lstNames_Enter(object sender, EventArgs e)
		{
			//force select-event for entry in list when it gets focus after hiding panels
			lstNames.SelectedIndex = lstNames.SelectedIndex;
		}

		/// <summary>Toggle key-lock</summary>
		//------------------------------
		private void pnlKeymap_Click(object sender, EventArgs e)
		{
			ToggleRemoteKeyLocking();
		}
		//------------------------------
		private void pnlHeadset_Click(object sender, EventArgs e)
		{
		}
		#endregion

		#region Remote-Client-Events
		/// <summary>New client has connected; send header with program-version and battery-data</summary>
		private void m_oRemote_ClientConnected(object sender, ClientConnectedArgs e)
		{
			// The header's {0} receives the program version followed by the battery and signal
			// elements. For example, a battery level of 80, a signal strength of 20 and 4 bars
			// give BatteryStatus value="80" and SignalQuality value="20" bars="4".
			string sData = String.Format(m_cREMOTEHEADER, Application.ProductVersion + 
				String.Format("<BatteryStatus value=\"{0}\" /><SignalQuality value=\"{1}\" bars=\"{2}\"/>", m_iBatteryLevel, m_iSignalStrength, m_iSignalBars));
			e.Client.Send(sData);
			// raised on a socket thread: repaint on the window's own thread
			if (IsHandleCreated) BeginInvoke(new MethodInvoker(Invalidate));
		}

		/// <summary>Client has disconnected</summary>
		private void m_oRemote_ClientDisconnected(object sender, ClientConnectedArgs e)
		{
			// BeginInvoke needs a window handle, so the repaint is skipped once the handle is
			// gone.
			if (IsHandleCreated) BeginInvoke(new MethodInvoker(Invalidate));
		}
		#endregion
	}
	#endregion
}
