using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Data;
using System.IO;
using System.Threading;
using System.ComponentModel;
using System.Diagnostics;
using System.Security;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.DirectX.DirectSound;
using Xheo.Licensing;
using zControls;
using Win32;

namespace PhoneCtl.NET
{
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Operator codes
		private string ParseOperatorCode(string pi_sCode) 
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode xNode = null;
			XmlNode xDesc = null;

			try 
			{
                // A missing or broken file is only logged; the search below then runs on an empty
                // document and returns null.
                xmlDoc.Load(Application.StartupPath + "\\PhoneCtl.NetCodes.xml");
			}
			catch(Exception xe)
			{
				WriteLog("NetCode xml not found!!\n" + xe.ToString());
			}
			
			// The code is inserted unquoted into the XPath predicate, so it is compared as a
			// number and must be a bare numeric value; text with quotes or brackets changes the
			// query.
			xNode = xmlDoc.SelectSingleNode("descendant::OperatorCode[Code=" + pi_sCode + "]");
			if (xNode != null) 
			{
				xDesc = xNode.SelectSingleNode("descendant::Description");
				// Assumes every matching OperatorCode has a Description child; without one this
				// line throws.
				return xDesc.InnerText;
			}
			return null;
		}
		#endregion

		#region helper functions

		/// <summary>
		/// loads a string from resource file
		/// </summary>
		/// <param name="pi_sResString">name of resource string</param>
		/// <returns>
		/// string value
		/// </returns>
		private string GetResString(string pi_sResString)
		{
			try
			{
				string sResString = m_oResMgr.GetString(pi_sResString);
				if (sResString != null)
				{
					sResString = sResString.Replace(@"\n", "\r\n");
				}
				else
				{
					sResString = "{-- ResString not found --}";
				}
		
				return sResString;
			}
			catch (Exception)
			{
				return "{-- ResString not found --}";
			}
		}

		/// <summary>
		/// update splash status message with given resource text
		/// </summary>
		/// <param name="pi_sStatus">resource id string to display</param>
		private void SetSplashStatus(string pi_sStatus) 
		{
			m_oSplash.Status = GetResString(pi_sStatus);
			Application.DoEvents();
		}

		/// <summary>
		/// disables checking phone status
		/// </summary>
		private void StopCheckTimer()
		{
			m_fCheckTimerStopped = true;
		}

		/// <summary>
		/// enables checking phone status
		/// </summary>
		private void StartCheckTimer()
		{
			m_fCheckTimerStopped = false;
		}

		/// <summary>
		/// shows messages panel and hides other message panels
		/// </summary>
		private void ShowSMSPanel()
		{
			AutoHideReset();

			if (!pnlReadSMS.Visible)
			{
				if (pnlCallInfo.Visible) 
				{
					pnlCallInfo.Hide();
				}
				
				if (pnlComposeSMS.Visible) 
				{
					pnlComposeSMS.Hide();
				}
				
				Application.DoEvents();
				
				SetCurrentMessage();
				pnlReadSMS.Show();
			}
			else
			{
				pnlReadSMS.Hide();
			}
		}

		/// <summary>
		/// sets current message
		/// </summary>
		private void SetCurrentMessage()
		{
			string sWrkData = null;

			if (m_iLastSMSIndex > -1)
			{
				try 
				{
					// Date is shown in German short format regardless of the machine culture, time
					// in the current culture. If either conversion fails, the date line is left
					// out but the message text is still shown.
					sWrkData = string.Format("{0}    {1}", Convert.ToDateTime(((SMS) m_oAllSMS[m_iLastSMSIndex]).Date).ToString("d", new CultureInfo("de-DE")), Convert.ToDateTime(((SMS) m_oAllSMS[m_iLastSMSIndex]).Time).ToString("t"));
				}
				catch (Exception xe)
				{
					WriteLog("Cannot format date/time: " + xe.ToString());
				}
				
				// sWrkData may still be null here; string concatenation treats null as empty.
				m_sCurCallerName = ((SMS) m_oAllSMS[m_iLastSMSIndex]).Name;
				m_sCurCallerNumber = ((SMS) m_oAllSMS[m_iLastSMSIndex]).Number;
				sWrkData += "\r\n" + m_sSMSFrom + " " + (m_sCurCallerName != null ? m_sCurCallerName : m_sCurCallerNumber) +
					"\r\n\r\n" + ((SMS) m_oAllSMS[m_iLastSMSIndex]).Message;

				FindCurCaller();
			}

			pnlReadSMS.Text = sWrkData;
			EnableSMSButtons();
		}



		/// <summary>
		/// shows messages compose panel and hides other message panels
		/// </summary>
		private void ShowSMSComposePanel()
		{
			AutoHideReset();

			if (!pnlComposeSMS.Visible)
			{
				if (pnlCallInfo.Visible) 
				{
					pnlCallInfo.Hide();
				}
				
				if (pnlReadSMS.Visible) 
				{
					pnlReadSMS.Hide();
				}
				
				Application.DoEvents();
				
				pnlComposeSMS.Show();
				txtSMS.Focus();
			}
			else
			{
				pnlComposeSMS.Hide();
			}
		}

		/// <summary>
		/// sets status of messages panel buttons
		/// </summary>
		private void EnableSMSButtons()
		{
			// With an empty list and index -1, -1 < -1 and -1 > 0 are both false, so both
			// navigation buttons are off.
			if (m_iLastSMSIndex < m_oAllSMS.Count -1) 
			{
				btnNextSMS.Enabled = true;
			} 
			else
			{
				btnNextSMS.Enabled = false;
			}
			
			if (m_iLastSMSIndex > 0) 
			{
				btnPrevSMS.Enabled = true;
			} 
			else
			{
				btnPrevSMS.Enabled = false;
			}

			if (m_iLastSMSIndex > -1)
			{
				// Reply is allowed only for message types 0 to 2.
				if (((SMS) m_oAllSMS[m_iLastSMSIndex]).Type >= 0 && ((SMS) m_oAllSMS[m_iLastSMSIndex]).Type <= 2)
				{
					btnReplySMS.Enabled = true;
				}
				else
				{
					btnReplySMS.Enabled = false;
				}
			}
			else
			{
				btnReplySMS.Enabled = false;
			}

			if (m_oAllSMS.Count > 0)
			{
				// Relies on m_iLastSMSIndex being a valid index whenever the list is non-empty;
				// entries with Index 0 cannot be deleted.
				if (((SMS) m_oAllSMS[m_iLastSMSIndex]).Index == 0)
				{
					btnDeleteSMS.Enabled = false;
				}
				else
				{
					btnDeleteSMS.Enabled = true;
				}
			}
			else
			{
				btnDeleteSMS.Enabled = false;
			}
		}

		/// <summary>
		/// changes cursor concurrently to state value
		/// </summary>
		/// <param name="pi_fState">state</param>
		private void SetWait(bool pi_fState)
		{
			if (pi_fState)
			{
				this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			}
			else
			{
				this.Cursor = System.Windows.Forms.Cursors.Default;;
			}
		}

		/// <summary>
		/// removes line from receive buffer
		/// </summary>
		/// <param name="pi_sRemoveString">matched part of line</param>
		private void RemoveString(string pi_sRemoveString)
		{
			try 
			{
				// The match must follow an end-of-line marker, so only whole lines starting with
				// pi_sRemoveString are removed.
				int iStart = m_sRecvBuffer.IndexOf(m_sEOL + pi_sRemoveString);
				
				if (iStart != (-1)) 
				{
					int iEnd = m_sRecvBuffer.IndexOf(m_sEOL, iStart + pi_sRemoveString.Length + 1);
					
					if (iEnd > 0) 
					{
						// Removes from the leading EOL up to the end of the next EOL. Example: with
						// EOL "\r\n", the buffer "\r\nOK\r\nX" and "OK", iStart 0 and iEnd 4 remove
						// 6 characters, leaving "X".
						m_sRecvBuffer = m_sRecvBuffer.Remove(iStart, iEnd + m_sEOL.Length - iStart);
					}
				}
			} 
			catch (Exception) {}
		}

		/// <summary>
		/// reformat string to UCS2 or latin1
		/// </summary>
		/// <param name="pi_sText">text</param>
		/// <returns></returns>
		private string Quote(string pi_sText)
		{
			// In UCS2 mode the text is sent as hex digits, four per character, before quoting.
			if (m_sCharSet.ToUpper() == m_cUCS2)
			{
				return zTools.Quote(ToUCS2(pi_sText));
			}
			else
			{
				return zTools.Quote(pi_sText);
			}
		}

		/// <summary>
		/// sets call info text
		/// </summary>
		/// <param name="pi_sText">text</param>
		private void SetCallInfo(string pi_sText)
		{
			pnlCallInfo.Text = pi_sText;
		}

		/// <summary>
		/// shows or hides call info panel
		/// </summary>
		/// <param name="pi_fShow">show call info</param>
		private void ShowCallInfo(bool pi_fShow)
		{
			ShowCallInfo(pi_fShow, true);
		}

		/// <summary>
		/// shows or hides call info panel
		/// </summary>
		/// <param name="pi_fShow">show call info</param>
		/// <param name="pi_fTimer">use timeout for auto hide</param>
		private void ShowCallInfo(bool pi_fShow, bool pi_fTimer)
		{
			if (pi_fShow)
			{
				if (pnlReadSMS.Visible)
				{
					pnlReadSMS.Hide();
				}

				if (pnlComposeSMS.Visible)
				{
					pnlComposeSMS.Hide();
				}

				if (!pnlCallInfo.Visible)
				{
					pnlCallInfo.Show();
				}

				if (pi_fTimer)
				{
					if (m_oTmrHideMsgBox == null)
					{
						// A one-shot timer (period -1) is created once and then re-armed, so every
						// new call info restarts the full hide timeout instead of stacking timers.
						m_oTmrHideMsgBox = new System.Threading.Timer(new TimerCallback(HideMsgBox), null, m_iHideMsgBoxTimeout, -1);
					}
					else
					{
						m_oTmrHideMsgBox.Change(m_iHideMsgBoxTimeout, -1); 
					}
				}
			}
			else
			{
				pnlCallInfo.Hide();
			}
		}
		#endregion

		#region


		#region "list management"

		/// <summary>
		/// fills name list box with contents of given phone book
		/// </summary>
		/// <param name="pi_iPBIndex">phone book index</param>
		private void FillNamesList(int pi_iPBIndex)
		{
			string sName;
			string sType;
			string sNumber;
			int iWrkIdx = 0;
		
			// the book shown is the current one
			m_iCurPBIndex = pi_iPBIndex;
			btnPBSelect.Text = m_oPhoneBooks[pi_iPBIndex].Name;
			lstNames.Items.Clear();

			zListboxItem xItem;

			// Entries are merged by exact name: all numbers for the same name end up on one list
			// item, with one slot per number type.
			foreach (DataRow dr in m_oPhoneBooks[pi_iPBIndex].PBEntries.Rows)
			{
				sName = dr["Name"].ToString();
				sType = dr["Type"].ToString();
				sNumber = dr["Number"].ToString();
				xItem = null;

				//first try to find name
				foreach (zListboxItem li in lstNames.Items)
				{
					if (li.Text.Equals(sName))
					{
						xItem = li;
						break; //found
					}
				}

				//not found -> add new
				if (xItem == null)
				{
					lstNames.Items.Add(new zListboxItem(sName));

					xItem = lstNames.Items[lstNames.Items.Count - 1];
					// Seven slots, one per type code in the switch below.
					xItem.ItemObj = new string[7] { "","","","","","","" };
				}

				//identify type
				switch (sType)
				{
					case "/M":  iWrkIdx = 0; break;
					case "/W":  iWrkIdx = 1; break;
					case "/H":  iWrkIdx = 2; break;
					case "/F":  iWrkIdx = 3; break;
					case "/O":  iWrkIdx = 4; break;
					case "/@":  iWrkIdx = 5; break;
					case "/DT": iWrkIdx = 6; break;
					default:    iWrkIdx = 0; break;
				}

				((string[]) xItem.ItemObj)[iWrkIdx] = sNumber;
			}

			if (m_oPhoneBooks[pi_iPBIndex].Sorted)
			{
				lstNames.Items.Sort(new zListboxSorter());
			}

			lstNames.Refresh();
			if (lstNames.Items.Count > 0)
			{
				lstNames.SelectedIndex = 0;
			}
		}

		#endregion

		#region SMS send/receive/decode

		/// <summary>
		/// handle suer dialogs for sending messages
		/// </summary>
		private void DoSMS()
		{
			string sMessageText = null;

			if (m_oCurEntry != null)
			{
				SetWait(true);

				// Slot 0 is the mobile number ("/M").
				string sCallee = ((string[]) m_oCurEntry.ItemObj)[0];

				if (txtSMS.Text != null && txtSMS.Text != "")
				{
					// A leading "#" gives the recipient inline: "#0123 hello" sends "hello" to
					// "0123". Without a space the text is empty: "#0123" sends as "#0123 " does.
					if (txtSMS.Text.Substring(0,1) == "#")
					{
						int iParamEnd = txtSMS.Text.IndexOf(" ", 0);
						if (iParamEnd < 0)
						{
							iParamEnd = txtSMS.Text.Length;
						}
						sMessageText = txtSMS.Text.Substring(Math.Min(iParamEnd + 1, txtSMS.Text.Length));
						sCallee = txtSMS.Text.Substring(1, iParamEnd - 1);
					}
					else
					{
						sMessageText = txtSMS.Text;
					}

					if (sCallee != null)
					{
						SendSMS(sCallee, sMessageText);
					}
				}

				SetWait(false);
			}

			lstNames.Focus();
		}

		//convert string to UCS2 value
		//NOTE: Current machine has to support UCS2 as codepage
		//	ASCII = UTF-8
		private string ToUCS2(string pi_sSrc)
		{
			int i;
			// Starts as null, so an empty input string returns null, not an empty string.
			string sUCS2 = null;
			string sHi;
			string sLo;
			
			UnicodeEncoding xUcs = new UnicodeEncoding();
			byte[] yWrkOut = xUcs.GetBytes(pi_sSrc);

			// UnicodeEncoding yields little-endian UTF-16, two bytes per char, so the high byte
			// sits at i + 1. Example: "A" gives bytes { 0x41, 0x00 } and the output "0041".
			for (i = 0; i < yWrkOut.Length; i += 2)
			{
				//string format c -> 4 -> 04, x -> 2 -> 05
				sHi = String.Format("{0:X}", yWrkOut[i + 1]);
				sLo = String.Format("{0:X}", yWrkOut[i]);
				// "{0:X}" drops leading zeros, so each byte is padded to exactly two hex digits to
				// keep four digits per character.
				if (sHi.Length < 2)
				{
					sHi = "0" + sHi;
				}

				if (sLo.Length < 2)
				{
					sLo = "0" + sLo;
				}

				sUCS2 += sHi + sLo;
			}

			return sUCS2;
		}

		/// <summary>
		/// convert string with UCS2 value to readable format
		/// </summary>
		/// <param name="pi_sSrc">UCS2 string</param>
		/// <returns>readable string</returns>
		private string FromUCS2(string pi_sSrc)
		{
			return FromUCS2(pi_sSrc, "unicode");
		}



		private string FromUCS2(string pi_sSrc, string pi_sEncoding)
		{
			int i = 0;
			int a = 0;
			string sResult = null;
			byte bHi;
			byte bLo;
			byte bHiH;
			byte bLoH;

			
			Encoding cp = Encoding.GetEncoding(pi_sEncoding);

			byte[] yWrkIn = new byte[pi_sSrc.Length / 2];

			// Each pass turns four hex digits into the two bytes of one character, so the whole
			// text is decoded. Example: "00410042" (8 chars) gives a 4-byte array, filled from
			// "0041" at i=0 and from "0042" (chars 4..7, a=4) at i=2.
			for (i = 0; i < yWrkIn.Length; i += 2)
			{
				//0x31 -> 31
				bHi = (byte) Convert.ToInt16(pi_sSrc.Substring(a, 1), 16);
				bLo = (byte) Convert.ToInt16(pi_sSrc.Substring(a + 1, 1), 16);
				bHiH = (byte) Convert.ToInt16(pi_sSrc.Substring(a + 2, 1), 16);
				bLoH = (byte) Convert.ToInt16(pi_sSrc.Substring(a + 3, 1), 16);

				// Byte order is swapped: the third and fourth hex digits form the low byte first,
				// the first two digits the high byte second. Example: "20AC" gives
				// yWrkIn = { 0xAC, 0x20 }.
				yWrkIn[i] = (byte) ((bHiH << 4) + bLoH);
				yWrkIn[i + 1] = (byte) ((bHi << 4) + bLo);

				a = a + 4;
			}

			// The bytes are little-endian UTF-16, which the default overload reads as "unicode".
			sResult = cp.GetString(yWrkIn);

			return sResult;
		}
		# endregion

		#region Trayloop / MsgPopup / Ctl title bar etc
		/// <summary>
		/// handle ringing sound
		/// </summary>
		/// <param name="pi_fStat">started / stopped</param>
		private void SetRingtone(bool pi_fStat)
		{
			if (m_oSndBufferCall != null)
			{
				if (pi_fStat)
				{
					// Starts only when the buffer is at position 0, so repeated ring events do not
					// restart a sound that is already playing.
					if (m_oSndBufferCall.PlayPosition == 0)
					{
						m_oSndBufferCall.Play(0, BufferPlayFlags.Default);
					}
				}
				else
				{
					m_oSndBufferCall.Stop();
				}
			}
		}

		/// <summary>
		/// send window to front and show form
		/// </summary>
		private void SendToFront()
		{
			// Toggling TopMost brings the window to the front without leaving it always on top.
			this.TopMost = true;
			Application.DoEvents();
			this.TopMost = false;

			if (IsHidden() && !m_fHideOnRemote)
			{
				ShowForm();
				this.Refresh();
			}
		}

		/// <summary>
		/// clear panel
		/// </summary>
		/// <returns>
		/// success
		/// </returns>
		private bool HideCall()
		{
			// dont hide when call is active!
			if (m_fIsRinging || m_fIsInCall)
			{
				return false;
			}

			m_sCurCallerName = null;
			m_sCurCallerNumber = null;

			ShowCallInfo(false);

			btnAccept.Enabled = false;
			lstNames.Focus();
			m_fCallerAnnounced = false;

			if (!IsInCall())
			{
				RestartMusic();
			}

			return true;
		}

		/// <summary>
		/// truncs string at first occurance of given char
		/// </summary>
		/// <param name="pi_sSrc">source string</param>
		/// <param name="pi_sChar">char to trunc to</param>
		/// <returns></returns>
		private string TruncString(string pi_sSrc, string pi_sChar)
		{
			int iStart = pi_sSrc.IndexOf(pi_sChar);

			if (iStart == (-1))
			{
				return pi_sSrc;
			}
			else
			{
				return pi_sSrc.Substring(0, iStart);
			}
		}

		/// <summary>
		/// switch views between day and night
		/// </summary>
		private void SwitchDesign()
		{
			if (m_sDesignFileNight != null)	//switch only if night view is defined
			{
				if (IsHidden() && !m_fHideOnRemote)
				{
					this.ShowForm();
				}

				if (m_sCurDesignFile == m_sDesignFileDay)
				{
					this.InitDesignSettings(m_sDesignFileNight);
				}
				else
				{
					this.InitDesignSettings(m_sDesignFileDay);
				}

				Application.DoEvents();
			}
		}

		/// <summary>
		/// fade in or out main window (tranparency)
		/// </summary>
		/// <param name="pi_fFadeout"></param>
		private void FadeForm(bool pi_fFadeout)
		{
			if (!m_fAllowTransparency)		// configured off or miniwindow active
			{
				return;
			}
			
			if (IsHidden() || (m_fPopupOnHide && m_oPopup.Visible))		// main window not visible because of automatic hiding or already prepared to popup
			{
				return;
			}
			
			if (pi_fFadeout)
			{
				// The opacity steps run without delay, so the fade is nearly instant.
				for (double i = 0.7; i > 0; i = i - 0.1)
				{
					this.Opacity = i;
				}
			}
			else
			{
				for (double i = 0.3; i <= 1; i = i + 0.1)
				{
					this.Opacity = i;
				}
			}
		}
		#endregion

		#region Sun

		/// <summary>
		/// gets time of sunrise or sunset for current day
		/// </summary>
		/// <param name="pi_fDayTime">get sunrise</param>
		/// <returns>time</returns>
		private string ParseSunTimes(bool pi_fDayTime)
		{
			try
			{
                string sWrkTime = null;

                if (m_oSunrise == null)	//data not loaded before
                {
                    if (LoadSunData() == false)
                    {
                        return null;
                    }
                }

                //get current data
                int iToday = DateTime.Now.Day - 1;
                int iMonth = DateTime.Now.Month - 1;

                if (pi_fDayTime) 
                {
                    sWrkTime = m_oSunrise[iToday, iMonth];
                    WriteLog("Sunrise at: " + sWrkTime);
                }
                else
                {
                    sWrkTime = m_oSunset[iToday, iMonth];
                    WriteLog("Sunset at: " + sWrkTime);
                }

                // "--:--" marks a day with no sunrise or sunset and yields null.
                if (sWrkTime.Equals("--:--"))
                {
                    return null;
                }
                else
                {
                    return sWrkTime;
                }
			}
			catch (Exception) {}

            return null;
		}

		/// <summary>
		/// load sun times from file
		/// </summary>
		/// <returns>success</returns>
		private bool LoadSunData()
		{            
            string[] sSplitLine;
		    string sLine;
		    string sWrkTime;
		    int iLineNo = 1;
		    int iActDay;
			int iMonthIdx = 0;

		    try
		    {
                sLine = null;
		        sWrkTime = null;
		        iLineNo = 1;
                iActDay = 0;

                // Reader and stream are not closed on any path here.
                FileStream fs = new FileStream(Application.StartupPath + "\\" + m_sSunDataFile, FileMode.Open, FileAccess.Read);
                StreamReader sr = new StreamReader(fs);

                m_oSunrise = new string[31, 12];
                m_oSunset = new string[31, 12];

                while ((sLine = sr.ReadLine()) != null)
                {
                    if (!sLine.Trim().StartsWith(";")) 
                    {
                        // One replacement pass only halves runs of spaces; three spaces still
                        // leave an empty field after Split.
                        sLine = sLine.Replace("  ", " ");
                        sSplitLine = sLine.Split(' ');

                        if (sSplitLine.Length > 0) 
                        {
                            // A non-numeric first field throws and aborts the whole load,
                            // returning false with the arrays partly filled.
                            iActDay = Int32.Parse(sSplitLine[0]);

                            //line has no valid day or not all times (a day, then sunrise and sunset for 12 months) -> skip
                            if (sSplitLine.Length != 25 || iActDay > 31 || iActDay < 1)
                            {
                                WriteLog("Sun data has as illegal format. Line: " + iLineNo);
                                iLineNo++;
                                continue;			
                            }

                            //danach folgen die Sonnenzeiten 
                            iMonthIdx = 0;
                            // Fields after the day alternate sunrise (odd j) and sunset (even j),
                            // one pair per month. Each field is four digits, "0712" becomes
                            // "07:12".
                            for (int j = 1; j < 25; j++) 
                            {
                                sWrkTime = sSplitLine[j].Substring(0, 2) + ":" + sSplitLine[j].Substring(2, 2);
                                if (j % 2 == 0)
                                {
                                    //even: sunset
                                    m_oSunset[iActDay - 1, iMonthIdx] = sWrkTime.Trim();
                                    iMonthIdx++;
                                }
                                else
                                {
                                    //uneven: sunrise
                                    m_oSunrise[iActDay - 1, iMonthIdx] = sWrkTime.Trim();
                                }
                            }
                        }
                    }

                    iLineNo++;
                }
            }
            catch (Exception xe)
            {
                WriteLog("Exception in loading sun data: " + xe.ToString());
                return false;
            }

		    return true;
		}
		#endregion

		#region Media control

		/// <summary>
		/// reset timer
		/// </summary>
		private void AutoHideReset()
		{
			tmrAutoHide.Stop();

			// A timeout of 0 or less turns auto-hide off, leaving the timer stopped.
			if (m_iAutoHideTimeout > 0)
			{
				tmrAutoHide.Start();
			}
		}

		/// <summary>
		/// pause media
		/// </summary>
		private void StopMusic()
		{
			IntPtr lPlayWindow = new IntPtr(0);

			//-- MUTE
			if (m_fMuteMic)
			{
				// The microphone flag runs opposite to the others: false here and true in
				// RestartMusic.
				AudioMixerHelper.MuteMicrophone(false);
			}

			if (m_fMuteLine)
			{
				AudioMixerHelper.MuteLineIn(true);
			}

			if (m_fMuteDigital)
			{
				AudioMixerHelper.MuteDigital(true);
			}

			if (m_fMutePhone)
			{
				AudioMixerHelper.MutePhone(true);
			}

			if (m_fMuteAux)
			{
				AudioMixerHelper.MuteAux(true);
			}

			if (m_fMuteCD)
			{
				AudioMixerHelper.MuteCD(true);
			}

			// An unfinished restore thread is stopped and the flag cleared, so the level read
			// below is the one now in effect.
			if (m_oRestoreVolThread != null)
			{
				m_oRestoreVolThread.Abort();
				m_fVolumeControlled = false;
			}

			//-- VOLUME
			if (m_iControlVolume > 0 && !m_fVolumeControlled)
			{
				//first store
				try 
				{
					m_iAudioLevel = AudioMixerHelper.GetVolume();
					// 655 times the setting maps a percentage onto the 0-65535 mixer range.
					// Example: 20 gives 13100.
					AudioMixerHelper.SetVolume(655 * m_iControlVolume);
					m_fVolumeControlled = true;
				}
				catch (Exception xe)
				{
					WriteLog("StopMusic: " + xe.ToString());
				}
			}

			//-- pause media
			if (m_sMediaPlayerName == m_cMEEDIO)
			{
                SendToMeedio("system.jump", "target|goto-PhoCo");
            }

            if (!m_fMusicStopped)
			{
				m_iPlayerState = GetPlayerState();

				// Only a playing state (1) is paused, so an already paused or stopped player is
				// left alone and not resumed later.
				if (m_iPlayerState == ISPLAYING)
				{
					if (m_sMediaPlayerName == m_cMEEDIO)
					{
						if (SendToMeedio(m_sMeedioSystem + ".pause"))
						{
							m_fMusicStopped = true;
						}
					}
					else
					{
						if ((lPlayWindow = FindProcessByName(m_sPlayerProcName, m_sPlayerCaptName)) != IntPtr.Zero)
						{
							switch (m_sMediaPlayerName)
							{
								case m_cWMP	: User32.SendMessage(lPlayWindow, (IntPtr) (int) WindowMsgs.WM_APPCOMMAND, (IntPtr) 0, (IntPtr) APPCOMMAND_MEDIA_PLAY_PAUSE);
									break;
								case m_cWINAMP	: User32.SendMessage(lPlayWindow, (IntPtr) (int) WindowMsgs.WM_COMMAND, (IntPtr) APPCOMMAND_WINAMP_PLAY_PAUSE, (IntPtr) 0);
									break;
								case m_cFRODOPLAYER : User32.SendMessage(lPlayWindow, (IntPtr) WM_USER_PLAYSTATE_PAUSE, (IntPtr)0, (IntPtr)0); 
									break;
							}

							m_fMusicStopped = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// resume music
		/// </summary>
		private void RestartMusic()
		{
			IntPtr lPlayWindow = new IntPtr(0);

			//-- always restore mute
			if (m_fMuteMic)
			{
				AudioMixerHelper.MuteMicrophone(true);
			}

			if (m_fMuteLine)
			{
				AudioMixerHelper.MuteLineIn(false);
			}

			if (m_fMuteDigital)
			{
				AudioMixerHelper.MuteDigital(false);
			}

			if (m_fMutePhone)
			{
				AudioMixerHelper.MutePhone(false);
			}

			if (m_fMuteAux)
			{
				AudioMixerHelper.MuteAux(false);
			}

			if (m_fMuteCD)
			{
				AudioMixerHelper.MuteCD(false);
			}

			//-- restore volume
			if (m_iControlVolume > 0 && m_fVolumeControlled && m_fRestoreVolume)
			{
				// Volume ramps back on a worker thread so the UI is not blocked.
				m_oRestoreVolThread = new Thread(new ThreadStart(RestoreVolume));
				m_oRestoreVolThread.Start();
			}

			if (m_fMusicStopped)
			{
				// Resumes only if this code paused the player; m_iPlayerState still holds the
				// state read at pause time.
				if (m_iPlayerState == ISPLAYING)
				{
					if (m_sMediaPlayerName == m_cMEEDIO)
					{
						if (SendToMeedio(m_sMeedioSystem + ".play"))
						{
							m_fMusicStopped = false;
						}
					}
					else
					{
						if ((lPlayWindow = FindProcessByName(m_sPlayerProcName, m_sPlayerCaptName)) != IntPtr.Zero)
						{
							switch (m_sMediaPlayerName)
							{
								case m_cWMP	: User32.SendMessage(lPlayWindow, (IntPtr) (int) WindowMsgs.WM_APPCOMMAND, (IntPtr) 0, (IntPtr) APPCOMMAND_MEDIA_PLAY_PAUSE);
									break;
								case m_cWINAMP	: User32.SendMessage(lPlayWindow, (IntPtr) (int) WindowMsgs.WM_COMMAND, (IntPtr) APPCOMMAND_WINAMP_PLAY_PAUSE, (IntPtr) 0);
									break;
								case m_cFRODOPLAYER	: User32.SendMessage(lPlayWindow, (IntPtr) WM_USER_PLAYSTATE_RESUME, (IntPtr)0, (IntPtr)0); 
									break;
							}

							m_fMusicStopped = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets status of used MediaPlayer (possible values Stopped/Playing/Paused)
		/// </summary>
		/// <returns>media state value</returns>
		private int GetPlayerState()
		{
			XmlDocument xmlDoc = new XmlDocument();
			XmlNode xNode;
			string sTmpPath = System.IO.Path.GetTempPath();
			int iMstat = ISSTOPPED;
			IntPtr lPlayWindow;

			//get Windows Media Players status from file
			if (m_sMediaPlayerName == m_cWMP)
			{  
				try
				{
					xmlDoc.Load(sTmpPath + "\\WMPStat.xml");
				}
				catch (Exception) {}

				xNode = xmlDoc.SelectSingleNode("descendant::WMP/WMPState");
				if (xNode != null)
				{
					switch (xNode.InnerText.ToUpper())
					{
						case "PLAYING":
						case "SCAN FORWARD":
						case "SCAN REVERSE" : iMstat = ISPLAYING;
							break;
						case "PAUSING" : iMstat = ISPAUSED;
							break;
					}
				}
			}

			//get Winamps status with message
			if (m_sMediaPlayerName == m_cWINAMP)
			{  
				lPlayWindow = FindProcessByName(m_sPlayerProcName, m_sPlayerCaptName);
				if (lPlayWindow != IntPtr.Zero)
				{
					iMstat = User32.SendMessage(lPlayWindow, (IntPtr) (int) WindowMsgs.WM_USER, (IntPtr) 0, (IntPtr) IPC_ISPLAYING).ToInt32();
				}
			}

			//get FrodoPlayer status with message
			if (m_sMediaPlayerName == m_cFRODOPLAYER)
			{  
				lPlayWindow = FindProcessByName(null, m_sPlayerCaptName);
				if (lPlayWindow != IntPtr.Zero)
				{
					iMstat = User32.SendMessage(lPlayWindow, (IntPtr) WM_USER_PLAYSTATE_STATUS, (IntPtr)0, (IntPtr)0).ToInt32();
				}
			}

			//get Meedio status
			if (m_sMediaPlayerName == m_cMEEDIO)
			{  
                // This concatenates onto the current prefix, so the subject depends on the
                // previous value of m_sMeedioSystem.
                SendToMeedio(m_sMeedioSystem + "video.send-state");

                // The "video" or "music" prefix picked here is kept in m_sMeedioSystem and used by
                // the later pause and play messages.
                if (m_fMeedioDVDIsPlaying || m_fMeedioDVDIsPaused)
				{
					m_sMeedioSystem = "video";
					
					if (m_fMeedioDVDIsPaused)
					{
						iMstat = ISPAUSED;
					}
					else
					{
						iMstat = ISPLAYING;
					}
				}
				else
				{
					m_sMeedioSystem = "music";

                    SendToMeedio(m_sMeedioSystem + ".send-state");

                    if (m_fMeedioIsPlaying)
                    {
                        iMstat = ISPLAYING;
                    }

                    if (m_fMeedioIsPaused)
                    {
                        iMstat = ISPAUSED;
                    }

                    if (!m_fMeedioIsPaused && !m_fMeedioIsPlaying)
                    {
                        iMstat = ISSTOPPED;
                    }
				}
			}

			return iMstat;
		}

		/// <summary>
		/// try to connect to Meedio
		/// </summary>
		/// <param name="pi_oState">dummy param for timer</param>
		private void ConnectMeedio(Object pi_oState)
		{
			try 
			{
				if (m_oMeedio.Connect(m_sMeedioHost, m_iMeedioPort, m_sMeedioPwd, (int) this.Handle, WM_MEEDIO))
				{
					m_oTmrConnectMeedio.Dispose();
					m_oTmrConnectMeedio = null;

					WriteLog("Meedio connected!");
					m_oMeedio.AddSubjectMask("video.event.play-state-changed");
					m_oMeedio.AddSubjectMask("music.event.play-state-changed");
				}
				else
				{
					WriteLog("Failed to connect to Meedio!");
					m_fMeedioConnected = false;
					Application.DoEvents();

					// Retries every 5 seconds until connected; on success the one-shot timer is
					// disposed.
					m_oTmrConnectMeedio.Change(5000, -1);
				}
			}
			catch (Exception) 
			{
				m_fMeedioConnected = false;
			}
		}

		/// <summary>
		/// send message to Meedio (Meedio must be running)
		/// </summary>
		/// <param name="pi_sMessage">message text</param>
		/// <returns>false if failed</returns>
		private bool SendToMeedio(string pi_sMessage)
		{
			return SendToMeedio(pi_sMessage, null);
		}

		/// <summary>
		/// send message to Meedio (Meedio must be running)
		/// </summary>
		/// <param name="pi_sMessage">message text</param>
		/// <param name="pi_sParam">optional message param in format name|value</param>
		/// <returns>false if failed</returns>
		private bool SendToMeedio(string pi_sMessage, string pi_sParam)
		{
			int iWaitLoop = 0;
			if (m_oMeedio == null)
			{
				return false;
			}

			if (!m_fMeedioConnected)
			{
				return false;
			}

			Meedio.IMeedioMessage xMessage = m_oMeedio.NewMessage(pi_sMessage);
			if (xMessage != null)
			{
				if (pi_sParam != null)
				{
					string[] sSplitMessage = pi_sParam.Split("|".ToCharArray());
					// A parameter without "|" throws, because index 1 does not exist.
					xMessage.set_Values(sSplitMessage[0], sSplitMessage[1]);
				}
				
				xMessage.Send();

                // Waits up to 50 × 100 ms, about 5 seconds, for the reply flag, pumping messages
                // so it can be set. The flag is not reset here, so an earlier reply can end the
                // wait at once.
                while (m_fGotMeedioMsg == false)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                    iWaitLoop++;

                    if (iWaitLoop == 50)
                    {
                        break;
                    }
                }
			}

			return m_fGotMeedioMsg;
		}

		/// <summary>
		/// restore volume
		/// </summary>
		private void RestoreVolume()
		{
			int iWrkLoop = 0;
			int iAudioLevelStored;

			lock (this)
			{
				iAudioLevelStored = m_iAudioLevel;
			}

			while (true)
			{
				try 
				{
					iWrkLoop = AudioMixerHelper.GetVolume();

					if (iAudioLevelStored < iWrkLoop)
					{
						// Moves 327 units per step (about 0.5 % of 65535) toward the stored level,
						// clamped so it never passes it. Example: from 13100 up to 20000 takes 22
						// steps of 40 ms.
						iWrkLoop = ((iWrkLoop - 327) < m_iAudioLevel)? m_iAudioLevel : iWrkLoop - 327;
					}
					else
					{
						iWrkLoop = ((iWrkLoop + 327) > m_iAudioLevel)? m_iAudioLevel : iWrkLoop + 327;
					}

					AudioMixerHelper.SetVolume(iWrkLoop);

					//done
					if (iWrkLoop == iAudioLevelStored)
					{
						break;
					}

					Thread.Sleep(40);
				}
				catch (Exception)
				{
					// Any mixer error ends the ramp but still clears the control flag.
					break;
				}
			}

			lock (this)
			{
				m_fVolumeControlled = false;
			}
		}

		/// <summary>
		/// find process for given name
		/// </summary>
		/// <param name="pi_sProcName">process or executable name</param>
		/// <returns>window handle if found otherwise IntPtr.Zero</returns>
		private static IntPtr FindProcessByName(string pi_sProcName)
		{
			return FindProcessByName(pi_sProcName, null);
		}

		/// <summary>
		/// find window handle for given caption or given process name
		/// </summary>
		/// <param name="pi_sProcName">Windows process name (ignored if null)</param>
		/// <param name="pi_sCaptName">Windows caption (ignored if null)</param>
		/// <returns>window handle if found otherwise IntPtr.Zero</returns>
		private static IntPtr FindProcessByName(string pi_sProcName, string pi_sCaptName)
		{
			IntPtr iHWND = new IntPtr(0);
			Process[] xPro = Process.GetProcesses();

            if (pi_sCaptName != null)
			{
				// A caption match wins over a process match.
				if ((iHWND = User32.FindWindow(null, pi_sCaptName)) != IntPtr.Zero)
				{
					return iHWND;
				}
			}

			// try to find by process name
			if (pi_sProcName != null)
			{
				int l = xPro.Length;

				for (int i = 0; i < l; i++) 
				{
					if (xPro[i].ProcessName.ToLower() == pi_sProcName.ToLower())
					{
						// A process without a main window is searched for by a window titled with
						// the process name.
						if (xPro[i].MainWindowHandle.ToInt32() == 0 ) //no main window
						{
							if ((iHWND = User32.FindWindow(null, pi_sProcName)) != IntPtr.Zero)
							{
								return iHWND;
							}
						}
						else
						{
							return xPro[i].MainWindowHandle;
						}
					}
				}
			}
			
			return new IntPtr(0);
		}

        /// <summary>
        /// find window handle for process with given window classname
        /// </summary>
        /// <param name="pi_sClassName">window class name</param>
        /// <returns></returns>
        private static IntPtr FindProcessByClass(string pi_sClassName)
        {
            IntPtr iHWND = new IntPtr(0);

            if (pi_sClassName != null)
            {
                iHWND = User32.FindWindow(pi_sClassName, null);

                return iHWND;
            }

            return IntPtr.Zero;
        }
		#endregion

		#region Popup/AutoHide
		/// <summary>
		/// shows if form ist hidden
		/// </summary>
		/// <returns>
		/// hidden
		/// </returns>
		private bool IsHidden()
		{
			if (m_fTaskbar)
			{
				if (this.WindowState == FormWindowState.Minimized)
				{
					return true;
				}
			}
			else
			{
				// In non-taskbar mode, hidden means moved off-screen to negative X and Y, as
				// HideForm does.
				if (this.Location.X < 0)
				{
					if (this.Location.Y < 0)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// hide PhoneCTL main form
		/// </summary>
		private void HideForm()
		{
			FadeForm(true);

			if (m_fTaskbar)
			{
				this.WindowState = FormWindowState.Minimized;
			}
			else
			{
				this.Location = new Point(-this.Width, -this.Height);
			}

			if (m_fHideOnRemote && !m_fNoDesign && this.TopMost)
			{
				this.TopMost = false; //important because of problems with menu/context menu otherwise!!
			}

			if (m_fPopupOnHide && !m_fHideOnRemote)
			{
				m_oPopup.Show();
			}
		}
		
		/// <summary>
		/// restore main form from hidden
		/// </summary>
		private void ShowForm()
		{
			if (m_fTaskbar)
			{
				this.WindowState = FormWindowState.Normal;
			}
			else
			{
				this.Location = new Point(m_iLeftPos, m_iTopPos);
			}

			AutoHideReset();
			m_oPopup.Hide();
			Application.DoEvents();
			FadeForm(false);
		}
		#endregion

		#region Phonebooks
		/// <summary>
		/// update button and load address list for given index
		/// </summary>
		/// <param name="pi_iIndex">phonebook index</param> 
		private void SwitchToPhonebook(int pi_iIndex)
		{
			btnPBSelect.Text = m_oPhoneBooks[pi_iIndex].Name;

			//update address list
			if ((m_oPhoneBooks[pi_iIndex].PBEntries.Rows.Count == 0) || (!m_oPhoneBooks[pi_iIndex].Static))
			{
				RefreshPB(!m_oPhoneBooks[pi_iIndex].Static, pi_iIndex);
			}
			else
			{
				FillNamesList(pi_iIndex);
			}
		}
		#endregion

		#endregion
	}
}
