using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PhoneCtl.NET;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001 calls: dialling from the phone book, the dialler and remote clients; incoming calls; accept and hang up.</summary>
	public class CallTests
	{
		/// <summary>The main phone book as its cache file would fill it, shown in the list (Anna Alt selected).</summary>
		static void FillBook(PhoneCtlRun oRun)
		{
			oRun.Ui(() =>
			{
				DataTable oEntries = oRun.Field<PhoneCtlPB[]>("m_oPhoneBooks")[0].PBEntries;
				oEntries.Rows.Clear();
				oEntries.Rows.Add("Anna Alt", "+491701234567", "/M");
				oEntries.Rows.Add("Anna Alt", "+49 30 123456", "/W");
				oEntries.Rows.Add("Bob Brown", "+491729876543", "/M");
				oRun.Call("FillNamesList", 0);
			});
		}

		static void Click(PhoneCtlRun oRun, string sControl)
		{
			Control oControl = oRun.Field<Control>(sControl);
			oRun.Ui(() => typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oControl, new object[] { EventArgs.Empty }));
		}

		static void Key(PhoneCtlRun oRun, Keys eKey)
		{
			oRun.Ui(() => typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(oRun.Form, new object[] { new KeyEventArgs(eKey) }));
		}

		static string CallInfo(PhoneCtlRun oRun)
		{
			zPanel oPanel = oRun.Field<zPanel>("pnlCallInfo");
			return oRun.Ui(() => oPanel.Visible ? oPanel.Text : null);
		}

		static bool Enabled(PhoneCtlRun oRun, string sButton)
		{
			zButton oButton = oRun.Field<zButton>(sButton);
			return oRun.Ui(() => oButton.Enabled);
		}

		[Fact]
		public void DialEntryAndTypedNumberReachThePhoneWithTheConfiguredDialString()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				System.Xml.XmlElement oDial = (System.Xml.XmlElement)oRun.Config.SelectSingleNode("descendant::Dial");
				oDial.RemoveAttribute("terminate");
				oDial.SetAttribute("quote", "true");
				oDial.SetAttribute("afterDial", "+CLCC");
				oRun.StartPhone();
				oRun.Start();
				FillBook(oRun);

				oRun.Ui(() => oRun.Field<zListbox>("lstNames").SelectedIndex = 1);
				Click(oRun, "btnDialMobile");
				Assert.True(oRun.WaitForPhone("DIAL +491729876543"));
				Assert.True(oRun.WaitForPhone("CMD AT+CLCC"));
				Assert.Contains("CMD ATD\"+491729876543\"", oRun.PhoneLines);
				Assert.Equal("Dialing\nBob Brown", CallInfo(oRun));
				Key(oRun, Keys.F11);
				Assert.True(oRun.WaitForPhone("HANGUP"));

				// F7: the work number of Anna Alt, filtered
				oRun.Ui(() => oRun.Field<zListbox>("lstNames").SelectedIndex = 0);
				Key(oRun, Keys.F7);
				Assert.True(oRun.WaitForPhone("CMD ATD\"+4930123456\""));
				Key(oRun, Keys.F11);

				Click(oRun, "btnDialer");
				foreach (string sButton in new string[] { "btnDial0", "btnDial3", "btnDial0", "btnDial9" })
				{
					Click(oRun, sButton);
				}
				Click(oRun, "btnAccept");
				Assert.True(oRun.WaitForPhone("CMD ATD\"0309\""));
				Assert.Equal("Dialing\n0309", CallInfo(oRun));
				Assert.False(oRun.Ui(() => oRun.Field<zPanel>("pnlDial").Visible));

				// in the call the dialler's digits go to the phone as keypad tones
				oRun.Tell("pickup");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<bool>("m_fIsInCall")));
				Click(oRun, "btnDialer");
				Click(oRun, "btnDialHash");
				Assert.True(oRun.WaitForPhone("KEYPAD #"));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void IncomingCallShowsThePhonebookNameOrTheUnknownText()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// a ringtone and no SMS tone: an SMS plays none
				System.Xml.XmlElement oTone = oRun.Config.CreateElement("Ringtone");
				oTone.InnerText = "ring.wav";
				oRun.Config.SelectSingleNode("descendant::MainWindow").AppendChild(oTone);
				oRun.StartPhone();
				oRun.Start();
				Assert.NotNull(oRun.Field<object>("m_oSndBufferCall"));
				Assert.Null(oRun.Field<object>("m_oSndBufferSMS"));

				// F3 shows the selected entry as a call; an empty book has none selected, and it shows nothing
				oRun.Ui(() =>
				{
					oRun.Field<PhoneCtlPB[]>("m_oPhoneBooks")[0].PBEntries.Rows.Clear();
					oRun.Call("FillNamesList", 0);
				});
				Key(oRun, Keys.F3);
				Assert.Null(CallInfo(oRun));
				FillBook(oRun);

				oRun.Tell("ring 04930123456");
				Assert.True(PhoneCtlRun.WaitUntil(() => CallInfo(oRun) == "Call from\nAnna Alt\n(04930123456)"));
				Assert.True(Enabled(oRun, "btnAccept"));
				Click(oRun, "btnHangUp");
				Assert.True(oRun.WaitForPhone("HANGUP"));

				oRun.Tell("ring 0309999999");
				Assert.True(PhoneCtlRun.WaitUntil(() => CallInfo(oRun) == "Call from\nUnknown\n(0309999999)"));
				// F12 between two rings accepts the call still announced
				Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Field<bool>("m_fIsRinging")));
				Key(oRun, Keys.F12);
				Assert.True(oRun.WaitForPhone("ANSWER"));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void AcceptAndHangUpReachThePhoneAndEndTheCall()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				oRun.Tell("ring +491729876543");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<bool>("m_fCallerAnnounced")));

				Click(oRun, "btnAccept");
				Assert.True(oRun.WaitForPhone("ANSWER"));
				Assert.True(oRun.Field<bool>("m_fIsInCall"));
				Assert.False(Enabled(oRun, "btnAccept"));
				Assert.True(Enabled(oRun, "btnHangUp"));

				Click(oRun, "btnHangUp");
				Assert.True(oRun.WaitForPhone("HANGUP"));
				Assert.False(oRun.Field<bool>("m_fIsInCall"));
				Assert.False(oRun.Field<bool>("m_fCallerAnnounced"));
				Assert.False(Enabled(oRun, "btnHangUp"));
				Assert.Null(CallInfo(oRun));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void RemoteClientDialsGetsIncomingCallAcceptsAndHangsUp()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				FillBook(oRun);
				PhoCoInterface oClient = new PhoCoInterface();
				IncomingCallArgs oCall = null;
				oClient.IncomingCall += (s, e) => oCall = e;
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					// PhoCoInterface dials numbers only; another client dials a name
					using (System.Net.Sockets.TcpClient oOther = new System.Net.Sockets.TcpClient("127.0.0.1", oRun.RemotePort))
					{
						byte[] abDial = System.Text.Encoding.UTF8.GetBytes("<Dial name=\"Bob Brown\"/>\r");
						oOther.GetStream().Write(abDial, 0, abDial.Length);
						Assert.True(oRun.WaitForPhone("CMD ATD+491729876543;"));
						// a Dial without a name shows its number, not the name dialled before
						oClient.Dial("0309999999");
						Assert.True(oRun.WaitForPhone("CMD ATD0309999999;"));
						Assert.True(PhoneCtlRun.WaitUntil(() => CallInfo(oRun) == "Dialing\n0309999999"));
						oClient.Hangup();
						Assert.True(oRun.WaitForPhone("HANGUP"));
						// the hang-up is done when the call info has gone
						Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Field<bool>("m_fCallerAnnounced") && CallInfo(oRun) == null));

						oRun.Tell("ring +491701234567");
						Assert.True(PhoneCtlRun.WaitUntil(() => oCall != null));
						Assert.Equal("Anna Alt|+491701234567|", oCall.Name + "|" + oCall.Number + "|" + oCall.Photo);
						oClient.Accept();
						Assert.True(oRun.WaitForPhone("ANSWER"));
						oClient.Hangup();
						Assert.True(PhoneCtlRun.WaitUntil(() => Array.FindAll(oRun.PhoneLines, l => l == "HANGUP").Length == 2));
						Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Field<bool>("m_fIsInCall")));
					}
				}
				finally { oClient.Deinit(); }
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void RemoteDialByNameFindsTheMainBookAfterAnotherBookWasRead()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oClient = new PhoCoInterface();
				bool fSIMRead = false;
				oClient.PhonebookEntry += (s, e) => fSIMRead |= e.Name == "Voicemail";
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					oClient.GetPhonebook("SIM");
					Assert.True(PhoneCtlRun.WaitUntil(() => fSIMRead));
					using (System.Net.Sockets.TcpClient oOther = new System.Net.Sockets.TcpClient("127.0.0.1", oRun.RemotePort))
					{
						byte[] abDial = System.Text.Encoding.UTF8.GetBytes("<Dial name=\"Anna Alt\"/>\r");
						oOther.GetStream().Write(abDial, 0, abDial.Length);
						Assert.True(oRun.WaitForPhone("CMD ATD+491701234567;"));
						// the window closes once the dial is done
						Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Field<bool>("m_fSendInProcess")));
					}
				}
				finally { oClient.Deinit(); }
			}
		}

		[Fact]
		public void QuitWhileADialWaitsForTheHeldPhoneEndsTheProgramOnceTheDialIsDone()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oClient = new PhoCoInterface();
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				bool fTrayDisposed = false;
				oRun.Field<NotifyIcon>("nfyMain").Disposed += delegate { fTrayDisposed = true; };
				try
				{
					// the phone is held, so its answer is late; Quit comes while the dial waits for it
					Process.Start("kill", "-STOP " + oRun.Phone.Id).WaitForExit();
					try
					{
						oClient.Dial("0301234");
						Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<bool>("m_fSendInProcess")));
						oRun.Form.BeginInvoke(new MethodInvoker(() => oRun.Call("mnuQuit_Click", null, EventArgs.Empty)));
						Thread.Sleep(1000);
					}
					finally { Process.Start("kill", "-CONT " + oRun.Phone.Id).WaitForExit(); }
					bool fEnded = PhoneCtlRun.WaitUntil(() => !oRun.Running, 15000);
					// a close that waits for the command it interrupts loops for good: let it go, so the run ends
					if (!fEnded) oRun.SetField("m_fSendInProcess", false);
					Assert.True(fEnded);
					// under Mono a tray icon left to the finalizer keeps the process alive after Run returns
					Assert.True(fTrayDisposed);
				}
				finally { oClient.Deinit(); }
			}
		}
	}
}
