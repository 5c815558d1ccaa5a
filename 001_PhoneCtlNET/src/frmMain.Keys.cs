/*
 * Handles what the phone reports on its own and the actions its keys trigger, all as members of
 * the main form. Indication lines and key lines are taken out of the shared receive buffer
 * m_sRecvBuffer. Indications update the battery, signal, charger and call state. Key events go
 * through the XML key mapping to window messages, synthesized keystrokes or mouse input, sounds,
 * programs or map switches. Multi-press keys share m_sLastKeystroke, m_iKeystrokeCnt,
 * m_oTmrKeystroke and m_oKeyState with the KeyStroke timer callback. The remaining helpers send AT
 * commands for locking, keypad text, registration, PIN entry and the signal and battery queries.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Security;
using System.Xml;
using System.Net.Sockets;

using Microsoft.DirectX;
using Microsoft.DirectX.DirectSound;

using Xheo.Licensing;
using zControls;
using Win32;



namespace PhoneCtl.NET {
	public partial class frmMain : Form {

		private void ReadIncomingSMS(object pi_oState)	{
			// the timer calls on a thread of its own; the SMS panel and the port are the UI thread's
			if (InvokeRequired) {
				BeginInvoke(new TimerCallback(ReadIncomingSMS), pi_oState);
				return;
			}
			TimerIncomingSMS	state = (TimerIncomingSMS)pi_oState;
			// The timer is disposed only on the success path; a failed read just writes a log
			// entry.
			if (ReadSMS(state.MessageStore, state.Index)) {
				SendToFront();
				if (!pnlReadSMS.Visible)
					ShowSMSPanel();
				else
					SetCurrentMessage();

				if (m_oSndBufferSMS != null) {
					// stop whatever is playing
					StopMusic();

					// The buffer is played from offset 0. The first 100 ms sleep lets PlayPosition
					// move away from 0 before the loop tests it; without it the loop could end at
					// once. DoEvents keeps the form pumping messages while it waits.
					m_oSndBufferSMS.Play(0, BufferPlayFlags.Default);
					Thread.Sleep(100);
					while (m_oSndBufferSMS.PlayPosition != 0) {
						Thread.Sleep(100);
						System.Windows.Forms.Application.DoEvents();
					}
					// wait a little longer ...
					Thread.Sleep(200);

					// restart whatever was playing

					if (!IsInCall()) {
						// IsInCall also updates the buttons, sends an InCall remote event and may
						// switch the headset, so calling it here has side effects beyond the test.
						RestartMusic();
					}
				}
				else if (m_sMediaPlayerName == m_cMEEDIO) {
					// Without an SMS sound buffer, a Meedio player is told to jump to its own page
					// instead.
					SendToMeedio("system.jump", "target|goto-PhoCo");
				}
				m_oTmrIncomingSMS.Dispose();
				m_oTmrIncomingSMS = null;

				// Every field of the stored message at m_iLastSMSIndex is escaped, so quotes,
				// ampersands or angle brackets in a name or text cannot break the XML event.
				SendRemoteEvent(String.Format("<IncomingSMS name=\"{0}\" number=\"{1}\" date=\"{2}\" time=\"{3}\">{4}</IncomingSMS>",
					SecurityElement.Escape(((SMS)(m_oAllSMS[m_iLastSMSIndex])).Name),
					SecurityElement.Escape(((SMS)(m_oAllSMS[m_iLastSMSIndex])).Number),
					SecurityElement.Escape(((SMS)(m_oAllSMS[m_iLastSMSIndex])).Date),
					SecurityElement.Escape(((SMS)(m_oAllSMS[m_iLastSMSIndex])).Time),
					SecurityElement.Escape(((SMS)(m_oAllSMS[m_iLastSMSIndex])).Message)
				));
			}
			else {
				WriteLog("SMS indication error: " + state.MessageStore + " - " + state.Index);
			}
		}

		private void HandleIncomingInd()	{
			int iBatt, iQual;
			string[] result;
			// The loop ends only once m_sRecvBuffer no longer holds the indicator prefix. Each
			// pass therefore has to take one indication out of the buffer through GetStringAfter.
			while (m_sRecvBuffer.IndexOf(m_sCIEV + ": ") > -1) {
				string allResult = GetStringAfter(m_sEOL + m_sCIEV + ": ", true);
				if (allResult != null) {
					result = allResult.Split(',');
					if (result.Length > 0) {
						// The first field is the indicator number and the second its value.
						// Int32.Parse throws on a non-numeric field, and nothing in this method
						// catches it.
						switch (Int32.Parse(result[0])) {
							case 1:
								// "bfrm"	Battery charge level indicator
								//			0	Battery is exhausted, or phone is going to power off
								//			1-7	Battery charge level*, 7 is fully charged
								iBatt = Int32.Parse(result[1]) * 100 / 7;
								// The 0..7 level becomes a percentage by integer division; level 5
								// gives 500/7 = 71 and level 7 gives 100. The charger state last
								// stored by indicator 4 is passed with it.
								ApplyBatteryStatus(m_iChargerConn, iBatt);
								break;
							case 2:
								// "iwlvl"	Used signal strength indicator
								//			0	Less than or equal to 1 bar
								//			1	2 bars
								//			2	3 bars
								//			3	4 bars
								//			4	5 bars or greater
								iQual = (int)(Int32.Parse(result[1]) * 6.6);
								// The 0..4 bar value is scaled and truncated; 4 gives 26.4, so 26,
								// and 2 gives 13. SetSignalQuality passes the raw first field of
								// its reply to the same method.
								ApplySignalQuality(iQual);
								break;
							case 4:
								// "bchav"	Battery charging indicator
								//			0	Charger off or phone doesn't matter
								//			1	Charger not connected
								//			2	Charger connected
								//			3	Disconnected because of a charging error
								m_iChargerConn = Int32.Parse(result[1]);
								// Only stored here; it takes effect with the next battery
								// indication.
								break;
							case 8:
								// "call" Call indicator
								//			0	No call in progress
								//			1	One or more call in progress
									//			2	Call hold
								//			3	No call in progress (actual display state* -
								//				all calls are terminated)
								//			4	Call hold (actual display state* - all calls are
								//				terminated)
								if (Int32.Parse(result[1]) == 1) {
									// Only value 1 counts as a call; hold states 2 to 4 and the
									// ended states all clear the flag.
									m_fIsInCall = true;
									SetCallInfo("\n" + m_sCurCallerName);
								}
								else {
									m_fIsInCall = false;
								}
								// Called for its side effects on buttons, remote events and the
								// headset; the return value is unused.
								IsInCall();
								break;
							case 9:
								// "roam"	Roaming indicator on this network
								//			0	None
								//			1	Home network, no roaming

								//			2	Roaming
								// Not used for now
								break;
							case 10:
								// "smsfull" Maximum number of SMS messages reached
								//			0	No SMS full notification (default)
								//			1	All the slots for SMS messages are full
								// Not used for now
								break;
							case 11:
								// "rssi"	Current gsmBscRxLevel (for example, average of received signal levels of watched GSM channels)
								//Integer representing the current received signal strength of the
								//idle/camping cell considering both traffic and control channels, using the
								//following mapping:
								//									0=-109 dBm or less
								//									1 =-107 dBm
								//									2=-105 dBm
								//									3=-103 dBm
								//									4= -101 dBm
								//									5= -99 dBm
								//									6 = -97 dBm
								//									7= -95 dBm
								//									8 = -93 dBm
								//									9 = -91 dBm
								//									10 =-89 dBm
								//									11 = -87 dBm
								//									12 = -85 dBm
								//									13 = -83 dBm
								//									14 = -81 dBm
								//									15 = -79 to -53 dBm
								//									-51 dBm or greater
								// Not used for now
								break;
						}
					}
				}
			}
			// The flag is cleared once every queued indication has been taken.
			m_fGotData = false;
		}

		private void HandleIncomingKey()	{
			string[] result;
			while (m_sRecvBuffer.IndexOf(m_sCKEV + ": ") > -1) {
				string allResult = GetStringAfter(m_sEOL + m_sCKEV + ": ", true);
				// Key lines are still taken from the buffer while a call is active or the phone
				// rings, but they are ignored.
				if (allResult != null  &&  !m_fIsInCall  &&  !m_fIsRinging) {
					result = allResult.Split(',');
					if (result.Length > 0) {
						// found one!
						bool pressed = (result[1].StartsWith("1")  ?  true  :  false);
						if (!m_fDontHandleKeys) {
							if (pressed) {
								// only check for simultaneous keys if key was pressed, not released!
								if (m_oTmrHideTooltip != null) {
									// Any press pushes back the hiding of the multi-press tooltip
									// by a full m_iKeystrokeTimeout.
									m_oTmrHideTooltip.Change(m_iKeystrokeTimeout, -1);
								}
								// A different key pressed while a multi-press sequence is pending
								// sends the pending keystroke at once, here, before the new key is
								// handled; its timer is stopped.
								if (m_sLastKeystroke != null  &&  m_sLastKeystroke != result[0]  &&  m_oTmrKeystroke != null) {
									m_oTmrKeystroke.Dispose();
									KeyStroke(m_oKeyState);
								}
								// A repeated key advances the index into the character list
								// DoKeypad uses. After the flush above, m_sLastKeystroke is null,
								// so the new key starts again at 0.
								if (m_sLastKeystroke != null  &&  m_sLastKeystroke == result[0]) {
									m_iKeystrokeCnt++;
								}
								else {
									m_iKeystrokeCnt = 0;
								}
							}
							// HandleKeyCmd runs on both press and release. m_sLastKeystroke is
							// updated only afterwards, so DoKeypad still sees the previous key
							// when it checks for a repeat.
							HandleKeyCmd(result[0], pressed);
							if (pressed) {
								m_sLastKeystroke = result[0];
							}
						}
						// The remote event is sent even when m_fDontHandleKeys blocks local
						// handling; only the remote key lock stops it.
						if (!m_fRemoteKeysLocked) {
							SendRemoteEvent(String.Format("<RemoteKey key=\"{0}\" state=\"{1}\"/>",
								result[0],
								(pressed  ?  "pressed"  :  "released")
							));
						}
					}
				}
			}
			m_fGotData = false;
		}

		private void HandleKeyCmd(string pi_sKey, bool pi_fPressed)	{
			if (m_oXMLKeyCfg == null) {
				// nothing to do
				return;
			}
			// Quotes are stripped so the key compares equal to the plain ids GetKeyDef returns.
			pi_sKey = pi_sKey.Replace("\"", "");
			pi_sKey = pi_sKey.Replace("'", "");

			if (pi_sKey == "*") {
				if (pi_fPressed) {
					m_lAsteriskPressed = DateTime.Now.Ticks;
				}
				else {
					long lHeld = DateTime.Now.Ticks - m_lAsteriskPressed;
					// Ticks are 100 ns each. A release 2.5 s after the press gives 25,000,000
					// ticks, or 2500 ms, which is over 2000 and toggles the lock. This runs before
					// the lock check, so a long "*" can also unlock.
					if ((lHeld / TimeSpan.TicksPerMillisecond) > 2000) {
						ToggleRemoteKeyLocking();
					}
				}
			}
			if (m_fRemoteKeysLocked) {
				WriteLog("Keys are locked!");
				return;
			}

			zTools		Tools = new zTools();
			// Each KeyMapping/Key node names a key id. GetKeyDef turns that id into the code the
			// phone reports, so the mapping file and the phone codes are kept apart.
			XmlNodeList	lst = m_oXMLKeyCfg.SelectNodes("descendant::KeyMapping/Key");
			if (lst.Count > 0) {
				string sState		= null;
				string	sAction		= null;
				string	sCmd		= null;
				string	sWin		= null;
				string	sProc		= null;
				string	sDesc		= null;
				string	sId			= null;
				string	sArgs		= null;
				foreach (XmlNode node in lst) {
					// All values are reset for each node so every mapping is read on its own.
					sId = sState = sAction = sCmd = sWin = sProc = sDesc = sArgs = null;
					Tools.ApplySetting(node.Attributes.GetNamedItem("id"), ref sId);
					if (GetKeyDef(sId, Tools).Equals(pi_sKey)) {
						Tools.ApplySetting(node.Attributes.GetNamedItem("state"), ref sState);
						Tools.ApplySetting(node.Attributes.GetNamedItem("windowCaption"), ref sWin);
						Tools.ApplySetting(node.Attributes.GetNamedItem("processName"), ref sProc);
						Tools.ApplySetting(node.Attributes.GetNamedItem("action"), ref sAction);
						Tools.ApplySetting(node.Attributes.GetNamedItem("command"), ref sCmd);
						Tools.ApplySetting(node.Attributes.GetNamedItem("description"), ref sDesc);
						Tools.ApplySetting(node.Attributes.GetNamedItem("args"), ref sArgs);

						sState = sState.ToLower();
						// "always" fires on both press and release. A node whose state does not
						// fit is skipped, so one key can have separate onpress and onrelease
						// mappings.
						if (
							(sState.Equals("onpress")	&&  pi_fPressed  ==  true)	||
							(sState.Equals("onrelease")	&&  pi_fPressed  ==  false)	||
							(sState.Equals("always"))
						) {
							sAction = sAction.ToLower();
							// The first node whose key, state and known action all match runs and
							// ends the search. A node with an unknown action lets later nodes be
							// tried.
							if (sAction.Equals("send")	||	sAction.Equals("post")) {
								DoSendPost(sWin, sProc, sAction, sCmd, sDesc);
								break;
							}
							if (sAction.Equals("key")	||	sAction.Equals("keypad")) {
								DoKeypad(pi_fPressed, sState, sWin, sProc, sAction, sCmd, sDesc, pi_sKey);
								break;
							}
							if (sAction.Equals("mouse")) {
								DoMouse(pi_fPressed, sCmd);
								break;
							}
							if (sAction.Equals("say")) {
								DoSay(sCmd);
								break;
							}
							if (sAction.Equals("play")) {
								DoPlay(sCmd);
								break;
							}
							if (sAction.Equals("run")) {
								DoRun(sCmd, sArgs);
								break;
							}
							if (sAction.Equals("switch")) {
								DoSwitchMap(sCmd, sDesc);
								break;
							}
						}
					}
				}
			}
		}

		private void DoPlay(string pi_sCmd) {
			// The file named in the command is assigned to the key sound buffer, which is played
			// from the start without waiting for it to end.
			AssignSoundFile(pi_sCmd, SoundType.SndOnKey);
			if (m_oSndBufferKey != null) {
				m_oSndBufferKey.Play(0, BufferPlayFlags.Default);
			}
		}

		private void DoRun(string pi_sCmd, string pi_sArgs) {
			try {
				// The started process is not kept; a failure to start, such as a missing file, is
				// only logged.
				ProcessStartInfo info = new ProcessStartInfo();
				Process process = new Process();

				info.FileName = pi_sCmd;
				info.Arguments = pi_sArgs;
				process.StartInfo = info;
				process.Start();
			}
			catch (Exception ex) {
				WriteLog("Exception in DoRun: " + ex.ToString());
			}
		}

		private void DoSendPost(string pi_sWin, string pi_sProc, string pi_sAction, string pi_sCmd, string pi_sDesc) {
			string		sProc = null;
			string		sWin = null;
			TimerHideState	stateInfo = new TimerHideState(pnlInfo);
			if (pi_sProc != null) {
				sProc = pi_sProc.Trim();
			}
			if (pi_sWin != null) {
				sWin = pi_sWin.Trim();
			}
			if (sWin != null  ||  sProc != null) {
				// The command has the form WMsg;WParam;LParam, each part read through ConvertVal,
				// and parts left out stay 0. For example "0x10;5" gives message 16, wParam 5 and
				// lParam 0.
				string [] cmdPart = pi_sCmd.Split(';');
				uint uWmsg	= 0;
				uint uWParam= 0;
				uint uLParam= 0;
				IntPtr hwnd = System.IntPtr.Zero;
				// cmd syntax: WMsg;WParam;LParam
				try {
					// String.Split returns at least one element, so cmdPart[0] always exists.
					if (cmdPart.Length >= 0) {
						uWmsg = ConvertVal(cmdPart[0]);
					}
					if (cmdPart.Length > 1) {
						uWParam = ConvertVal(cmdPart[1]);
					}
					if (cmdPart.Length > 2) {
						uLParam = ConvertVal(cmdPart[2]);
					}
					// The "[desktop]" caption, in any letter case, targets the desktop window
					// instead of a process.
					if (sWin != null  &&  sWin.ToLower().Equals("[desktop]")) {
						// special case to send messages to desktop
						hwnd = User32.GetDesktopWindow();
					}
					else {
						// The window is looked up by process name and caption first. If that
						// fails, the process name value is tried as a window class.
						hwnd = FindProcessByName(sProc, sWin);
						if (hwnd == System.IntPtr.Zero  &&  sProc != null) {
							hwnd = FindProcessByClass(sProc);
						}
					}
					if (hwnd != System.IntPtr.Zero) {
						// SendMessage waits until the target has handled the message; "post"
						// queues it with PostMessage and returns at once.
						if (pi_sAction.ToLower().Equals("send")) {
							User32.SendMessage(hwnd, (UIntPtr)uWmsg, (UIntPtr)uWParam, (UIntPtr)uLParam);
						}
						else {
							User32.PostMessage(hwnd, (UIntPtr)uWmsg, (UIntPtr)uWParam, (UIntPtr)uLParam);
						}
						WriteLog(String.Format("Sent message '{0}' to \"{1}\"", pi_sDesc, (sWin == null ?  sProc  :  sWin)));
						// The panel text is shown only for a non-empty description. The HidePanel
						// timer below is started after m_iHidePanelTimeout ms in every case where
						// a window was found.
						if (pi_sDesc != null) {
							if (pi_sDesc != "") {
								pnlInfo.Text = pi_sDesc;
								pnlInfo.Show();
							}
						}
						// this will erase it anyway
						stateInfo.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(HidePanel), stateInfo, m_iHidePanelTimeout, 0);
					}
					else {
						WriteLog(String.Format("Target app not found: \"{0}\"", (sWin == null ?  sProc  :  sWin)));
					}
				}
				catch (Exception e) {
					// Any parse or call failure is logged under the HandleKeyCmd label.
					WriteLog("Exception in HandleKeyCmd::SendMessage: " + e.ToString());
				}
			}
		}

		private void DoKeypad(
			bool		pi_fPressed,
			string		pi_sState,
			string		pi_sWin,
			string		pi_sProc,
			string		pi_sAction,
			string		pi_sCmd,
			string		pi_sDesc,
			string		pi_sKey
		) {
			// key can be <val>, <val>;<val>;...;<val>
			// or <single char>|<single char>|...|<single char>
			string[]	sVal = pi_sCmd.Split(',');
			// Both splits are always made; which one is used depends on whether the command holds
			// "|".
			string[]	sChars = pi_sCmd.Split('|');
			short		iVK = 0;
			IntPtr		hwnd = System.IntPtr.Zero;
			if (pi_sProc != null  ||  pi_sWin != null) {
				hwnd = FindProcessByName(pi_sProc, pi_sWin);
				if (hwnd == System.IntPtr.Zero  &&  pi_sProc != null) {
					hwnd = FindProcessByClass(pi_sProc);
				}
			}
			// The target window is brought to the foreground first so the synthesized input
			// reaches it.
			if (hwnd != System.IntPtr.Zero) {
				// found process or window -> activate window
				User32.SetForegroundWindow(hwnd);
			}
			// On a press HandleIncomingKey has already set the count to 0 or more. After KeyStroke
			// has fired the count is -1, and then the comma branch runs instead.
			if (pi_sCmd.IndexOf("|") > -1  &&  sChars.Length > 0  &&  m_iKeystrokeCnt > -1) {
				// "|" indicates multi press! Do not handle on release state!
				if (pi_fPressed) {
					// The index wraps around; with "a|b|c" the fourth press gives count 3, which
					// is reset to 0 and selects "a" again.
					if (m_iKeystrokeCnt >= sChars.Length) {
						m_iKeystrokeCnt = 0;
					}
					if (m_fUseTooltip) {
						ShowTooltip(pi_sCmd.Replace("|", ""));
					}
					// Pressing the same key again cancels the pending timer so only the newly
					// selected character is sent after the timeout. The last key is kept as the
					// phone reported it, pi_sKey without its quotes.
					if (m_oTmrKeystroke != null  &&  m_sLastKeystroke != null  &&  m_sLastKeystroke.Replace("\"", "").Replace("'", "") == pi_sKey) {
						m_oTmrKeystroke.Dispose();
						m_oTmrKeystroke = null;
					}

					// VkKeyScan puts the virtual key in the low byte and the shift, control and
					// alt state in the high byte, which SendKey later splits apart.
					char[]	vk = sChars[m_iKeystrokeCnt].ToCharArray();
					m_oKeyState.VirtKey = User.VkKeyScan((byte)vk[0]);

					// This is a one-shot timer. m_oKeyState is shared and overwritten on every
					// press, so only the character selected last is sent when the timeout expires.
					m_oTmrKeystroke = new System.Threading.Timer(new System.Threading.TimerCallback(KeyStroke), m_oKeyState, m_iKeystrokeTimeout, -1);
					m_oKeyState.Timer = m_oTmrKeystroke;
				}
			}
			else {
				// Each comma-separated entry is either one character read through VkKeyScan, a "-"
				// prefix followed by a name, which forces a key-up, or a name looked up through
				// m_oKeyHelper.
				foreach(string key in sVal) {
					bool	keyUp			= false;

					if (key.Length == 1) {
						char[]	vk	= key.ToCharArray();
						iVK = User.VkKeyScan((byte)vk[0]);
					}
					else if (key.StartsWith("-")) {
						iVK = m_oKeyHelper.GetCodeFromName(key.Substring(1));
						keyUp = true;
					}
					else {
						iVK = m_oKeyHelper.GetCodeFromName(key);
					}
					// The key-up flag is used for an onrelease mapping on release or for a "-"
					// entry; otherwise a key-down is sent. Modifiers are not released afterwards
					// here.
					SendKey(iVK, ((pi_sState.ToLower().Equals("onrelease")  &&  pi_fPressed  ==  false)  ||  keyUp  ?  User.KEYEVENTF_KEYUP  :  0), false);
				}
			}
		}

		private void DoMouse(bool pi_fPressed, string pi_sCmd) {
			TimerMouseState	tms = new TimerMouseState();
			int	uiMouseFlags = 0;
			tms.Direction = MouseDirection.None;
			// The four directions run a repeating move timer. The two clicks send a button down on
			// press and a button up on release. Any other command does nothing.
			switch (pi_sCmd.ToLower()) {
				case "up":
					tms.Direction = MouseDirection.Up;
					break;
				case "down":
					tms.Direction = MouseDirection.Down;
					break;
				case "left":
					tms.Direction = MouseDirection.Left;
					break;
				case "right":
					tms.Direction = MouseDirection.Right;
					break;
				case "lclick":
					uiMouseFlags = (pi_fPressed  ?  User.MOUSEEVENTF_LEFTDOWN  :  User.MOUSEEVENTF_LEFTUP);
					break;
				case "rclick":
					uiMouseFlags = (pi_fPressed  ?  User.MOUSEEVENTF_RIGHTDOWN  :  User.MOUSEEVENTF_RIGHTUP);
					break;
			}
			if (tms.Direction == MouseDirection.None) {
				if (uiMouseFlags != 0) {
					User32.MINPUT	mi = new User32.MINPUT();
					mi.type			= User.INPUT_MOUSE;
					mi.mi.dx		= 0;
					mi.mi.dy		= 0;
					mi.mi.dwFlags	= uiMouseFlags;
					mi.mi.mouseData	= 0;
					mi.mi.time		= 0;
					mi.mi.dwExtraInfo = 0;
					// One mouse event is sent with zero offsets and no move flag, so it acts at
					// the current cursor position.
					User32.SendInput(1, ref mi, Marshal.SizeOf(mi));
				}
			}
			else {
				// move mouse repeatedly
				if (!pi_fPressed) {
					// stop timer!
					tms.Direction = MouseDirection.None;
					// A release stops the timer and resets the step to 1, so the next move starts
					// slowly again.
					m_oTmrMouseMove.Dispose();
					m_oTmrMouseMove = null;
					m_iMouseStep = 1;
				}
				else {
					// The timer fires first after m_iMouseMoveTimeout ms and then repeats at that
					// interval until the release.
					m_oTmrMouseMove = new System.Threading.Timer(new System.Threading.TimerCallback(MoveMouse), tms, m_iMouseMoveTimeout, m_iMouseMoveTimeout);
				}
				tms.Timer = m_oTmrMouseMove;
			}
		}

		private void ShowTooltip(string pi_sText) {
			// The text is set and the window shown only when the tooltip is hidden or the
			// character list changed. Otherwise only the highlighted index moves to the current
			// choice. Focus is then given back to the main form.
			if (!m_oTooltip.Visible  ||  pi_sText != m_oTooltip.Text) {
				m_oTooltip.Text = pi_sText;
				m_oTooltip.SelectedIndex = m_iKeystrokeCnt;
				if (!m_oTooltip.Visible) {
					m_oTooltip.Show();
				}
				Focus();
			}
			else {
				m_oTooltip.SelectedIndex = m_iKeystrokeCnt;
			}
		}

		private void SendKey(short pi_iVK, int pi_iFlags, bool pi_fResetShift) {
			// The values 0 and -1 are skipped; VkKeyScan returns -1 for a character with no key.
			if (pi_iVK != 0  &&  pi_iVK != -1) {
				User32.KINPUT	ki = new User32.KINPUT();
				ki.type = User.INPUT_KEYBOARD;
				ki.mi.dwExtraInfo	= 0;
				ki.mi.dwFlags		= pi_iFlags;
				ki.mi.time			= 0;

				// The modifier bits of the high byte are sent first with the same flags. For
				// example 0x0141 sends SHIFT and then virtual key 0x41.
				if ((pi_iVK & 0x0100) > 0) {
					// SHIFT
					ki.mi.wVk = User.VK_SHIFT;
					User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
				}
				if ((pi_iVK & 0x0200) > 0) {
					// CTRL
					ki.mi.wVk = User.VK_CONTROL;
					User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
				}
				if ((pi_iVK & 0x0400) > 0) {
					// ALT
					ki.mi.wVk = User.VK_ALT;
					User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
				}

				// Now the real key: the virtual key in the low byte, without the shift state
				ki.mi.wVk = (short)(pi_iVK & 0xFF);
				User32.SendInput(1, ref ki, Marshal.SizeOf(ki));

				// Only the modifiers get a key-up here. KeyStroke passes true, while the comma
				// path in DoKeypad passes false.
				if (pi_fResetShift) {
					ki.mi.dwFlags		= User.KEYEVENTF_KEYUP;
					if ((pi_iVK & 0x0100) > 0) {
						// SHIFT
						ki.mi.wVk = User.VK_SHIFT;
						User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
					}
					if ((pi_iVK & 0x0200) > 0) {
						// CTRL
						ki.mi.wVk = User.VK_CONTROL;
						User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
					}
					if ((pi_iVK & 0x0400) > 0) {
						// ALT
						ki.mi.wVk = User.VK_ALT;
						User32.SendInput(1, ref ki, Marshal.SizeOf(ki));
					}
				}
			}
		}

		private string GetKeyDef(string pi_sId, zTools pi_oTools) {
			string sVal = "";
			XmlNode node = null;
			try {
				// The id is looked up under the Communication node picked by m_sCommRoot. Any
				// exception leaves the empty string as the result, which matches no reported key.
				node = m_oXMLCfg.SelectSingleNode(String.Format("descendant::Communication{0}/Keys/Key[@id='{1}']", m_sCommRoot , pi_sId));
				pi_oTools.ApplySetting(node, ref sVal);
			}
			catch (Exception) {
			}
			return sVal;
		}

		// all timer call backs
		//---------------------
		private void HidePanel(object pi_oState) {
			((TimerHideState)pi_oState).Panel.Hide();
			((TimerHideState)pi_oState).Timer.Dispose();
			((TimerHideState)pi_oState).Timer = null;
		}

		/// <summary>
		/// This runs on a timer thread when the multi-press timeout expires, or directly from
		/// HandleIncomingKey when a different key interrupts. Setting the count to -1 and the last
		/// key to null makes the next press start a new sequence. Exceptions are swallowed.
		/// </summary>
		private void KeyStroke(object pi_oState) {
			try {
				if (m_oTmrHideTooltip == null) {
					m_oTmrHideTooltip = new System.Threading.Timer(new System.Threading.TimerCallback(HideToolTip), null, m_iKeystrokeTimeout, -1);
				}
				else {
					m_oTmrHideTooltip.Change(m_iKeystrokeTimeout, -1);
				}
				SendKey(((TimerKeyState)pi_oState).VirtKey, 0, true);
				m_sLastKeystroke = null;
				m_iKeystrokeCnt = -1;
				((TimerKeyState)pi_oState).Timer.Dispose();
				m_oTmrKeystroke	= null;				
			}
			catch (Exception) {
			}
		}

		private void HideToolTip(object pi_oState) {
			// the tooltip is gone once the window has closed
			frmTooltip oTooltip = m_oTooltip;
			// The field is read once into a local, and Hide is marshalled to the UI thread because
			// this runs as a timer callback.
			if (oTooltip != null) {
				BeginInvoke(new MethodInvoker(oTooltip.Hide));
			}
			if (m_oTmrHideTooltip != null) {
				m_oTmrHideTooltip.Dispose();
				m_oTmrHideTooltip = null;
			}
		}

		private void MoveMouse(object pi_oState) {
			try {
				User32.POINT	p = new User32.POINT();
				// Screen y grows downward, so Up subtracts from it.
				User32.GetCursorPos(ref p);
				if (((TimerMouseState)pi_oState).Direction.Equals(MouseDirection.Up)) {
					p.y = p.y - m_iMouseStep;
				}
				if (((TimerMouseState)pi_oState).Direction.Equals(MouseDirection.Down)) {
					p.y = p.y + m_iMouseStep;
				}
				if (((TimerMouseState)pi_oState).Direction.Equals(MouseDirection.Left)) {
					p.x = p.x - m_iMouseStep;
				}
				if (((TimerMouseState)pi_oState).Direction.Equals(MouseDirection.Right)) {
					p.x = p.x + m_iMouseStep;
				}
				User32.SetCursorPos(p.x, p.y);

				((TimerMouseState)pi_oState).Counter++;
				// Every m_iMouseStepWidth ticks the step grows by one pixel. With width 5, ticks 1
				// to 5 move 1 px, ticks 6 to 10 move 2 px, and so on. A width of 0 throws and is
				// swallowed.
				if (((TimerMouseState)pi_oState).Counter % m_iMouseStepWidth == 0) {
					m_iMouseStep++;
				}
			}
			catch (Exception) {
			}
		}

		private void HideMsgBox(object pi_oState) {
			// The timer is re-armed until HideCall reports success.
			if (HideCall()) {
				m_oTmrHideMsgBox.Dispose();
				m_oTmrHideMsgBox = null;
			}
			else {
				m_oTmrHideMsgBox.Change(m_iHideMsgBoxTimeout, -1);
			}
		}

		private void QuitOnRemote(object pi_oState) {
			// Nothing happens until the quit flag is set. Errors while stopping the remote are
			// ignored, and the reference is cleared in either case.
			if (m_fQuitOnRemote) {
				m_oTmrQuitRemote.Dispose();
				m_oTmrQuitRemote = null;
				try {
					m_oRemote.Stop();
				}
				catch (Exception) {
				}
				finally {
					m_oRemote = null;
				}

				// Close is posted so the form closes on its own UI thread.
				BeginInvoke(new MethodInvoker(Close));
			}
		}

		private void RingingTimeout(object pi_oState) {
			// This runs on a timer thread. Clearing m_fIsRinging lets HandleIncomingKey handle
			// phone keys again.
			m_oTmrRinging.Dispose();
			m_oTmrRinging = null;
			m_fIsRinging = false;

			// no HangUp because otherwise the ring tone would start again.
			// the ringing tone stops, but the call is still considered ongoing!
			m_fHandlingIncomingCall = false;
		}

		private void IncomingCallTimeout(object pi_oState) {
			// The one-shot timer is released before HandleIncomingCall runs, still on the timer
			// thread.
			m_oTmrIncomingCall.Dispose();
			m_oTmrIncomingCall = null;

			HandleIncomingCall();
		}

		private void COMTimeout(object pi_oState) {
			// The flag is set even when the timer was already disposed elsewhere.
			if (m_oTmrCOMTimeout != null) {
				m_oTmrCOMTimeout.Dispose();
				m_oTmrCOMTimeout = null;
			}
			m_fTimedOut = true;
		}

		private void ReConnect(object pi_oState) {
			// Invoke waits until ReInitPhone has finished on the UI thread, so the port and init
			// state tested next are current.
			Invoke(new DelegateReInitPhone(this.ReInitPhone), pi_oState);
			if (comMain.PortOpen  &&  m_fInitDone) {
				m_oTmrReconnect.Dispose();
				m_oTmrReconnect = null;
				if (m_oTmrSignalFlash != null) {
					m_oTmrSignalFlash.Dispose();
					m_oTmrSignalFlash = null;
				}
				// On success the flashing stops and the quality panel is left visible, whatever
				// state the flash left it in.
				pnlQS.Visible = true;
			}
			else {
				// not successful, try again
				m_oTmrReconnect.Change(m_iReconnectTimeout, -1);
			}
		}

		private void SignalFlash(object pi_oState) {
			pnlQS.Visible = ! pnlQS.Visible;
			AutoHideReset();
		}

		private uint ConvertVal(string pi_sValue) {
			// allow for hex, decimal or character as value
			try {
				// "0x1F" gives 31, "'A'" gives the ASCII byte 65 once the quotes are removed, and
				// "12" gives 12. Anything unparsable, such as "''" with no character, returns 0.
				if (pi_sValue.ToLower().StartsWith("0x")) {
					return uint.Parse(pi_sValue.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier, null);
				}
				else if (pi_sValue.StartsWith("'")) {
					byte[]	bVal = System.Text.Encoding.ASCII.GetBytes(pi_sValue.Replace("'", ""));
					return bVal[0];
				}
				else {
					return uint.Parse(pi_sValue);
				}
			}
			catch (Exception) {
			}
			return 0x0;
		}

		private bool LockPhone(bool pi_fLock) {
			bool fRes = false;
			// The command is the lock facility quoted, followed by 1 to lock or 0 to unlock.
			// Success means an OK reply.
			string sCmd	= m_sCLCK + "=" + zTools.Quote(m_sCLCKFac) + ",";
			if (pi_fLock) {
				sCmd += "1";
			}
			else {
				sCmd += "0";
			}
			SendATCommand(sCmd);
			if (IsOK(m_sRecvBuffer)) {
				fRes = true;
			}
			return fRes;
		}

		private void SendKeyPad(string pi_sText) {
			string sCmd = m_sCKPD + "=";
			// The configuration flags decide whether the text is quoted and whether a trailing ";"
			// is added.
			if (! m_fQuoteKeypad) {
				sCmd += pi_sText;
			}
			else {
				sCmd += Quote(pi_sText);
			}
			if (m_fTerminateKeypad) {
				sCmd += ";";
			}
			SendATCommand(sCmd);
		}

		private bool CheckRegistered() {
			string sRes = null;
			bool fRes = false;
			SendATCommand(m_sCREG + "?");
			if (IsOK(m_sRecvBuffer)) {
				sRes = GetStringAfter(m_sEOL + m_sCREG + ": ", true);
				if (sRes != null) {
					string[] result = sRes.Split(',');
					if (result.Length > 0) {
						// The second field of the reply is the registration status.
						int iStatus = Convert.ToInt32(result[1]);
						if (iStatus == 1  ||  iStatus == 5) {
							// 1=registered, home network 
							// 5=registered, roaming
							WriteLog("Registered on Network");
							fRes = true;
						}
						else {
							WriteLog("NOT registered on Network. Status = " + iStatus);
						}
					}
				}
			}
			return fRes;
		}

		//////////////////////////////////////////////////////
		private bool SetPIN() {
			string		sRes		= null;
			bool		fPINDone	= false;
			int			iTries		= 0;

			// Up to three queries are made. Any reply that carries a status string ends the loop
			// at once, whatever the status. Only a missing OK or a missing status leads to another
			// try.
			while (iTries++ < 3) {
				SendATCommand(m_sCPIN + "?");
				if (IsOK(m_sRecvBuffer)) {
					sRes = GetStringAfter(m_sEOL + m_sCPIN + ": ", true);
					if (sRes != null) {
						if (sRes == m_cSIM_PIN) {
							// alright, sim card pin needed!
							if (m_sPIN != null) {
								string sCompPIN = (m_fQuotePIN  ?  Quote(m_sPIN)  :  m_sPIN);
								SendATCommand(m_sCPIN + "=" + sCompPIN);
								if (! IsError(m_sRecvBuffer)) {
									fPINDone = true;
								}
								else {
									WriteLog("Error entering PIN: PIN not accepted");
								}
							}
							else {
								WriteLog("Error entering PIN: No PIN given!");
							}
						}
						// PUK needed but not supported
						if (sRes == m_cSIM_PUK) {
							WriteLog("Error entering PIN: PUK requested!");
						}

						// no further verification required
						if (sRes == m_cREADY) {
							WriteLog("No PIN requested!");
							fPINDone = true;
						}
						break;	// exit while loop
					}
				}
			}
			return fPINDone;
		}
		//////////////////////////////////////////////////////

		//////////////////////////////////////////////////////
		private void GetSignalBatteryQuality() {
			string sCmd = null;
			if (m_fUseCSQ) {
				sCmd = m_sCSQ;
			}
			if (m_fUseCBC) {
				// With both enabled the two queries go out as one command line joined by ";", and
				// both replies are parsed from the same buffer.
				if (sCmd == null) {
					sCmd = m_sCBC;
				}
				else {
					sCmd = sCmd + ";" + m_sCBC;
				}
			}
			if (m_fUseCBC  ||  m_fUseCSQ) {
				// The queries are wrapped between SetModeOn and SetModeOff whenever either is
				// enabled.
				SetModeOn();
				SendATCommand(sCmd);

				if (IsOK(m_sRecvBuffer)) {
					SetBatteryStatus();
					SetSignalQuality();
				}
				SetModeOff();
			}
		}

		private void SetModeOn() {
			if (m_fUseMode  &&  m_sModeOff != null) {
				// SetModeOn sends the m_sModeOff command and drops its reply from m_sRecvBuffer.
				SendATCommand(m_sModeOff);
				m_sRecvBuffer = null;
			}
		}

		private void SetModeOff() {
			if (m_fUseMode) {
				// SetModeOff sends the m_sModeOn command and then the m_sModePostOn command,
				// dropping each reply.
				if (m_sModeOn != null) {
					SendATCommand(m_sModeOn);
					m_sRecvBuffer = null;
				}
				if (m_sModePostOn != null) {
					SendATCommand(m_sModePostOn);
					m_sRecvBuffer = null;
				}
			}
		}

		private bool IsInCall() {
			// In "oncall" mode the headset is connected while a call is in progress.
			bool fHeadsetOnCall = m_oBTH != null  &&  m_fControlHeadset  &&  !m_fHSPOnStartup;
			if (m_fIsInCall) {
				btnHangUp.Enabled = true;
				SendRemoteEvent("<InCall>True</InCall>");
				// The visible headset panel is taken as the sign that the headset is connected.
				if (fHeadsetOnCall  &&  !pnlHeadset.Visible) {
					ConnectBTHeadset(m_sBTDevice, true);
				}
				return true;
			}
			// While the phone rings without a call, nothing is changed and false is returned.
			// Accept stays enabled only while the dial panel is visible.
			if (!m_fIsInCall  &&  !m_fIsRinging) {
				SendRemoteEvent("<InCall>False</InCall>");
				if (fHeadsetOnCall  &&  pnlHeadset.Visible) {
					ConnectBTHeadset(m_sBTDevice, false);
				}
				btnHangUp.Enabled = false;
				if (! pnlDial.Visible  &&  btnAccept.Enabled) {
					btnAccept.Enabled = false;
				}
			}
			return false;
		}

		/////////////////////////////////////
		private void SetSignalQuality() {
			// The first field of the reply is stored and passed on unscaled.
			RemoveOK();
			string sRes = GetStringAfter(m_sEOL + m_sCSQ + ": ", true);
			if (sRes != null) {
				string[] result = sRes.Split(',');
				if (result.Length > 0) {
					m_iSignalStrength = Convert.ToInt32(result[0]);
					ApplySignalQuality(m_iSignalStrength);					
				}
			}
		}
	}
}
