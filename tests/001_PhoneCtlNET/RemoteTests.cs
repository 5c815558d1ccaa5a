/*
 * Drives the program's remote TCP server on the loopback address, with PhoCoInterface and with raw
 * sockets. It covers the status events sent on connect, a command larger than the server's buffer,
 * back-to-back re-init events, client disconnect and Quit, a port taken by another listener, hide
 * and show, non-ASCII text, and malformed or markup-bearing messages. Connect attaches handlers
 * that turn each event into a short text in m_oSeen. Seen and WaitSeen lock that list because the
 * client raises events on its own thread while the test thread polls. xUnit makes a new instance
 * per test, so m_oSeen starts empty each time.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Xml;
using PhoneControl;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001's remote control: 004's PhoCoInterface against 001's TCPSvr and ParseXml on 127.0.0.1, the fixture's free port.</summary>
	public class RemoteTests
	{
		/// <summary>
		/// Event texts in arrival order. Tests clear the list before a step so that later WaitSeen
		/// calls only match new events.
		/// </summary>
		private readonly List<string> m_oSeen = new List<string>();

		/// <summary>A client that notes its events as text.</summary>
		private PhoCoInterface Connect(PhoneCtlRun oRun)
		{
			PhoCoInterface oIfc = new PhoCoInterface();
			oIfc.BatteryStatus += (o, e) => Seen("battery " + e.Value);
			oIfc.SignalQuality += (o, e) => Seen("signal " + e.Value + "/" + e.Bars);
			oIfc.Connected += (o, e) => Seen("connected");
			oIfc.InitDone += (o, e) => Seen("initdone " + e.Stage + " " + e.Timedout);
			oIfc.ConnectionRecovered += (o, e) => Seen("recovered");
			oIfc.Phonebooks += (o, a) => Seen("books " + string.Join(",", Array.ConvertAll(a, b => b.Name)));
			oIfc.ATResponse += (o, s) => Seen("at " + s.Trim());
			oIfc.Error += (o, e) => Seen("error " + e.SocketErrorCode);
			oIfc.Init(oRun.RemotePort, "127.0.0.1");
			return oIfc;
		}

		private void Seen(string sEvent)
		{
			lock (m_oSeen) m_oSeen.Add(sEvent);
		}

		private bool WaitSeen(string sEvent)
		{
			// Polls with WaitUntil's default timeout and returns false if the text never arrives.
			return PhoneCtlRun.WaitUntil(() => { lock (m_oSeen) return m_oSeen.Contains(sEvent); });
		}

		[Fact]
		public void ConnectGetsTheGreetingAndReplies()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oIfc = Connect(oRun);
				// On connect the server sends the current signal and battery values; the expected
				// text is built from the form's fields.
				Assert.True(WaitSeen("signal " + oRun.Field<int>("m_iSignalStrength") + "/" + oRun.Field<int>("m_iSignalBars")));
				Assert.True(WaitSeen("battery " + oRun.Field<int>("m_iBatteryLevel")));
				oIfc.GetPhonebooks();
				Assert.True(WaitSeen("books Phone,SIM"));
				// a command longer than the server's 32 KB receive buffer: a long text read out
				lock (m_oSeen) m_oSeen.Clear();
				// 1000 copies of a 44-character sentence joined by spaces come to 44,999
				// characters, more than 32 KB, so the server must join several reads into one
				// command.
				oIfc.ReadText(string.Join(" ", System.Linq.Enumerable.Repeat("The quick brown fox jumps over the lazy dog.", 1000)));
				// The second GetPhonebooks shows the stream is still in step. Its reply arrives
				// only if the long text was taken as one whole message.
				oIfc.GetPhonebooks();
				Assert.True(WaitSeen("books Phone,SIM"));
				lock (m_oSeen) Assert.DoesNotContain(m_oSeen, s => s.StartsWith("error"));
				oIfc.Deinit();
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void ReInitEventsFollowingEachOtherAllArrive()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oIfc = Connect(oRun);
				oIfc.ReInit();
				Assert.True(WaitSeen("recovered"));
				// The last four events must come in this order: stage 1 init done, connected,
				// stage 2 init done, recovered. This proves none of the closely following events
				// was lost or merged.
				lock (m_oSeen) Assert.Equal(new[] { "initdone 1 False", "connected", "initdone 2 False", "recovered" }, m_oSeen.GetRange(m_oSeen.Count - 4, 4).ToArray());
				oIfc.Deinit();
			}
		}

		[Fact]
		public void AClientThatLeavesIsDroppedAndTheNextOneCanQuit()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Start();
				// No phone is started here. The first client connects and leaves at once, and the
				// server must drop it so that the count returns to zero.
				Connect(oRun).Deinit();
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<PhoneCtl.NET.TCPSvr>("m_oRemote").ActiveClients == 0));
				lock (m_oSeen) m_oSeen.Clear();
				PhoCoInterface oIfc = Connect(oRun);
				Assert.True(WaitSeen("battery " + oRun.Field<int>("m_iBatteryLevel")));
				Assert.Equal(1, oRun.Field<PhoneCtl.NET.TCPSvr>("m_oRemote").ActiveClients);
				oIfc.Quit();
				// Quit closes the program, which resets the client's connection and disposes the
				// form.
				Assert.True(WaitSeen("error ConnectionReset"));
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Form.IsDisposed));
				oIfc.Deinit();
				// the server has stopped listening
				Assert.Throws<SocketException>(() => new PhoCoInterface().Init(oRun.RemotePort, "127.0.0.1"));
			}
		}

		[Fact]
		public void APortTakenByAnotherProgramLeavesThePhoneWithoutServer()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// Another listener holds the port before start, so the program's server cannot
				// bind. m_oRemote must stay null and no exception may be recorded.
				TcpListener oOther = new TcpListener(IPAddress.Loopback, oRun.RemotePort);
				oOther.Start();
				try
				{
					oRun.Start();
					Assert.Null(oRun.Field<PhoneCtl.NET.TCPSvr>("m_oRemote"));
					Assert.Empty(oRun.Exceptions);
				}
				finally { oOther.Stop(); }
			}
		}

		[Fact]
		public void HideAndShowTheWindow()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oIfc = Connect(oRun);
				// Both passes must end with m_iLastParent at 0. Handle 0 asks for no parent, and
				// the other handle is not found.
				foreach (int iHandle in new int[] { 0, 4711 })
				{
					oIfc.Hide();
					Assert.True(PhoneCtlRun.WaitUntil(() => (bool)oRun.Call("IsHidden")));
					// 4711: a window the user32 stand-in does not find, so the window keeps no new parent
					oIfc.Show(iHandle, false, false);
					Assert.True(PhoneCtlRun.WaitUntil(() => !(bool)oRun.Call("IsHidden")));
					Assert.Equal(0, oRun.Field<int>("m_iLastParent"));
				}
				// the focus timer of Show with a handle
				System.Threading.Thread.Sleep(1000);
				// The sleep before Deinit lets the focus timer started by Show fire while the
				// program still runs, so an error from it would be caught in Exceptions.
				oIfc.Deinit();
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void NonAsciiTextBothWays()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oIfc = Connect(oRun);
				// A lowercase ä is sent, and the phone must see the command uppercased with Ä. The
				// letter has to survive both the UTF-8 request and the conversion for the phone.
				oIfc.SendATCommand("+ckpd=\"ä\"");
				Assert.True(oRun.WaitForPhone("CMD AT+CKPD=\"Ä\""));
				oIfc.SendATCommand("+CPBS=\"ME\";+CPBR=11");
				// The joined command yields an OK and the CPBR line. The second check proves that
				// a name with non-ASCII letters comes back intact.
				Assert.True(WaitSeen("at OK"));
				Assert.True(WaitSeen("at +CPBR: 11,\"+4969123987\",145,\"Jürgen Jäger/H\"\r\n\r\nOK"));
				oIfc.Deinit();
			}
		}

		[Fact]
		public void GetSMSAnswersATextWithMarkupCharacters()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				oRun.Tell("sms +491701234567 Tom & Jerry <3 you");
				Assert.True(oRun.WaitForPhone("IND +CMTI"));
				// The CMTI indication has the storage and the index separated by a comma; the part
				// after the comma is the index used in GetSMS.
				string sIndex = Array.Find(oRun.PhoneLines, s => s.StartsWith("IND +CMTI")).Split(',')[1];
				// the program's own read of the new SMS is done first: a request during it goes unanswered
				zControls.zPanel oPanel = oRun.Field<zControls.zPanel>("pnlReadSMS");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oPanel.Text).EndsWith("Tom & Jerry <3 you")));
				// A raw socket is used so the reply can be loaded as XML here. That load only
				// succeeds if the server escaped the & and < in the text.
				using (Socket oClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
				{
					oClient.Connect(new IPEndPoint(IPAddress.Loopback, oRun.RemotePort));
					oClient.ReceiveTimeout = 10000;
					oClient.Send(Encoding.UTF8.GetBytes("<PhoneControl.NET><GetSMS id=\"" + sIndex + "\" storage=\"SM\"/></PhoneControl.NET>\r"));
					string sIn = "";
					byte[] abBuf = new byte[4096];
					// Reads until an SMS element has come and the data ends with a carriage
					// return, the message separator. A zero-byte read means the server closed and
					// fails the test.
					while (!sIn.Contains("<SMS ") || !sIn.EndsWith("\r"))
					{
						int iRead = oClient.Receive(abBuf);
						Assert.NotEqual(0, iRead);
						sIn += Encoding.GetEncoding("iso-8859-1").GetString(abBuf, 0, iRead);
					}
					XmlDocument oReply = new XmlDocument();
					// Only the line holding the SMS element is loaded, since status events may
					// arrive in the same read.
					oReply.LoadXml(Array.Find(sIn.Split('\r'), s => s.Contains("<SMS ")));
					Assert.Equal("Tom & Jerry <3 you", oReply.SelectSingleNode("//SMS").InnerText);
					Assert.Equal("+491701234567", oReply.SelectSingleNode("//SMS/@number").Value);
				}
			}
		}

		[Fact]
		public void AnUnparsableRequestGetsTheErrorReply()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Start();
				using (Socket oClient = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
				{
					oClient.Connect(new IPEndPoint(IPAddress.Loopback, oRun.RemotePort));
					oClient.ReceiveTimeout = 10000;
					// The request has no PhoneControl.NET envelope and an unclosed element, so it
					// cannot be parsed.
					oClient.Send(Encoding.UTF8.GetBytes("<Dial number=\"1\">\r"));
					string sIn = "";
					byte[] abBuf = new byte[4096];
					while (!sIn.Contains("<Error") || !sIn.EndsWith("\r"))
					{
						int iRead = oClient.Receive(abBuf);
						Assert.NotEqual(0, iRead);
						sIn += Encoding.GetEncoding("iso-8859-1").GetString(abBuf, 0, iRead);
					}
					// a reply of its own; a status event may come in the same read
					Assert.Contains("<Error reason=\"No XML format\" />", sIn.Split('\r'));
				}
			}
		}
	}
}
