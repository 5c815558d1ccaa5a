/*
 * Exercises PhoCoInterface and the sample form over a real loopback TCP connection.
 * LoopbackListener accepts the client's one socket on first use and reads or writes
 * carriage-return-terminated XML messages. Each test drives the client from one side and checks
 * what arrives on the other. Events the client raises are gathered into lists, and the test thread
 * waits for them through wait handles because they arrive asynchronously. Every test that calls
 * Init ends with Deinit.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PhoneControl;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>A loopback listener that stands where 001's server would: it reads the client's CR-framed commands and sends raw replies.</summary>
	public class LoopbackListener : IDisposable
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, and Port reads the chosen one back after Start.
		/// </summary>
		TcpListener m_oListener = new TcpListener(IPAddress.Loopback, 0);
		/// <summary>
		/// The one accepted connection, which stays null until Peer is first read.
		/// </summary>
		Socket m_oPeer;
		/// <summary>
		/// Received text not yet returned by Read; it can hold the start of the next message when
		/// one Receive brings more than one CR.
		/// </summary>
		string m_sPending = "";

		public LoopbackListener() { m_oListener.Start(); }
		public int Port { get { return ((IPEndPoint)m_oListener.LocalEndpoint).Port; } }

		public Socket Peer
		{
			get
			{
				// Accepting here rather than in the constructor lets a test create the listener
				// before calling Init. The first Read or Send then takes the connection that is
				// waiting in the backlog. The 5 s receive timeout turns a missing message into a
				// SocketException instead of a hang.
				if (m_oPeer == null) { m_oPeer = m_oListener.AcceptSocket(); m_oPeer.ReceiveTimeout = 5000; }
				return m_oPeer;
			}
		}

		/// <summary>Next CR-terminated message the client sent.</summary>
		public string Read()
		{
			byte[] buf = new byte[4096];
			// Keeps receiving until a CR is buffered, so a message that arrives over several TCP
			// segments is joined before it is returned.
			while (m_sPending.IndexOf('\r') < 0)
			{
				int n = Peer.Receive(buf);
				// Zero bytes means the client shut the connection; without this check the loop
				// would never end.
				if (n == 0) throw new Exception("client closed");
				m_sPending += Encoding.UTF8.GetString(buf, 0, n);
			}
			// Example: with pending text "<A/>\r<B" this returns "<A/>" and keeps "<B" for the
			// next call.
			int i = m_sPending.IndexOf('\r');
			string s = m_sPending.Substring(0, i);
			m_sPending = m_sPending.Substring(i + 1);
			return s;
		}

		/// <summary>
		/// Appends the CR terminator and sends the text as UTF-8.
		/// </summary>
		public void Send(string pi_sXml) { Peer.Send(Encoding.UTF8.GetBytes(pi_sXml + "\r")); }

		public void Dispose()
		{
			if (m_oPeer != null) m_oPeer.Close();
			m_oListener.Stop();
		}
	}

	public class RemoteClientTests
	{
		[Fact]
		public void ClientCommandsReachTheServerAsFramedXml()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				// Init connects at once; the connection waits in the listener's backlog until the
				// first Read accepts it.
				oIfc.Init(oSrv.Port, "127.0.0.1");
				try
				{
					oIfc.GetPhonebook("SM");
					oIfc.Dial("0123456");
					oIfc.SendSMS("0171", "Hi\r\nthere");
					oIfc.BTConnectHSP("Headset", true);
					// The first message is checked in full: an XML declaration, then one command
					// inside a PhoneControl.NET root. The later checks look only at the command
					// element.
					Assert.Equal("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?><PhoneControl.NET><GetPhoneBook id=\"SM\" /></PhoneControl.NET>", oSrv.Read());
					Assert.Contains("<Dial number=\"0123456\" />", oSrv.Read());
					// The CR and LF inside the SMS text come out as character references, so they
					// cannot be mistaken for the CR that ends a message.
					Assert.Contains("<SendSMS number=\"0171\">Hi&#13;&#10;there</SendSMS>", oSrv.Read());
					Assert.Contains("<BTConnectHSP device=\"Headset\">True</BTConnectHSP>", oSrv.Read());
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void ConnectWhereNothingListensThrowsSocketException()
		{
			TcpListener oTmp = new TcpListener(IPAddress.Loopback, 0);
			oTmp.Start();
			int iPort = ((IPEndPoint)oTmp.LocalEndpoint).Port;
			oTmp.Stop();
			// The port was free a moment ago and nothing listens on it now, so the connection is
			// refused and Init throws the SocketException to the caller.
			Assert.Throws<SocketException>(() => new PhoCoInterface().Init(iPort, "127.0.0.1"));
		}

		[Fact]
		public void RepliesAndEventsAreParsed()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				List<string> oSeen = new List<string>();
				// Operator is sent last, so when its handler sets this event, all earlier events
				// have already been handled.
				AutoResetEvent oDone = new AutoResetEvent(false);
				oIfc.SignalQuality += (s, e) => oSeen.Add("signal " + e.Value + "/" + e.Bars);
				oIfc.BatteryStatus += (s, e) => oSeen.Add("battery " + e.Value + " " + e.Charging);
				oIfc.PhonebookEntry += (s, e) => oSeen.Add("entry " + e.PhoneBook + " " + e.Name + " " + e.Number + " " + e.NumberType);
				// Phonebooks passes an array; a[1] is the second PhoneBook element, checked to
				// show that its static attribute is read as a bool.
				oIfc.Phonebooks += (s, a) => oSeen.Add("books " + a.Length + " " + a[1].Name + " " + a[1].IsStatic);
				oIfc.Operator += (s, o) => { oSeen.Add("operator " + o); oDone.Set(); };
				oIfc.Init(oSrv.Port, "127.0.0.1");
				try
				{
					oSrv.Send("<PhoneControl.NET><SignalQuality value=\"20\" bars=\"4\"/><BatteryStatus value=\"80\" charging=\"1\"/></PhoneControl.NET>");
					// The pauses make each message likely to arrive in a read of its own;
					// TwoEventsInOneReadAreBothRaised covers the other case.
					Thread.Sleep(300);
					oSrv.Send("<PhoneControl.NET><PhoneBook id=\"SM\"><PhoneBookEntry><Name>Anna</Name><Number>0171</Number><Type>M</Type></PhoneBookEntry></PhoneBook></PhoneControl.NET>");
					Thread.Sleep(300);
					oSrv.Send("<PhoneControl.NET><PhoneBooks><PhoneBook id=\"SM\" static=\"False\" showDate=\"False\" showTime=\"False\" sorted=\"True\"/><PhoneBook id=\"Office\" static=\"True\" showDate=\"False\" showTime=\"False\" sorted=\"True\"/></PhoneBooks></PhoneControl.NET>");
					Thread.Sleep(300);
					oSrv.Send("<PhoneControl.NET><Operator>T-Mobile D</Operator></PhoneControl.NET>");
					Assert.True(oDone.WaitOne(5000));
					// The list order shows the events are raised in the order their elements were
					// sent, including two from one message.
					Assert.Equal(new[] { "signal 20/4", "battery 80 True", "entry SM Anna 0171 M", "books 2 Office True", "operator T-Mobile D" }, oSeen.ToArray());
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void SampleButtonsSendTheirCommands()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			using (Form oForm = (Form)Activator.CreateInstance(Type.GetType("PhoneCtlRemoteSample.Form1, PhoneCtlRemoteSample")))
			{
				// The sample form is created from its type name, and its private fields and click
				// handlers are reached through reflection, using the member names as they stand in
				// the form.
				Type t = oForm.GetType();
				Func<string, object> Field = n => t.GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
				// Click passes the button itself as sender, so the shared btnCmd_Click handler can
				// tell which command to send.
				Action<string, string> Click = (h, c) => t.GetMethod(h, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { Field(c), EventArgs.Empty });
				oForm.Show();
				((NumericUpDown)Field("spnPort")).Value = oSrv.Port;
				// The connect button toggles: its caption reads Disconnect while connected and
				// Connect again after the second click.
				Click("btnConnect_Click", "btnConnect");
				Assert.Equal("Disconnect", ((Button)Field("btnConnect")).Text);
				Click("btnCmd_Click", "btnGetPbks");
				Assert.Contains("<GetPhoneBooks />", oSrv.Read());
				Click("btnCmd_Click", "btnAccept");
				Assert.Contains("<Accept />", oSrv.Read());
				Click("btnCmd_Click", "btnRefreshSMS");
				// Only the opening tag is checked here, unlike the empty command elements above.
				Assert.Contains("<RefreshSMS>", oSrv.Read());
				Click("btnConnect_Click", "btnConnect");
				Assert.Equal("Connect", ((Button)Field("btnConnect")).Text);
			}
		}

		[Fact]
		public void TwoEventsInOneReadAreBothRaised()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				List<string> oSeen = new List<string>();
				AutoResetEvent oDone = new AutoResetEvent(false);
				oIfc.InCall += (s, e) => oSeen.Add("incall " + e.State);
				oIfc.RemoteKey += (s, e) => { oSeen.Add("key " + e.Key + " " + e.Pressed); oDone.Set(); };
				oIfc.Init(oSrv.Port, "127.0.0.1");
				try
				{
					// Two messages in one send, separated by CR: both events must be raised even
					// when one receive delivers the two together.
					oSrv.Send("<PhoneControl.NET><InCall>True</InCall></PhoneControl.NET>\r<PhoneControl.NET><RemoteKey key=\"5\" state=\"pressed\"/></PhoneControl.NET>");
					Assert.True(oDone.WaitOne(5000));
					// The state text pressed is expected to reach the handler as True.
					Assert.Equal(new[] { "incall True", "key 5 True" }, oSeen.ToArray());
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void NonAsciiTextBothWaysAndIncomingSMSFields()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				IncomingSMSArgs oSMS = null;
				AutoResetEvent oDone = new AutoResetEvent(false);
				oIfc.IncomingSMS += (s, e) => { oSMS = e; oDone.Set(); };
				oIfc.Init(oSrv.Port, "127.0.0.1");
				try
				{
					oIfc.SendSMS("0171", "Grüße");
					// Outgoing text goes out as UTF-8, the encoding Read decodes with.
					Assert.Contains(">Grüße</SendSMS>", oSrv.Read());
					// as 001's server sends a message without an XML declaration: iso-8859-1
					oSrv.Peer.Send(Encoding.GetEncoding("iso-8859-1").GetBytes("<PhoneControl.NET><IncomingSMS name=\"Jörg\" number=\"0171\" date=\"24.12.05\" time=\"18:30\">Schöne Grüße</IncomingSMS></PhoneControl.NET>\r"));
					Assert.True(oDone.WaitOne(5000));
					// The umlauts must survive, so the client has to decode this message as
					// iso-8859-1 and not as UTF-8.
					Assert.Equal("Jörg 0171 Schöne Grüße 24.12.05 18:30", string.Join(" ", oSMS.Name, oSMS.Number, oSMS.Message, oSMS.RecvDate, oSMS.RecvTime));
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void ServerGoneIsReportedAsError()
		{
			// the server closes the connection, or resets it
			foreach (bool fReset in new bool[] { false, true })
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				List<SocketException> oErrors = new List<SocketException>();
				oIfc.Error += (s, e) => { lock (oErrors) oErrors.Add(e); };
				using (LoopbackListener oSrv = new LoopbackListener())
				{
					oIfc.Init(oSrv.Port, "127.0.0.1");
					oIfc.GetPhonebooks();
					oSrv.Read();
					// A linger time of zero makes the Close in Dispose send a reset instead of an
					// orderly shutdown.
					if (fReset) oSrv.Peer.LingerState = new LingerOption(true, 0);
				}
				// Gives the client's receive side time to notice that the connection has gone
				// before the errors are counted.
				Thread.Sleep(1000);
				// Both a close and a reset must be reported as exactly one Error with
				// ConnectionReset. The lock guards the list, because the handler may still be
				// running while the test reads it.
				lock (oErrors) Assert.Equal(SocketError.ConnectionReset, Assert.Single(oErrors).SocketErrorCode);
				oIfc.Deinit();
			}
		}

		[Fact]
		public void AReplyLongerThanTheReceiveBufferArrivesWhole()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			{
				PhoCoInterface oIfc = new PhoCoInterface();
				int iEntries = 0;
				AutoResetEvent oDone = new AutoResetEvent(false);
				oIfc.PhonebookEntry += (s, e) => iEntries++;
				oIfc.Operator += (s, o) => oDone.Set();
				oIfc.Init(oSrv.Port, "127.0.0.1");
				try
				{
					// a phone book of 2000 entries: some 200 KB in one message
					StringBuilder oBook = new StringBuilder("<PhoneControl.NET><PhoneBook id=\"ME\">");
					// Each entry is a fixed length, so 2000 of them make a single message far
					// larger than one receive.
					for (int i = 0; i < 2000; i++)
						oBook.AppendFormat("<PhoneBookEntry><Name>Contact {0:0000}</Name><Number>+49171{0:0000000}</Number><Type>M</Type></PhoneBookEntry>", i);
					// A send timeout keeps the test from hanging if the client stops reading
					// partway through the large message.
					oSrv.Peer.SendTimeout = 5000;
					oSrv.Send(oBook.Append("</PhoneBook></PhoneControl.NET>").ToString());
					// Operator follows the book, so once it is seen the whole book has been parsed
					// and the count is final.
					oSrv.Send("<PhoneControl.NET><Operator>T-Mobile D</Operator></PhoneControl.NET>");
					Assert.True(oDone.WaitOne(5000));
					// Exactly 2000 means no entry was lost, duplicated or cut at a buffer
					// boundary.
					Assert.Equal(2000, iEntries);
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void SampleShowsRepliesAndEventsOnItsOwnThread()
		{
			using (LoopbackListener oSrv = new LoopbackListener())
			using (Form oForm = (Form)Activator.CreateInstance(Type.GetType("PhoneCtlRemoteSample.Form1, PhoneCtlRemoteSample")))
			{
				Type t = oForm.GetType();
				Func<string, object> Field = n => t.GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm);
				oForm.Show();
				((NumericUpDown)Field("spnPort")).Value = oSrv.Port;
				t.GetMethod("btnConnect_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { Field("btnConnect"), EventArgs.Empty });
				// more lines than the event box shows, so it scrolls
				StringBuilder oEvents = new StringBuilder("<PhoneControl.NET><PhoneBooks><PhoneBook id=\"SM\" static=\"False\" showDate=\"False\" showTime=\"False\" sorted=\"True\"/></PhoneBooks></PhoneControl.NET>");
				// One PhoneBooks reply followed by twelve InCall events, each a CR-separated
				// message of its own, all in one send.
				for (int i = 0; i < 12; i++) oEvents.Append("\r<PhoneControl.NET><InCall>True</InCall></PhoneControl.NET>");
				TextBox oLog = (TextBox)Field("txtEvents");
				bool fOffThread = false;
				// Records whether the event box was ever changed from a thread other than the one
				// that created it.
				oLog.TextChanged += (o, e) => fOffThread |= oLog.InvokeRequired;
				oSrv.Send(oEvents.ToString());
				DateTime dtEnd = DateTime.Now.AddSeconds(10);
				// DoEvents runs the form's message loop on this thread, so updates the client
				// hands to the UI thread can run. The loop ends at 13 lines or after 10 s.
				while (oLog.Lines.Length < 13 && DateTime.Now < dtEnd)
				{
					Application.DoEvents();
					Thread.Sleep(50);
				}
				// Thirteen lines means one line for each of the thirteen messages.
				Assert.Equal(13, oLog.Lines.Length);
				Assert.False(fOffThread);
				// The PhoneBooks reply also fills the data list, with the book's id as the first
				// item's text.
				Assert.Equal("SM", ((ListView)Field("lvwData")).Items[0].Text);
				// Disconnects so the client stops before the form and listener are disposed.
				t.GetMethod("btnConnect_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oForm, new object[] { Field("btnConnect"), EventArgs.Empty });
			}
		}
	}
}
