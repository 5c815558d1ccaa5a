/*
 * Runs a remote-control channel in which XML commands arrive from clients and act on the main
 * window. Each message is parsed on the receiving thread and then handed to the UI thread through
 * Invoke, so every command runs there. Replies go back only to the sending client, built as XML by
 * the helper methods. Bluetooth link changes are instead broadcast to all clients through
 * SendRemoteEvent. Script lines and user functions reuse the same AT-command and window actions,
 * and small state classes pair a timer with the data its callback needs.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;
using System.Threading;
using System.Resources;
using SymbianConnector;
using zControls;
using zBTHelper;
using zPDUTools;
using Win32;
using Xheo.Licensing;

namespace PhoneCtl.NET
{
	/// <summary>
	/// Holds a panel together with a timer in one object; the constructor leaves Timer null, so it
	/// is set afterwards.
	/// </summary>
	public class TimerHideState
	{
		public zPanel Panel;
		public System.Threading.Timer Timer;
		public TimerHideState(zPanel pi_oPanel)
		{
			this.Panel = pi_oPanel;
		}
	}
	public class TimerMouseState
	{
		public MouseDirection Direction;
		public int Counter = 0;
		public System.Threading.Timer Timer;
	}
	public class TimerKeyState
	{
		public short VirtKey = 0;
		public System.Threading.Timer Timer;
	}
	/// <summary>
	/// Starts with no store and index -1 until the fields are filled in.
	/// </summary>
	public class TimerIncomingSMS
	{
		public string MessageStore = null;
		public int Index = -1;
		public System.Threading.Timer Timer;
	}
	/// <summary>
	/// A plain message record; GetAllSMSXml writes every field except Type.
	/// </summary>
	public class SMS
	{
		public string Name = null;
		public string Number = null;
		public string Date = null;
		public string Time = null;
		public string Message = null;
		public int Index = 0;
		public int Type = 0;
	}
	public partial class frmMain : System.Windows.Forms.Form
	{
		#region Remote Subsystem
		/// <summary>
		/// Any exception lands in the catch and the client gets the same reply, whether the XML is
		/// malformed or a command fails inside ParseXml (Invoke rethrows it here).
		/// </summary>
		private void m_oRemote_DataArrived(object sender, DataArrivedArgs e)
		{
			XmlDocument oXmlIn = new XmlDocument();
			// With no resolver, the parser fetches no external DTDs or entities named in the
			// incoming text.
			oXmlIn.XmlResolver = null;

			try
			{
				WriteLog("RemoteCommand: "+e.XML);
				oXmlIn.LoadXml(e.XML);
				frmMain.DelegateParseXml delegMainParser = new DelegateParseXml(ParseXml);
				// commands touch the window: run them on its UI thread, once no AT command
				// is pending there (they would wait inside its DoEvents for it in vain)
				while (m_fSendInProcess) Thread.Sleep(100);
				// Invoke blocks this thread until ParseXml returns on the UI thread; its result
				// becomes e.Quit, which is true only for an accepted Quit.
				e.Quit = (bool)this.Invoke(delegMainParser, new object[] {oXmlIn, e});
			}
			catch (Exception)
			{
				e.Client.Send(String.Format(m_cREMOTEERROR, "No XML format"));
			}
		}

		/// <summary>
		/// Each known element is searched for anywhere in the document with descendant::, so one
		/// message may carry several commands. They run in this method's fixed order, not document
		/// order, and only the first element of each name counts. The locals below are shared by
		/// all sections. Only an accepted Quit returns true, and it skips every section after it.
		/// </summary>
		private bool ParseXml(XmlDocument pi_oDoc, DataArrivedArgs pi_oArgs)
		{
			zTools oMyTools = new zTools();
			XmlNode oXmlNode = null;
			string sNameOrId = null;
			string sNumber = null;
			string sCommand = null;
			string sRespond = null;
			int iMessIndex = 0;
			
			// <Dial name="xyz" number="123456">
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Dial");
			if(oXmlNode != null)
			{
				// Cleared first so a name or number from an earlier dial cannot leak into this one
				// when an attribute is absent.
				m_sCurCallerName = null;
				m_sCurCallerNumber = null;
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("name"), ref m_sCurCallerName);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("number"), ref m_sCurCallerNumber);
				FindCurCaller();
				// If not number must be from phonebook
				if(m_sCurCallerName != null && m_sCurCallerNumber==null)
				{
					m_sCurCallerNumber = FindNumber(m_sCurCallerName, 0);
				}
				if(m_sCurCallerNumber != null)
				{
					// The call display shows the dialing text over the name, or over the number
					// when the name is empty.
					if(m_sCurCallerName==null || m_sCurCallerName=="")
						SetCallInfo(m_sDialingText+"\n"+m_sCurCallerNumber);
					else
						SetCallInfo(m_sDialingText+"\n"+m_sCurCallerName);
					DialNumber(m_sCurCallerNumber, false);
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cINVALIDRECIPIENT));
				}
			}
			// <GetPhoneBook id="GR-PhoneBook" />
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetPhoneBook");
			if(oXmlNode != null)
			{
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("id"), ref sNameOrId);
				// With no id, the first phonebook is used.
				if(sNameOrId==null)
				{
					sNameOrId = m_oPhoneBooks[0].Name;
				}
				sRespond = GetPBXml(sNameOrId);
				pi_oArgs.Client.Send(sRespond);
			}
			// <GetPhoneBooks/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetPhoneBooks");
			if(oXmlNode != null)
			{
				sRespond = GetPBCollectionXml();
				pi_oArgs.Client.Send(sRespond);
			}
			// <RefreshPhoneBook id="GR-PhoneBook"/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::RefreshPhoneBook");
			if(oXmlNode != null)
			{
				int iWantedId = -1;
                             
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("id"), ref sNameOrId);
				if(sNameOrId==null)
				{
					sNameOrId = m_oPhoneBooks[0].Name;
				}
				// Maps the book name to its numeric Id for RefreshPB; an unknown name leaves -1,
				// and the client then gets no reply at all.
				foreach(PhoneCtlPB oCurPB in m_oPhoneBooks)
				{
					if(oCurPB.Name==sNameOrId)
					{
						iWantedId = oCurPB.Id;
						break;
					}
				}
 				if(iWantedId != -1)
				{
					RefreshPB(true, iWantedId);
					sRespond = GetPBXml(sNameOrId);
					pi_oArgs.Client.Send(sRespond);
				}
			}
			// <Show handle=""/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Show");
			if(oXmlNode != null)
			{
				int iParentHandle = 0;
				bool fResize = false;
				bool fBackground = false;
				RECT oRect;
				bool fHideOnRemote;

				// Only a positive handle reparents the form. With resize, the form takes the
				// parent's outer size: a rect from left 100 to right 740 gives a width of 640.
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("handle"), ref iParentHandle);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("resize"), ref fResize);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("copyBackground"), ref fBackground);
				if(iParentHandle>0)
				{
					// The screenshot is taken only while the parent window is visible, offset by
					// m_iLeftPos and m_iTopPos.
					if(fBackground && User.IsWindowVisible((IntPtr)iParentHandle)!=0)
					{
						this.BackgroundImage = zTools.MakeScreenshot((IntPtr)iParentHandle, this.m_iLeftPos, this.m_iTopPos);
					}
					if(fResize)
					{
						oRect = new RECT();
						User.GetWindowRect((IntPtr)iParentHandle, ref oRect);
						this.Size = new Size(oRect.Right - oRect.Left, oRect.Bottom - oRect.Top);
					}
					// SetParent returns the previous parent, which is kept so Hide can put it
					// back.
					m_iLastParent = User.SetParent(this.Handle, (IntPtr)iParentHandle);
					// Fires once after 700 ms, because the period is Infinite, and then calls
					// SetPhoCoFocus.
					m_oTmrSetFocus = new System.Threading.Timer(new TimerCallback(this.SetPhoCoFocus), null, 700, Timeout.Infinite);
				}
				else
				{
					// Zero tells Hide there is no parent to restore.
					m_iLastParent = 0;
				}
				// Make remote-show anonymous
				fHideOnRemote = m_fHideOnRemote;
				m_fHideOnRemote = false;	
				this.SendToFront();
				m_fHideOnRemote = fHideOnRemote;

			}
			// <Hide/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Hide");
			if(oXmlNode != null)
			{
				HideForm();
				if(m_iLastParent != 0)
				{
					User.SetParent(this.Handle, (IntPtr)m_iLastParent);
					m_iLastParent = 0;
				}
			}
			// <Quit/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Quit");
			if(oXmlNode != null)
			{
				// Pumps window messages every 100 ms while waiting; the loop ends only when
				// m_fCheckPhone is cleared elsewhere.
				while(m_fCheckPhone)
				{
					// Wait until phone checker thread is finished
					Application.DoEvents();
					System.Threading.Thread.Sleep(100);
				}
				// Only one client allowed refering to the remote control!
				if (m_oRemote.ActiveClients <= 1)
				{
					if (m_oTmrCheckPhone != null) m_oTmrCheckPhone.Dispose();
					m_oTmrCheckPhone = null;
					m_fQuitOnRemote = true;
					return true;
				}
				WriteLog("More then one Client still connected. <Quit> ignored");
			}
			// <Accept/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Accept");
			if(oXmlNode != null)
			{
				AcceptOrHangup(true);
			}
			// <Hangup/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::Hangup");
			if(oXmlNode != null)
			{
				AcceptOrHangup(false);
			}
			// <GetSMS id="1" storage="SM"/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetSMS");
			if(oXmlNode != null)
			{
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("id"), ref sNumber);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("storage"), ref sNameOrId);
				// Both id and storage are required. A non-numeric id makes Convert.ToInt32 throw,
				// which reaches the error reply in m_oRemote_DataArrived. If ReadSMS fails,
				// nothing is sent.
				if(sNameOrId!=null && sNumber!=null && ReadSMS(sNameOrId, Convert.ToInt32(sNumber)))
				{
					sRespond = m_cREMOTEHEADER;
					// The message read last sits at m_iLastSMSIndex in m_oAllSMS. Escape turns &,
					// <, >, and quotes into entities so the fields cannot break the reply XML.
					sRespond = String.Format(sRespond, String.Format("<SMS name=\"{0}\" number=\"{1}\" date=\"{2}\" time=\"{3}\">{4}</SMS>",
						System.Security.SecurityElement.Escape(((SMS)m_oAllSMS[m_iLastSMSIndex]).Name),
						System.Security.SecurityElement.Escape(((SMS)m_oAllSMS[m_iLastSMSIndex]).Number),
						System.Security.SecurityElement.Escape(((SMS)m_oAllSMS[m_iLastSMSIndex]).Date),
						System.Security.SecurityElement.Escape(((SMS)m_oAllSMS[m_iLastSMSIndex]).Time),
						System.Security.SecurityElement.Escape(((SMS)m_oAllSMS[m_iLastSMSIndex]).Message)));
					pi_oArgs.Client.Send(sRespond);
				}
			}
			// <SendATCommand>AT</SendATCommand>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::SendATCommand");
			if(oXmlNode != null)
			{
				oMyTools.ApplySetting(oXmlNode, ref sCommand);
				SendATCommand(sCommand);
            // The reply is whatever SendATCommand left in m_sRecvBuffer; appending "" turns null
            // into an empty string before escaping.
            sRespond = String.Format(m_cREMOTEHEADER, "<ATResponse>"+System.Security.SecurityElement.Escape(m_sRecvBuffer+"")+"</ATResponse>");
				pi_oArgs.Client.Send(sRespond);
			}
			// <SendKey>ENTER</SendKey>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::SendKey");
			if(oXmlNode != null)
			{
				oMyTools.ApplySetting(oXmlNode, ref sCommand);
				if(sCommand!=null)
				{
					SendKeyPad(sCommand);
				}
			}
			// <SendSMS name="xyz" number="1234567">Text message</SendSMS>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::SendSMS");
			if(oXmlNode != null)
			{
				oMyTools.ApplySetting(oXmlNode, ref sCommand);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("name"), ref sNameOrId);
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("number"), ref sNumber);
				// Uses the same name-to-number lookup as Dial; the reply is SMSSent with True or
				// False.
				if(sNameOrId != null && sNumber==null)
				{
					sNumber = FindNumber(sNameOrId, 0);
				}
				if(sNumber != null)
				{
					if(SendSMS(sNumber, sCommand))
					{
						sCommand = "True";
					}
					else
					{
						sCommand = "False";
					}
					sRespond = String.Format(m_cREMOTEHEADER, "<SMSSent>"+sCommand+"</SMSSent>");
					pi_oArgs.Client.Send(sRespond);
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cINVALIDRECIPIENT));
				}
			}
			// <RemoteKeyHandler>true</RemoteKeyHandler>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::RemoteKeyHandler");
			if(oXmlNode != null)
			{
				// Only the text "true", in any case, lets this window handle keys; any other text,
				// including empty, sets m_fDontHandleKeys.
				if(oXmlNode.InnerText.ToLower().Equals("true"))
				{
					m_fDontHandleKeys = false;
				}
				else
				{
					m_fDontHandleKeys = true;
				}
			}
			// <ForceDisconnect/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::ForceDisconnect");
			if(oXmlNode != null)
			{
				ForceDisconnect();
			}
			// <ReInit/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::ReInit");
			if(oXmlNode != null)
			{
				ReInitPhone();
			}
			// <LockRemoteKeys>true</LockRemoteKeys>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::LockRemoteKeys");
			if(oXmlNode != null)
			{
				// Same true-or-anything-else rule; the form is then invalidated so the new key
				// state is repainted.
				if(oXmlNode.InnerText.ToLower().Equals("true"))
				{
					m_fRemoteKeysLocked = true;
				}
				else
				{
					m_fRemoteKeysLocked = false;
				}
				SetRemoteKeyState();
                this.Invalidate();
			}
			// <GetAllSMS/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetAllSMS");
			if(oXmlNode != null)
			{
				sRespond = GetAllSMSXml();
				pi_oArgs.Client.Send(sRespond);
			}
			// <DeleteSMS index="1"/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::DeleteSMS");
			if(oXmlNode != null)
			{
				// An index of zero or below, including a missing attribute that leaves 0, deletes
				// nothing.
				oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("index"), ref iMessIndex);
				if(iMessIndex > 0)
				{
					DeleteSMS(iMessIndex);
				}
			}
			// <RefreshSMS/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::RefreshSMS");
			if(oXmlNode != null)
			{
				// Messages are re-read from m_sSMSStore with index -1 before the full list is
				// returned.
				ReadSMS(m_sSMSStore, -1);
				sRespond = GetAllSMSXml();
				pi_oArgs.Client.Send(sRespond);
			}
			// <GetConfig/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetConfig");
			if(oXmlNode != null)
			{
				// The configuration document goes out as it stands, without the m_cREMOTEHEADER
				// wrapper the other replies get.
				sRespond = m_oXMLCfg.InnerXml;
				pi_oArgs.Client.Send(sRespond);
			}
			// <GetBTDevices/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetBTDevices");
			if(oXmlNode != null)
			{
				// Every Bluetooth command needs m_oBTH; without it the client gets the
				// no-Bluetooth error.
				if(m_oBTH != null)
				{
					sRespond = GetBTDevicesXml();
					pi_oArgs.Client.Send(sRespond);
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}
			// <InquireBTDevices/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::InquireBTDevices");
			if(oXmlNode != null)
			{
				if(m_oBTH != null)
				{
					m_oBTH.StartInquiry();
					// Waits 12 s for the inquiry on the UI thread. For that time the window and
					// the remote thread blocked in Invoke both stall.
					System.Threading.Thread.Sleep(12000);
					sRespond = GetBTDevicesXml();
					pi_oArgs.Client.Send(sRespond);
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}
			// <GetBTServices device="XYZ"/>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::GetBTServices");
			if(oXmlNode != null)
			{
				if(m_oBTH != null)
				{
					oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("device"), ref sNameOrId);
					// A missing device attribute passes null, which yields an empty service list.
					sRespond = GetBTServicesXml(sNameOrId);
					pi_oArgs.Client.Send(sRespond);
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}
			// <BTConnectHSP device="xyz">true</BTConnectHSP>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::BTConnectHSP");
			if(oXmlNode != null)
			{
				if(m_oBTH != null)
				{
					string sDevice = null;
					oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("device"), ref sDevice);
					if(sDevice != null)
					{
						// Convert.ToBoolean accepts only "true" or "false"; any other text throws
						// and ends in the error reply.
						ConnectBTHeadset(sDevice, Convert.ToBoolean(oXmlNode.InnerText.ToLower()));
					}
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}
			// <BTConnectSPP device="xyz">true</BTConnectSPP>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::BTConnectSPP");
			if(oXmlNode != null)
			{
				if(m_oBTH != null)
				{
					string sDevice = null;
					oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("device"), ref sDevice);
					if(sDevice != null)
					{
						// The third argument is false for SPP and true for DUN below.
						ConnectBTSerial(sDevice, Convert.ToBoolean(oXmlNode.InnerText.ToLower()), false);
					}
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}
			// <BTConnectDUN device="xyz">true</BTConnectDUN>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::BTConnectDUN");
			if(oXmlNode != null)
			{
				if(m_oBTH != null)
				{
					string sDevice = null;
					oMyTools.ApplySetting(oXmlNode.Attributes.GetNamedItem("device"), ref sDevice);
					if(sDevice != null)
					{
						ConnectBTSerial(sDevice, Convert.ToBoolean(oXmlNode.InnerText.ToLower()), true);
					}
				}
				else
				{
					pi_oArgs.Client.Send(string.Format(m_cREMOTEERROR, m_cNOBLUETOOTH));
				}
			}			
			// <ReadText>xyz</ReadText>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::ReadText");
			if(oXmlNode != null)
			{
				DoSay(oXmlNode.InnerText);
			}
			// <SwitchKeyMap>xyz</SwitchKeyMap>
			oXmlNode = pi_oDoc.SelectSingleNode("descendant::SwitchKeyMap");
			if(oXmlNode != null)
			{
				DoSwitchMap(oXmlNode.InnerText, "");
			}
			return false;
		}

		/// <summary>
		/// Timer callbacks run on a pool thread. The first call reposts itself with BeginInvoke and
		/// returns. The second call, on the UI thread, disposes the one-shot timer and gives focus
		/// to the form and then to lstNames.
		/// </summary>
		private void SetPhoCoFocus(Object pi_oState)
		{
			// the timer calls on a thread of its own; the window is the UI thread's
			if (InvokeRequired)
			{
				BeginInvoke(new TimerCallback(SetPhoCoFocus), pi_oState);
				return;
			}
			m_oTmrSetFocus.Dispose();
			m_oTmrSetFocus = null;
			User.SetFocus(this.Handle);
			lstNames.Focus();
		}

		/// <summary>
		/// Builds PhoneControl.NET/BTDevices with one BTDevice element per known device: the name
		/// as text and the address, class, pairing and service count as attributes.
		/// </summary>
		private string GetBTDevicesXml()
		{
			XmlNode oNode = null;
			XmlNode oRoot = null;
			XmlDocument oTmpDoc = new XmlDocument();
			XmlNode oAttr = null;
			string sClass = null;

			oRoot = oTmpDoc.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneControl.NET", ""));
			oRoot = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "BTDevices", null));
			foreach (BTDevice oDevice in BTDevice.BTDevices().Values)
			{
				sClass = null;
				oNode = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "BTDevice", null));
				oNode.InnerText = oDevice.NameString;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("BDA"));
				oAttr.Value = oDevice.BDAString;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("class"));
				switch (oDevice.DevClassMajor)
				{
					case BTMajorDevClass.Computer:
						sClass = oDevice.DevClassComputer.ToString();
						break;
					case BTMajorDevClass.AudioVideo:
						sClass = oDevice.DevClassAudioVideo.ToString();
						break;
					case BTMajorDevClass.Phone:
						sClass = oDevice.DevClassPhone.ToString();
						break;
					case BTMajorDevClass.Uncategorized:
						sClass = BTMajorDevClass.Uncategorized.ToString();
						break;
					case BTMajorDevClass.Network:
						break;
				}
				// The class attribute is the minor class plus the major class. Network has no
				// minor, so it gives "-Network", and Uncategorized gives
				// "Uncategorized-Uncategorized".
				sClass += "-" + oDevice.DevClassMajor.ToString();
				oAttr.Value = sClass;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("isPaired"));
				oAttr.Value = oDevice.IsPaired.ToString();
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("services"));
				oAttr.Value = oDevice.BTServices.Count.ToString();
			}
			return oTmpDoc.InnerXml;
		}

		/// <summary>
		/// Services are refreshed through m_oBTH before listing. An unknown device still returns a
		/// BTServices element that carries only its device attribute.
		/// </summary>
		private string GetBTServicesXml(string pi_sDevice)
		{
			XmlNode oNode = null;
			XmlNode oRoot = null;
			XmlDocument oTmpDoc = new XmlDocument();
			XmlNode oAttr = null;
			BTDevice oDevice = BTDevice.FindDevice(pi_sDevice);

			oRoot = oTmpDoc.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneControl.NET", ""));
			oRoot = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "BTServices", null));
			oAttr = oRoot.Attributes.Append(oTmpDoc.CreateAttribute("device"));
			oAttr.Value = pi_sDevice;
			if(oDevice != null)
			{
				m_oBTH.RefreshServices(oDevice);
				foreach (BTService oService in oDevice.BTServices.Values)
				{
					oNode = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "BTService", null));
					oNode.InnerText = oService.Name;
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("guid"));
					oAttr.Value = oService.Guid.ToString();
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("state"));
					oAttr.Value = oService.State.ToString();
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("connectedPort"));
					oAttr.Value = oService.ConnectedPort.ToString();
				}			
			}
			return oTmpDoc.InnerXml;
		}
		/// <summary>
		/// Lists m_oAllSMS in its current order; XmlDocument escapes the text and attributes when
		/// serialising.
		/// </summary>
		private string GetAllSMSXml()
		{
			XmlNode oNode = null;
			XmlNode oRoot = null;
			XmlDocument oTmpDoc = new XmlDocument();
			XmlNode oAttr = null;

			oRoot = oTmpDoc.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneControl.NET", ""));
			oRoot = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "AllSMS", null));
			foreach (SMS oMess in m_oAllSMS)
			{
				oNode = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "SMS", null));
				oNode.InnerText = oMess.Message;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("index"));
				oAttr.Value = oMess.Index.ToString();
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("name"));
				oAttr.Value = oMess.Name;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("number"));
				oAttr.Value = oMess.Number;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("date"));
				oAttr.Value = oMess.Date;
				oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("time"));
				oAttr.Value = oMess.Time;
			}
			return oTmpDoc.InnerXml;
		}

		/// <summary>
		/// Returns only the root element when no book matches the name. A matching book's DataSet
		/// XML becomes the root's content, preceded by an xml declaration that carries the book's
		/// encoding. Any exception is swallowed, returning what was built so far.
		/// </summary>
		private string GetPBXml(string pi_sName)
		{
			XmlNode oNode = null;
			XmlNode oRoot = null;
			XmlDocument oTmpDoc = new XmlDocument();
			DataSet oXmlDS = null;

			// Set root structure
			oRoot = oTmpDoc.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneControl.NET", ""));
			// Cycle through all works PB's and search
			foreach(PhoneCtlPB oCurPB in m_oPhoneBooks)
			{
				if(oCurPB.Name == pi_sName)
				{
					string sEntries = null;
					try
					{
						// We must read it from disk to regenerate the XML
						if(oCurPB.PBEntries.Rows.Count==0)
						{
							this.SwitchToPhonebook(oCurPB.Id);
						}
						oXmlDS = oCurPB.PBEntries.DataSet;
						// First child has to be the XML processing instruction!!!!
						XmlProcessingInstruction xmlPI = oTmpDoc.CreateProcessingInstruction("xml","version=\"1.0\" encoding=\""+oCurPB.Encoding+"\"");
						oTmpDoc.InsertBefore(xmlPI, oTmpDoc.FirstChild);
						sEntries = oXmlDS.GetXml();
						// Removes every CR, LF and tab, including any inside entry values, so the
						// result is one line.
						sEntries = sEntries.Replace("\r", "");
						sEntries = sEntries.Replace("\n", "");
						sEntries = sEntries.Replace("\t", "");
						if(sEntries == null || sEntries == "")
						{
							oNode = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneBook", ""));
							oNode = oNode.Attributes.Append(oTmpDoc.CreateAttribute("empty"));
							oNode.Value = "True";
						}
						else
						{
							// Set dataset structure
							oRoot.InnerXml = sEntries;
						}
						// Set handle
						oNode = oRoot.FirstChild;
						oNode = oNode.Attributes.Append(oTmpDoc.CreateAttribute("id"));
						oNode.Value = oCurPB.Name;
					}
					catch (Exception)
					{
					}
					break;
				}
			}
			return oTmpDoc.InnerXml;
		}

		/// <summary>
		/// Only books marked InUse are listed, with each flag written as True or False.
		/// </summary>
		private string GetPBCollectionXml()
		{
			XmlNode oNode = null;
			XmlNode oAttr = null;
			XmlNode oRoot = null;
			XmlDocument oTmpDoc = new XmlDocument();

			oRoot = oTmpDoc.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneControl.NET", null));
			oRoot = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneBooks", null));
			foreach (PhoneCtlPB oPB in m_oPhoneBooks)
			{
				if(oPB.InUse)
				{
					oNode = oRoot.AppendChild(oTmpDoc.CreateNode(XmlNodeType.Element, "PhoneBook", null));
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("id"));
					oAttr.Value = oPB.Name;
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("static"));
					oAttr.Value = oPB.Static.ToString();
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("showDate"));
					oAttr.Value = oPB.ShowDate.ToString();
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("showTime"));
					oAttr.Value = oPB.ShowTime.ToString();
					oAttr = oNode.Attributes.Append(oTmpDoc.CreateAttribute("sorted"));
					oAttr.Value = oPB.Sorted.ToString();
				}
			}
			return oTmpDoc.InnerXml;
		}

		/// <summary>
		/// Sends to every connected client rather than one sender. The lock keeps sends from the
		/// Bluetooth handlers and other threads from interleaving.
		/// </summary>
		private void SendRemoteEvent(string pi_sXML)
		{
			if(m_oRemote != null)
			{
				lock(this)
				{
					m_oRemote.Send(String.Format(m_cREMOTEHEADER, pi_sXML));
				}
			}
		}
		#endregion

		#region Symbian Connector Events
		private void m_oSymbianContacts_DoEvents(object sender, EventArgs e)
		{
			Application.DoEvents();
		}
		#endregion

		#region Debugging routines

		private void Test()
		{
		}
		#endregion

		/// <summary>
		/// Matches ParseXml so the remote thread can Invoke it on the UI thread.
		/// </summary>
		delegate bool DelegateParseXml(XmlDocument pi_oDoc, DataArrivedArgs e);
		delegate void DelegateReInitPhone(bool pi_fInit2Direct);

		#region BT Subsystem

		private void m_oBTH_SPPStateChange(BTDevice device, short Port, bool Connected)
		{
			// sent first: a lost link re-inits, which reports the link anew
			SendRemoteEvent(String.Format("<BTService type=\"{0}\" device=\"{1}\" connected=\"{2}\" />", "SPP", device.NameString, Connected.ToString()));
			// Only a drop on the port this app uses raises the escalation to level 3. A connect on
			// that port records the device if none is set yet.
			if( m_iPort == Port && Connected==false )
			{
				m_iEscalationLevel = 3;
				this.EscalateTimeout();
				this.WriteLog("Bluetooth SPP on device '"+device.NameString+"' has lost connection!");
			}
			if(m_iPort == Port)
			{
				if(Connected==true && m_oBTDevice==null)
				{
					m_oBTDevice = device;
				}
			}
		}

		private void m_oBTH_DUNStateChange(BTDevice device, short Port, bool Connected)
		{
			// sent first: a lost link re-inits, which reports the link anew
			SendRemoteEvent(String.Format("<BTService type=\"{0}\" device=\"{1}\" connected=\"{2}\" />", "DUN", device.NameString, Connected.ToString()));
			if( m_iPort == Port && Connected==false )
			{
				m_iEscalationLevel = 3;
				this.EscalateTimeout();
				this.WriteLog("Bluetooth DUN on device '"+device.NameString+"' has lost connection!");
			}
		}

		private void m_oBTH_HSPStateChange(BTDevice device, int Handle, int Status)
		{
			// Status 0 counts as connected; any other value is taken as disconnected and hides the
			// headset panel.
			if(Status == 0)
			{
				this.WriteLog("Bluetooth headset on device '"+device.NameString+"' connected!");
				pnlHeadset.Visible=true;
			}
			else
			{
				this.WriteLog("Bluetooth headset on device '"+device.NameString+"' disconnected!");
				pnlHeadset.Visible=false;
			}
			SendRemoteEvent(String.Format("<BTService type=\"{0}\" device=\"{1}\" connected=\"{2}\" />", "HSP", device.NameString, Status == 0 ? true.ToString() : false.ToString()));
		}
		#endregion

		/// <summary>
		/// The text before the first "::" is trimmed and lowercased to choose the action. For
		/// example, "AtCommand :: AT+CSQ" sends "AT+CSQ". Lines with no "::" or another prefix are
		/// skipped. An exception, such as a missing file, is logged and stops the rest of the
		/// script.
		/// </summary>
		private void DoUserScript(string pi_sScriptFile)
		{
			// one action a line, as a user button names it: atcommand::X or func::Y
			try
			{
				foreach(string sLine in System.IO.File.ReadAllLines(pi_sScriptFile))
				{
					int iPos = sLine.IndexOf("::");
					switch(iPos > -1 ? sLine.Substring(0, iPos).Trim().ToLower() : "")
					{
						case "atcommand":
							DoUserCommand(sLine.Substring(iPos+2).Trim());
							break;
						case "func":
							DoUserFunction(sLine.Substring(iPos+2).Trim());
							break;
					}
				}
			}
			catch (Exception e)
			{
				this.WriteLog("Exception in user script \""+pi_sScriptFile+"\": "+e.Message);
			}
		}

		private void DoUserCommand(string pi_sCommand)
		{
			SendATCommand(pi_sCommand);
			// The result is judged from m_sRecvBuffer, which SendATCommand fills.
			if(IsError(m_sRecvBuffer))
			{
				WriteLog("Error in user command: \""+pi_sCommand+"\"");
			}
		}

		private void DoUserFunction(string pi_sFunction)
		{
			// Text without "(" is ignored. For "connectHeadset('My Set', true)", the name is
			// "connectHeadset" and the parameters are "'My Set'" and "true", with the quotes
			// stripped before use.
			int iParensPos = pi_sFunction.IndexOf("(");
			if(iParensPos>-1)
			{
				string sFunction = pi_sFunction.Substring(0, iParensPos);
				// The length drops "(" and the final character, on the rule that the text ends in
				// ")". For "f()", with length 3 and position 1, this gives one empty parameter.
				string[] sParams = pi_sFunction.Substring(iParensPos+1, pi_sFunction.Length-iParensPos-2).Split(",".ToCharArray());
				for(int i=0; i<sParams.Length; i++)
				{
					sParams[i] = sParams[i].Trim();
				}
				try
				{
					// Names match without regard to case; unknown names do nothing.
					switch (sFunction.ToLower())
					{
						case "connectheadset":
							if(sParams.Length >= 2)
							{
								if(m_oBTH != null)
								{
									this.ConnectBTHeadset(sParams[0].Replace("'", ""), Convert.ToBoolean(sParams[1].ToLower()));
								}
							}
							else
							{
								this.WriteLog(String.Format(m_cPARAMETERERROR, sFunction));
							}
							break;
						case "phonebookup":
							lstNames.PageUp();
							break;
						case "phonebookdown":
							lstNames.PageDown();
							break;
						case "forcedisconnect":
							this.ForceDisconnect();
							break;
						default:
							break;
					}
				}
				catch (Exception e)
				{
					this.WriteLog("Exception in calling internal function: "+e.ToString());
				}
			}
		}

		private void btnSwitchMode_Click(object sender, EventArgs e)
		{
			// Hiding the text box enables OK. Showing it disables OK while the text is empty.
			if(txtSMS.Visible)
			{
				txtSMS.Visible = false;
				btnOK.Enabled = true;
			}
			else
			{
				txtSMS.Visible = true;
				if(txtSMS.Text == "")
				{
					btnOK.Enabled = false;
				}
			}
		}

		private void lstPredefSMS_DoubleClick(object sender, EventArgs e)
		{
			// Copies the chosen predefined text into the message box and shows it.
			if(lstPredefSMS.SelectedIndex != -1)
			{
				txtSMS.Visible = true;
				txtSMS.Text = lstPredefSMS.Items[lstPredefSMS.SelectedIndex].Text;
			}
		}
	}
}
