/*
 * Drives a phone-control server over a TCP connection with small XML messages and turns its
 * replies into .NET events. Init connects to an IPv4 address and starts ReceiverThread. Each
 * command method rebuilds the shared outgoing document with InitDOM, adds one element under its
 * root, and hands it to SendXML, which writes it ended by a single CR. The receiver collects bytes
 * up to a CR, splits them into messages, picks each message's encoding and passes it to ParseXML,
 * which raises the matching events on the receiver thread. Deinit stops that thread and closes the
 * socket, and commands need a prior Init.
 */
using System;
using System.Xml;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;

namespace PhoneControl
{
	public class PhoCoInterface
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public PhoCoInterface()
		{
			m_oXMLout = new System.Xml.XmlDocument();
		}

		#region EventHandlers	
		/// <summary>
		/// All events below are raised from ParseXML on the receiver thread started by Init, not on
		/// the thread that called a command, so their handlers run on that thread.
		/// </summary>
		public delegate void	SignalQualityHandler(object sender, SignalQualityArgs e);
		public event			SignalQualityHandler SignalQuality;

		public delegate void	BatteryStatusHandler(object sender, BatteryStatusArgs e);
		public event			BatteryStatusHandler BatteryStatus;
		
		public delegate void	InCallHandler(object sender, BoolArgs e);
		public event			InCallHandler InCall;
		
		public event			EventHandler ConnectionLost;
		
		public event			EventHandler ConnectionRecovered;
		
		public delegate void	IncomingCallHandler(object sender, IncomingCallArgs e);
		public event			IncomingCallHandler IncomingCall;
		
		public delegate void	IncomingSMSHandler(object sender, IncomingSMSArgs e);
		public event			IncomingSMSHandler IncomingSMS;
		
		public delegate void	InitDoneHandler(object sender, InitDoneArgs e);
		public event			InitDoneHandler InitDone;
		
		public delegate void	SMSSentHandler(object sender, BoolArgs e);
		public event			SMSSentHandler SMSSent;
		
		public delegate void	RemoteKeyHandler(object sender, RemoteKeyArgs e);
		public event			RemoteKeyHandler RemoteKey;
		
		public event			EventHandler Connected;
		
		public event			EventHandler Disconnected;
		
		/// <summary>
		/// Raised when the receive loop hits a socket error or the server closes the connection.
		/// The receiver thread has ended by then, so no further events arrive after it.
		/// </summary>
		public delegate void	ErrorHandler(object sender, SocketException e);
		public event			ErrorHandler Error;
			
		
		public delegate void	PhonebookEntryHandler(object sender, PhonebookEntryArgs e);
		public event			PhonebookEntryHandler PhonebookEntry;
			

		
		/// <summary>
		/// Raised only with at least one item. An empty list from the server raises none of
		/// Phonebooks, AllSMS, BTDevices or BTServices.
		/// </summary>
		public delegate void	PhonebooksHandler(object sender, Phonebook[] Phonebooks);
		public event			PhonebooksHandler Phonebooks;

		
		public delegate void	ATResponseHandler(object sender, string ATResponse);
		public event			ATResponseHandler ATResponse;
			

		public delegate void	AllSMSHandler(object sender, SMS[] AllSMS);
		public event			AllSMSHandler AllSMS;

		public delegate void	BTDevicesHandler(object sender, BTDevice[] BTDevices);
		public event			BTDevicesHandler BTDevices;

		public delegate void	BTServicesHandler(object sender, string BTDevice, BTService[] BTServices);
		public event			BTServicesHandler BTServices;

		public delegate void	OperatorHandler(object sender, string Operator);
		public event			OperatorHandler Operator;

		#endregion

		#region member variables	
		/// <summary>
		/// One document is reused for every outgoing command. InitDOM reloads it before each
		/// command, so no element from an earlier command is sent again.
		/// </summary>
		XmlDocument	m_oXMLout = null;
		#endregion
		
		#region PhoneControl-functions				
		public void Init(int pi_iPort, string pi_sHost)
		{

			m_oClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			IPEndPoint ep = new IPEndPoint(IPAddress.Parse(pi_sHost), pi_iPort);
			m_oClient.Connect(ep);
			
			m_oCliThread = new Thread(new ThreadStart(ReceiverThread));	
			m_oCliThread.Start();
		}

		/// <summary>
		/// Must follow Init. Both fields are cleared here, so calling it twice, or before Init,
		/// fails on a null reference. The receiver thread is stopped before the socket is shut down
		/// and closed.
		/// </summary>
		public void Deinit()
		{
			m_oCliThread.Abort();
			m_oCliThread = null;
			try
			{
				m_oClient.Shutdown(SocketShutdown.Both);
			}
			catch(SocketException)
			{
				// a connection the server has reset is no longer connected; it is closed all the same
			}
			m_oClient.Close();
			m_oClient = null;
		}

		public void GetPhonebooks()
		{
			InitDOM();
			// ChildNodes[1] is the PhoneControl.NET root element, because MakeRoot puts the XML
			// declaration at index 0. Every command method appends its element there.
			AddNode("GetPhoneBooks", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void GetPhonebook()
		{ GetPhonebook(null); }
		public void GetPhonebook(string pi_sPbkName)
		{
			InitDOM();
			XmlNode oNodePbk = AddNode("GetPhoneBook", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			// Without a name no id attribute is sent. The parameterless overload uses this.
			if (pi_sPbkName != null) AddAttribute("id", pi_sPbkName, oNodePbk, m_oXMLout);
			SendXML();
		}

		public void Hide()
		{
			InitDOM();
			AddNode("Hide", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}
		
		public void Show(int pi_iHandle, bool pi_fCopyBackground, bool pi_fResize)
		{
			InitDOM();
			XmlNode oNode;
			oNode = AddNode("Show", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			// A handle of 0 sends a bare Show element. Otherwise all three attributes are sent,
			// the booleans as "True" or "False" from bool.ToString.
			if (pi_iHandle != 0) 
			{
				AddAttribute("handle", pi_iHandle.ToString(), oNode, m_oXMLout);
				AddAttribute("copyBackground", pi_fCopyBackground.ToString(), oNode, m_oXMLout);
				AddAttribute("resize", pi_fResize.ToString(), oNode, m_oXMLout);
			}
			SendXML();
		}
		
		public void Quit()
		{
			InitDOM();
			AddNode("Quit", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}
			
		public void Accept()
		{
			InitDOM();
			AddNode("Accept", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void Dial(string pi_sNumber)
		{
			// A null or empty number sends nothing and reports nothing to the caller.
			if (pi_sNumber != null && pi_sNumber != "")
			{
				InitDOM();
				XmlNode oNode = AddNode("Dial", null, m_oXMLout.ChildNodes[1], m_oXMLout);
				AddAttribute("number", pi_sNumber, oNode, m_oXMLout);
				SendXML();			
			}
		}
		
		public void Hangup()
		{
			InitDOM();
			AddNode("Hangup", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void RefreshPhonebook()
		{ RefreshPhonebook(null); }
		public void RefreshPhonebook(string pi_sPbkName)
		{
			InitDOM();
			XmlNode oNode = AddNode("RefreshPhoneBook", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			if (pi_sPbkName != null) AddAttribute("id", pi_sPbkName, oNode, m_oXMLout);
			SendXML();
		}


		public void SendKey(string pi_sKeys)
		{
			InitDOM();
			// The keys go as element text, and null leaves the element without text.
			AddNode("SendKey", pi_sKeys, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void SendSMS(string pi_sNumber, string pi_sMessage)
		{
			// Same rule as Dial. The message becomes the element text and the number an attribute.
			if (pi_sNumber != null && pi_sNumber != "")
			{
				InitDOM();
				XmlNode oNode = AddNode("SendSMS", pi_sMessage, m_oXMLout.ChildNodes[1], m_oXMLout);
				AddAttribute("number", pi_sNumber, oNode, m_oXMLout);
				SendXML();
			}
		}

		public void SendATCommand(string pi_sCmd)
		{
			InitDOM();
			AddNode("SendATCommand", pi_sCmd, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();			
		}

		public void ForceDisconnect()
		{
			InitDOM();
			AddNode("ForceDisconnect", null, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();			
		}
			
		public void RefreshSMS()
		{
			InitDOM();
			AddNode("RefreshSMS", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void LockRemoteKeys(bool pi_fState)
		{
			InitDOM();
			// The state goes as element text "True" or "False".
			AddNode("LockRemoteKeys",   pi_fState.ToString(), m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void ReInit()
		{
			InitDOM();
			AddNode("ReInit", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}
			
		public void GetAllSMS()
		{
			InitDOM();
			AddNode("GetAllSMS", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}
		
		public void GetConfig()
		{
			InitDOM();
			AddNode("GetConfig", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}
		
		public void GetBTDevices()
		{
			InitDOM();
			AddNode("GetBTDevices", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void InquireBTDevices()
		{
			InitDOM();
			AddNode("InquireBTDevices", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void GetBTServices(string pi_sDevice)
		{
			InitDOM();
			XmlNode oNode;
			oNode = AddNode("GetBTServices", "", m_oXMLout.ChildNodes[1], m_oXMLout);
			AddAttribute("device", pi_sDevice, oNode, m_oXMLout);
			SendXML();
		}
		
		public void BTConnectHSP(string pi_sDevice, bool pi_fState)
		{
			InitDOM();
			XmlNode oNode;
			// The state goes as element text "True" or "False" and the device as an attribute. The
			// SPP and DUN variants below build the same shape.
			oNode = AddNode("BTConnectHSP", pi_fState.ToString(), m_oXMLout.ChildNodes[1], m_oXMLout);
			AddAttribute("device", pi_sDevice, oNode, m_oXMLout);
			SendXML();
		}

		public void BTConnectSPP(string pi_sDevice, bool pi_fState)
		{
			InitDOM();
			XmlNode oNode;
			oNode = AddNode("BTConnectSPP", pi_fState.ToString(), m_oXMLout.ChildNodes[1], m_oXMLout);
			AddAttribute("device", pi_sDevice, oNode, m_oXMLout);
			SendXML();
		}

		public void BTConnectDUN(string pi_sDevice, bool pi_fState)
		{
			InitDOM();
			XmlNode oNode;
			oNode = AddNode("BTConnectDUN", pi_fState.ToString(), m_oXMLout.ChildNodes[1], m_oXMLout);
			AddAttribute("device", pi_sDevice, oNode, m_oXMLout);
			SendXML();
		}

		public void ReadText(string pi_sText)
		{
			InitDOM();
			AddNode("ReadText", pi_sText, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		public void SwitchKeyMap(string pi_sKeyMap)
		{
			InitDOM();
			AddNode("SwitchKeyMap", pi_sKeyMap, m_oXMLout.ChildNodes[1], m_oXMLout);
			SendXML();
		}

		#endregion

		#region private functions
		void InitDOM()
		{
			MakeRoot(m_oXMLout);
		}

		/// <summary>
		/// Writes CR and LF of the serialized document as character references, so the single CR
		/// appended afterwards is the only terminator the receiver sees, and line breaks in a text
		/// (an SMS) arrive. Send failures are only written to the debug output, and the caller is
		/// not told.
		/// </summary>
		void SendXML()
		{
			string sToSend = null;

			sToSend = m_oXMLout.InnerXml.Replace("\r","&#13;");
			sToSend = sToSend.Replace("\n","&#10;");

			try
			{
				// Encoded as UTF-8, matching the encoding named in the declaration MakeRoot
				// writes.
				Byte[] byToSend = Encoding.UTF8.GetBytes(sToSend + "\r");
				m_oClient.Send(byToSend);
				Debug.WriteLine("XML sent: " + sToSend);
			}
			catch(Exception e)
			{
				Debug.WriteLine("Exception in SendXML:" + e.ToString());
			}
		}

		/// <summary>
		/// LoadXml replaces the whole document with an empty root element. The declaration (1.0,
		/// UTF-8, standalone yes) is then inserted before it, giving &lt;?xml version="1.0"
		/// encoding="UTF-8" standalone="yes"?&gt;&lt;PhoneControl.NET /&gt;.
		/// </summary>
		void MakeRoot(XmlDocument pi_oXML)
		{
			pi_oXML.LoadXml("<PhoneControl.NET/>");
			XmlDeclaration oXmlDec = pi_oXML.CreateXmlDeclaration("1.0", "UTF-8", "yes");
			pi_oXML.InsertBefore(oXmlDec, pi_oXML.FirstChild);
		}
		
		/// <summary>
		/// Loops until a socket error or a zero-byte read ends it through Error, or until Deinit
		/// stops the thread. iRecCnt is the number of buffered bytes not yet parsed.
		/// </summary>
		void ReceiverThread()
		{			
			int		iRecCnt		= 0;
			int		iLength		= 0;
			byte[]	RecBuf		= new Byte[131072];
			string	sInXML = null;
			
			for (;;)
			{
				try
				{
					// Receives into the free tail of a 128 KiB buffer, which doubles when a message
					// fills it before its CR.
					if (iRecCnt == RecBuf.Length) Array.Resize(ref RecBuf, RecBuf.Length * 2);
					iLength = m_oClient.Receive(RecBuf, iRecCnt, RecBuf.Length - iRecCnt, SocketFlags.None);
					// Zero bytes: the server has closed the connection; reported below as a reset.
					if (iLength == 0) throw new SocketException((int)SocketError.ConnectionReset);

					iRecCnt += iLength;

					// The received bytes count as complete only when the last one is CR (13),
					// the terminator that ends each message. Until then bytes keep
					// accumulating at RecBuf[iRecCnt], so one message may arrive over several
					// Receive calls. Several messages may arrive in one read: each CR ends
					// one, and each is decoded and parsed on its own.
					if (iRecCnt > 0 && RecBuf[iRecCnt - 1] == 13)
					{
						// Each pass handles one message. iPos scans to its CR, and ++iPos steps
						// past that CR to the next message's start. Example: buffered bytes
						// "A\rBC\r" (iRecCnt 5) give a message at 0 of length 1 and one at 2 of
						// length 2, then iStart becomes 5 and the loop ends. The scan cannot run
						// past the data because the last buffered byte is a CR.
						for (int iStart = 0, iPos = 0; iStart < iRecCnt; iStart = ++iPos)
						{
                					string sEncoding = "iso-8859-1";
                					while (RecBuf[iPos] != 13) iPos++;
                					// The bytes are first read as UTF-8 only to find an encoding
                					// in a prolog such as <?xml version="1.0" encoding="UTF-8"?>.
                					// 10 is the length of encoding=" and the value ends at the
                					// next quote. A bare "8859-1" becomes "iso-8859-1" so
                					// Encoding.GetEncoding accepts it.
                					string sSniff = Encoding.UTF8.GetString(RecBuf, iStart, iPos - iStart);
                					if (sSniff.StartsWith("<?"))
                					{
                						int iEncAttrPos = sSniff.IndexOf("encoding=\"");
                						if (iEncAttrPos > -1)
                						{
                							sEncoding = sSniff.Substring(iEncAttrPos+10, sSniff.IndexOf("\"", iEncAttrPos+10) - (iEncAttrPos+10));
                                    sEncoding = sEncoding.Trim();
                                    if (sEncoding.StartsWith("8859")) sEncoding = "iso-" + sEncoding;
                							}
                					}

						// Decodes the message, without its CR, with the encoding named in its
						// prolog. Without a prolog, iso-8859-1 is used, as the server sends it.
						sInXML = Encoding.GetEncoding(sEncoding).GetString(RecBuf, iStart, iPos - iStart);
						
						// The delegate is invoked directly, so ParseXML runs synchronously on this
						// thread and the next message waits until all its handlers return.
						DelegateParseXML oParseXML = new DelegateParseXML(ParseXML);
						oParseXML(sInXML);
						}

						// Reset only after all complete messages have been parsed.
						iRecCnt = 0;
					}
				}
				catch(SocketException e)
				{
					// Socket errors, a closed connection included, go to the Error event and
					// end the loop; the socket stays open until Deinit.
					if (null != Error) Error(this, e);
					return;
				}
				// Pauses 10 ms between reads whether or not a message was complete.
				Thread.Sleep(10);
			}
		}

		private delegate void DelegateParseXML(string pi_sXML);
		/// <summary>
		/// Checks one message for each known element in a fixed order and raises one event per
		/// element found, using only its first occurrence. One message can therefore raise several
		/// events. Any exception ends the parse, such as a missing required attribute (GetNamedItem
		/// returns null and reading Value throws) or a non-numeric value. The exception is only
		/// written to the debug output; events raised earlier stay raised and later sections are
		/// skipped.
		/// </summary>
		private void ParseXML(string pi_sXML)
		{
			Debug.WriteLine("XML received: " + pi_sXML);
			XmlDocument	XMLin	= new XmlDocument();
			// A null resolver keeps LoadXml from fetching external DTDs or entities the message
			// refers to.
			XMLin.XmlResolver = null;
			XmlNode		oNode	= null;

			try
			{
				XMLin.LoadXml(pi_sXML);

				// SignalQuality
				oNode = XMLin.SelectSingleNode("descendant::SignalQuality");
				if (null != oNode) 
				{
					// bars and value are both required. Convert.ToInt32 turns "3" into 3 and
					// throws FormatException on other text, which the catch logs.
					string sBars	= ((XmlAttribute)oNode.Attributes.GetNamedItem("bars")).Value.ToString();
					string sVal		= ((XmlAttribute)oNode.Attributes.GetNamedItem("value")).Value.ToString();
					int iVal		= (null != sVal)  ? Convert.ToInt32(sVal)  : 0;
					int iBars		= (null != sBars) ? Convert.ToInt32(sBars) : 0;

					if (null != SignalQuality) SignalQuality(this, new SignalQualityArgs(iVal, iBars));
				}

				// BatteryStatus
				oNode = XMLin.SelectSingleNode("descendant::BatteryStatus");
				if (null != oNode) 
				{
					string sVal			= ((XmlAttribute)oNode.Attributes.GetNamedItem("value")).Value.ToString();
					string sCharging	= null;
					
					// charging flag is optional
					if (null != (XmlAttribute)oNode.Attributes.GetNamedItem("charging"))
						sCharging		= ((XmlAttribute)oNode.Attributes.GetNamedItem("charging")).Value.ToString();
					int iVal			= (null != sVal)      ? Convert.ToInt32(sVal)      : 0;
					// Only the exact text "1" means charging. "true", "0" or a missing attribute
					// give false.
					bool fCharging		= (sCharging == "1")  ? true                       : false;

					if (null != BatteryStatus) BatteryStatus(this, new BatteryStatusArgs(iVal, fCharging));
				}

				// InCall
				oNode = XMLin.SelectSingleNode("descendant::InCall");
				if (null != oNode && null != InCall) 
				{
					// "true" in any case gives true, and all other text, empty included, gives
					// false. The subscriber check comes first, so nothing is read when no one
					// listens.
					if (oNode.InnerText.ToLower()=="true") 
						InCall(this, new BoolArgs(true));
					else	
						InCall(this, new BoolArgs(false));
				}

				// SMSSent
				oNode = XMLin.SelectSingleNode("descendant::SMSSent");
				if (null != oNode && null != SMSSent) 
				{
					if (oNode.InnerText.ToLower()=="true") 
						SMSSent(this, new BoolArgs(true));
					else	
						SMSSent(this, new BoolArgs(false));
				}
				
				// ConnectionLost
				oNode = XMLin.SelectSingleNode("descendant::ConnectionLost");
				if (null != oNode && null != ConnectionLost) 
					ConnectionLost(this, new EventArgs());

				// ConnectionRecovered
				oNode = XMLin.SelectSingleNode("descendant::ConnectionRecovered");
				if (null != oNode && null != ConnectionRecovered) 
					ConnectionRecovered(this, new EventArgs());

				// Connected
				oNode = XMLin.SelectSingleNode("descendant::Connected");
				if (null != oNode && null != Connected) 
					Connected(this, new EventArgs());

				// Disconnected
				oNode = XMLin.SelectSingleNode("descendant::Disconnected");
				if (null != oNode && null != Disconnected) 
					Disconnected(this, new EventArgs());

				// InitDone
				oNode = XMLin.SelectSingleNode("descendant::InitDone");
				if (null != oNode)
				{
					string sStage    = ((XmlAttribute)oNode.Attributes.GetNamedItem("stage")).Value.ToString();
					string sTimedOut = null;
					if (null != ((XmlAttribute)oNode.Attributes.GetNamedItem("timedOut")))
						sTimedOut	 = ((XmlAttribute)oNode.Attributes.GetNamedItem("timedOut")).Value.ToString();
					int iStage       = (null != sStage)    ? Convert.ToInt32(sStage)    : 0;
					// timedOut is optional. Convert.ToBoolean accepts "true" or "false" in any
					// case, while "1" throws and skips the rest of the parse.
					bool fTimedOut   = (null != sTimedOut) ? Convert.ToBoolean(sTimedOut) : false;

					if (null != InitDone) InitDone(this, new InitDoneArgs(iStage, fTimedOut));
				}
				
				// IncomingCall
				oNode = XMLin.SelectSingleNode("descendant::IncomingCall");
				if (null != oNode)
				{
					string sName   = ((XmlAttribute)oNode.Attributes.GetNamedItem("name")).Value.ToString();
					string sNumber = ((XmlAttribute)oNode.Attributes.GetNamedItem("number")).Value.ToString();
					// All three attributes are required even when empty. A missing one skips this
					// event and all later sections.
					string sPhoto  = ((XmlAttribute)oNode.Attributes.GetNamedItem("photo")).Value.ToString();

					if (null != IncomingCall) IncomingCall(this, new IncomingCallArgs(sName, sNumber, sPhoto));
				}

				// RemoteKey
				oNode = XMLin.SelectSingleNode("descendant::RemoteKey");
				if (null != oNode)
				{
					string sKey	  = ((XmlAttribute)oNode.Attributes.GetNamedItem("key")).Value.ToString();
					string sState = ((XmlAttribute)oNode.Attributes.GetNamedItem("state")).Value.ToString();

					// Only the exact text "pressed" gives true. Any other state is reported as
					// false.
					if (null != RemoteKey) RemoteKey(this, new RemoteKeyArgs(sKey, (sState == "pressed") ? true : false));
				}
				
				// IncomingSMS
				oNode = XMLin.SelectSingleNode("descendant::IncomingSMS");
				if (null != oNode)
				{
					string sMessage = oNode.InnerText.ToString();

					string sSenderName   = ((XmlAttribute)oNode.Attributes.GetNamedItem("name")).Value.ToString();
					string sSenderNumber = ((XmlAttribute)oNode.Attributes.GetNamedItem("number")).Value.ToString();

					// name, number, date and time are all required. Date and time are passed on as
					// strings, not parsed.
					string sRecvDate = ((XmlAttribute)oNode.Attributes.GetNamedItem("date")).Value.ToString();
					string sRecvTime = ((XmlAttribute)oNode.Attributes.GetNamedItem("time")).Value.ToString();

					if (null != IncomingSMS) IncomingSMS(this, new IncomingSMSArgs(sSenderName, sSenderNumber, sMessage, sRecvDate, sRecvTime));
				}

				// PhonebookEntry following GetPhonebook
				oNode = XMLin.SelectSingleNode("descendant::PhoneBook");
				// A GetPhonebooks reply also contains PhoneBook elements, so this section runs for
				// it too, on the first one. It raises events only when that phonebook has
				// PhoneBookEntry descendants: one per entry, each carrying the phonebook id.
				if (null != oNode && null != PhonebookEntry)
				{
					string sPbkName = ((XmlAttribute)oNode.Attributes.GetNamedItem("id")).Value.ToString();
					XmlNodeList oPhonebookEntries;
					oPhonebookEntries = oNode.SelectNodes("descendant::PhoneBookEntry");
					if (oPhonebookEntries.Count > 0)
					{
						string sName = null;
						string sNumber = null;
						string sType = null;

						foreach (XmlNode oEntry in oPhonebookEntries)
						{
							// Name, Number and Type must be child elements of the entry. A missing
							// one throws and stops the remaining entries.
							sName = oEntry.SelectSingleNode("Name").InnerText.ToString();
							sNumber = oEntry.SelectSingleNode("Number").InnerText.ToString();
							sType = oEntry.SelectSingleNode("Type").InnerText.ToString();

							PhonebookEntry(this, new PhonebookEntryArgs(sPbkName, sName, sNumber, sType));
						}
					}
				}

				// ATResponse
				oNode = XMLin.SelectSingleNode("descendant::ATResponse");
				if ((null != oNode) && (null != ATResponse))
					ATResponse(this, oNode.InnerText.ToString());
			
				// Phonebooks following GetPhonebooks
				oNode = XMLin.SelectSingleNode("descendant::PhoneBooks");
				if (null != oNode)
				{
					XmlNodeList oPhonebooks;							
					// Selects every PhoneBook in the document and reads id plus the four flags,
					// all required. ToBool maps "true" in any case to true.
					oPhonebooks = XMLin.SelectNodes("descendant::PhoneBook");
					if (oPhonebooks.Count > 0)
					{
						Phonebook[] aPbks = new Phonebook[oPhonebooks.Count];
						int i = 0;
						foreach (XmlNode oPhoneBook in oPhonebooks)
						{
							aPbks[i]          = new Phonebook();
							aPbks[i].Name     = ((XmlAttribute)oPhoneBook.Attributes.GetNamedItem("id")).Value.ToString();
							aPbks[i].IsStatic = ToBool(((XmlAttribute)oPhoneBook.Attributes.GetNamedItem("static")).Value.ToString());
							aPbks[i].IsSorted = ToBool(((XmlAttribute)oPhoneBook.Attributes.GetNamedItem("sorted")).Value.ToString());
							aPbks[i].ShowTime = ToBool(((XmlAttribute)oPhoneBook.Attributes.GetNamedItem("showTime")).Value.ToString());
							aPbks[i].ShowDate = ToBool(((XmlAttribute)oPhoneBook.Attributes.GetNamedItem("showDate")).Value.ToString());
							i++;
						}
						if (null != Phonebooks) Phonebooks(this, aPbks);
					}
				}
			
				// All SMS
				oNode = XMLin.SelectSingleNode("descendant::AllSMS");
				if (null != oNode)
				{
					XmlNodeList oAllSMS;							
					oAllSMS = XMLin.SelectNodes("descendant::SMS");
					if (oAllSMS.Count > 0)
					{
						SMS[] aSMS = new SMS[oAllSMS.Count];
						int i = 0;
						foreach (XmlNode oSMS in oAllSMS)
						{
							aSMS[i]         = new SMS();
							aSMS[i].Message = oSMS.InnerText;
							// index must be an integer, and name, number, date and time are
							// required. The element text is the message.
							aSMS[i].Index   = Convert.ToInt32(((XmlAttribute)oSMS.Attributes.GetNamedItem("index")).Value.ToString());
							aSMS[i].Sender  = ((XmlAttribute)oSMS.Attributes.GetNamedItem("name")).Value.ToString();
							aSMS[i].Number  = ((XmlAttribute)oSMS.Attributes.GetNamedItem("number")).Value.ToString();
							aSMS[i].SMSDate = ((XmlAttribute)oSMS.Attributes.GetNamedItem("date")).Value.ToString();
							aSMS[i].SMSTime = ((XmlAttribute)oSMS.Attributes.GetNamedItem("time")).Value.ToString();
							i++;
						}
						
						if (null != AllSMS) AllSMS(this, aSMS);
					}
				}
				 
				// BTDevices
				oNode = XMLin.SelectSingleNode("descendant::BTDevices");
				if (null != oNode)
				{
					XmlNodeList oBTDevices;							
					oBTDevices = XMLin.SelectNodes("descendant::BTDevice");
					if (oBTDevices.Count > 0)
					{
						BTDevice[] aDev = new BTDevice[oBTDevices.Count];
						int i = 0;
						foreach (XmlNode oBTDevice in oBTDevices)
						{
							aDev[i]           = new BTDevice();
							aDev[i].Name      = oBTDevice.InnerText;
							// BDA, class, isPaired and services are required. services must be an
							// integer, so "3" gives ServiceCnt 3.
							aDev[i].BDA       = ((XmlAttribute)oBTDevice.Attributes.GetNamedItem("BDA")).Value.ToString();
							aDev[i].DevClass  = ((XmlAttribute)oBTDevice.Attributes.GetNamedItem("class")).Value.ToString();
							aDev[i].Paired    = ToBool(((XmlAttribute)oBTDevice.Attributes.GetNamedItem("isPaired")).Value.ToString());
							aDev[i].ServiceCnt = Convert.ToInt32(((XmlAttribute)oBTDevice.Attributes.GetNamedItem("services")).Value.ToString());
							i++;
						}
						if (null != BTDevices) BTDevices(this, aDev);
					}
				}
				
					
				// BTServices
				oNode = XMLin.SelectSingleNode("descendant::BTServices");
				if (null != oNode)
				{
					// The device attribute is passed with the list so handlers can tell which
					// GetBTServices request it answers. Each connectedPort must be an integer.
					string sDevice = ((XmlAttribute)oNode.Attributes.GetNamedItem("device")).Value.ToString();
					XmlNodeList oBTServices;							
					oBTServices = XMLin.SelectNodes("descendant::BTService");
					if (oBTServices.Count > 0)
					{
						BTService[] aService = new BTService[oBTServices.Count];
						int i = 0;
						foreach (XmlNode oBTService in oBTServices)
						{
							aService[i]          = new BTService();
							aService[i].Name     = oBTService.InnerText;
							aService[i].Guid     = ((XmlAttribute)oBTService.Attributes.GetNamedItem("guid")).Value.ToString();
							aService[i].State    = ((XmlAttribute)oBTService.Attributes.GetNamedItem("state")).Value.ToString();
							aService[i].ConnectedPort    = Convert.ToInt32(((XmlAttribute)oBTService.Attributes.GetNamedItem("connectedPort")).Value.ToString());
							i++;
						}
						if (null != BTServices) BTServices(this, sDevice, aService);
					}
				}
				
					
				// Operator
				oNode = XMLin.SelectSingleNode("descendant::Operator");
				if (null != oNode && null != Operator) 
					Operator(this, oNode.InnerText);
			}	// try
			
			catch(Exception e) 
			{
				Debug.WriteLine("Error in received XML: " + e.ToString());
			}
 
			return;
		}
		
		/// <summary>
		/// Creates an attribute without namespace and sets it on the node. SetNamedItem replaces an
		/// existing attribute of the same name instead of adding a second.
		/// </summary>
		public XmlNode AddAttribute(string pi_sAttrib, string pi_sValue, XmlNode pi_oOrgNode, XmlDocument pi_oXMLDoc)
		{
			XmlNode oAttr = pi_oXMLDoc.CreateNode(XmlNodeType.Attribute, pi_sAttrib, "");
			oAttr.InnerText = pi_sValue;
			pi_oOrgNode.Attributes.SetNamedItem(oAttr);
			return oAttr;
		}
		/// <summary>
		/// Creates an element without namespace, sets its text only when a value is given, and
		/// appends it as the last child of pi_oOrgNode.
		/// </summary>
		public XmlNode AddNode(string pi_sNode, string pi_sValue, XmlNode pi_oOrgNode, XmlDocument pi_oXMLDoc)
		{
			XmlNode oChild = pi_oXMLDoc.CreateNode(XmlNodeType.Element, pi_sNode, "");
			if (null != pi_sValue) oChild.InnerText = pi_sValue;
			pi_oOrgNode.AppendChild(oChild);
			return oChild;
		}
	
		/// <summary>
		/// Case-insensitive: "True", "TRUE" and "true" give true, and any other text gives false.
		/// </summary>
		private bool ToBool(string pi_sValue)
		{
			if (pi_sValue.ToLower()=="true") return true;
			else return false;
		}
		#endregion

		#region member variables
		/// <summary>
		/// Used by the caller's thread, which sends, and by the receiver thread, which reads. It is
		/// null before Init and after Deinit.
		/// </summary>
		private	Socket			m_oClient		= null;
		private	Thread			m_oCliThread	= null;
		#endregion

	}
}
