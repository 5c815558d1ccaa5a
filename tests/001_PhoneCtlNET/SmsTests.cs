using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;
using PhoneCtl.NET;
using zControls;
using zPDUTools;
using Xunit;

namespace PhoneControl.Tests
{
	using Sms = PhoneCtl.NET.SMS;

	/// <summary>001 SMS: the PDU library, reading in text and PDU mode, an incoming SMS, sending, deleting.</summary>
	public class SmsTests
	{
		[Fact]
		public void PduDecodesDeliverIn7BitAndUcs2()
		{
			// SMSC 07 91 947101670000 (+491710760000) | 04 SMS-DELIVER | 0C 91 947110325476 (+491701234567) | PID 00 | DCS 00 |
			// SCTS 42 50 21 01 51 00 80 (24-05-12 10:15:00, +8 quarters) | UDL 04 | H 48, i 69, ESC 1B, € 65 packed: C8 F4 A6 0C
			PDUMessage oMsg = PDUMessage.Decode("0791947101670000" + "04" + "0C91947110325476" + "0000" + "42502101510080" + "04C8F4A60C");
			Assert.Equal("+491701234567", oMsg.Number);
			Assert.Equal(new DateTime(2024, 5, 12, 10, 15, 0), oMsg.TimeStamp);
			Assert.Equal("Hi€", oMsg.Text);

			// no SMSC | 04 | 0A 81 3010325476 (0301234567, national) | 00 | DCS 08 UCS2 | SCTS 32 21 13 32 95 85 48 (23-12-31
			// 23:59:58, -4 quarters) | UDL 04 | 20AC 0031
			oMsg = PDUMessage.Decode("00" + "04" + "0A813010325476" + "0008" + "32211332958548" + "0420AC0031");
			Assert.Equal("0301234567", oMsg.Number);
			Assert.Equal(new DateTime(2023, 12, 31, 23, 59, 58), oMsg.TimeStamp);
			Assert.Equal("€1", oMsg.Text);
		}

		[Fact]
		public void PduEncodesSubmitIn7BitAndUcs2()
		{
			int iLength;
			// no SMSC | 01 SMS-SUBMIT | MR 00 | 0C 91 947110325476 | PID 00 | DCS 00 | UDL 05 | G 47, r 72, ü 7E, ß 1E, e 65 packed
			Assert.Equal("00" + "01" + "00" + "0C91947110325476" + "0000" + "05" + "47B9DF5306", PDUMessage.Encode("+491701234567", "Grüße", out iLength));
			Assert.Equal(18, iLength);
			// ë is not in the GSM alphabet: DCS 08, UDL 06, Z 005A, o 006F, ë 00EB
			Assert.Equal("00" + "01" + "00" + "0A813010325476" + "0008" + "06" + "005A006F00EB", PDUMessage.Encode("0301234567", "Zoë", out iLength));
			Assert.Equal(18, iLength);
		}

		[Fact]
		public void RefreshReadsAllMessagesOfTheSmsStoreInPduMode()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				oRun.Call("btnRefreshSMS_Click", null, EventArgs.Empty);
				Assert.Contains("CMD AT+CPMS=\"SM\"", oRun.PhoneLines);
				Assert.Contains("CMD AT+CMGL=4", oRun.PhoneLines);
				ArrayList oAll = oRun.Field<ArrayList>("m_oAllSMS");
				Assert.Equal(3, oAll.Count);
				AssertSms((Sms)oAll[0], 1, 0, "+491701234567", "2024-05-12", "10:15:00", "Hi, are we still meeting at 8?");
				AssertSms((Sms)oAll[1], 2, 1, "+33612345678", "2024-05-11", "18:40:30", "Ça va? Привет!");
				// a stored SMS-SUBMIT: no time stamp
				AssertSms((Sms)oAll[2], 3, 3, "+491729876543", "", "", "Yes, see you at 8. Grüße");
				// the senders as the main phone book names them
				Assert.Equal(new string[] { "Anna Alt", "Zoë Zola", "Bob Brown" }, new string[] { ((Sms)oAll[0]).Name, ((Sms)oAll[1]).Name, ((Sms)oAll[2]).Name });
				Assert.Equal(2, oRun.Field<int>("m_iLastSMSIndex"));
				Assert.Contains("Yes, see you at 8. Grüße", oRun.Ui(() => oRun.Field<zPanel>("pnlReadSMS").Text));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void ReadAllSmsReadsItsCategoryInTextModeWithUcs2AtStart()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Config.SelectSingleNode("descendant::UseCharset").InnerText = "UCS2";
				Setting(oRun, "SMSTextmode", "true", "number", "1", "name", "2", "date", "3", "time", "4");
				Setting(oRun, "ReadAllSMS", "true", "category", "rec read");
				oRun.StartPhone();
				oRun.Start();
				ArrayList oAll = oRun.Field<ArrayList>("m_oAllSMS");
				Assert.Single(oAll);
				AssertSms((Sms)oAll[0], 2, 1, "+33612345678", "2024-05-11", "18:40:30", "Ça va? Привет!");
				// the phone book, read in UCS2 too, names the sender
				Assert.Equal("Zoë Zola", ((Sms)oAll[0]).Name);
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void ReadAllSmsWithoutCategoryReadsAllInTextModeAtStart()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				Setting(oRun, "SMSTextmode", "true", "number", "1", "name", "2", "date", "3", "time", "4");
				Setting(oRun, "ReadAllSMS", "true");
				oRun.StartPhone();
				oRun.Start();
				Assert.Contains("CMD AT+CMGL=\"ALL\"", oRun.PhoneLines);
				Assert.Equal(3, oRun.Field<ArrayList>("m_oAllSMS").Count);
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void IncomingSmsReachesThePanelAndARemoteClient()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// the SMS sound: music stopped, the tone played, music restarted
				XmlElement oTone = oRun.Config.CreateElement("SMStone");
				oTone.InnerText = "sms.wav";
				oRun.Config.SelectSingleNode("descendant::MainWindow").AppendChild(oTone);
				oRun.StartPhone();
				oRun.Start();
				Assert.NotNull(oRun.Field<object>("m_oSndBufferSMS"));
				PhoCoInterface oClient = new PhoCoInterface();
				IncomingSMSArgs oEvent = null;
				oClient.IncomingSMS += delegate(object sender, IncomingSMSArgs e) { oEvent = e; };
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<TCPSvr>("m_oRemote").ActiveClients == 1));
					oRun.Tell("sms +4915199999999 Hello <neighbour> & co");
					Assert.True(PhoneCtlRun.WaitUntil(() => oEvent != null));
					Assert.Equal("+4915199999999", oEvent.Number);
					Assert.Equal("Hello <neighbour> & co", oEvent.Message);
					Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), oEvent.RecvDate);
				}
				finally
				{
					oClient.Deinit();
				}
				Assert.Contains("CMD AT+CMGR=4", oRun.PhoneLines);
				zPanel oPanel = oRun.Field<zPanel>("pnlReadSMS");
				// shown by the UI thread, which alone draws it
				Assert.True(oRun.Ui(() => oPanel.Visible && !oPanel.InvokeRequired));
				Assert.Matches(@"^\d\d\.\d\d\.\d{4} .*\r\nSMS from \+4915199999999\r\n\r\nHello <neighbour> & co$", oRun.Ui(() => oPanel.Text));

				// a second SMS while the panel is open is shown in it, its sender named from the phone book
				oRun.Tell("sms +491701234567 Second");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oPanel.Text).EndsWith("SMS from Anna Alt\r\n\r\nSecond")));
				Assert.Equal(1, oRun.Field<int>("m_iLastSMSIndex"));

				// the first sender is in no phone book: the reply names the number
				oRun.Call("btnPrevSMS_Click", null, EventArgs.Empty);
				oRun.Call("btnReplySMS_Click", null, EventArgs.Empty);
				Assert.Equal("#+4915199999999 ", oRun.Ui(() => oRun.Field<TextBox>("txtSMS").Text));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void ComposedSmsReachesThePhoneInTextModeAndIsStored()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				Setting(oRun, "SMSTextmode", "true", "toda", "true");
				Setting(oRun, "StoreSentSMS", "true", "mode", "3");
				oRun.StartPhone();
				oRun.Start();
				SelectName(oRun, "Anna Alt");
				oRun.Call("btnSMS_Click", null, EventArgs.Empty);
				oRun.Ui(() => oRun.Field<TextBox>("txtSMS").Text = "Zwei Zeilen\nmit Ümlaut");
				oRun.Call("btnOK_Click", null, EventArgs.Empty);
				Assert.True(oRun.WaitForPhone("STORED"));
				Assert.Contains("CMD AT+CMGS=\"+491701234567\",145", oRun.PhoneLines);
				Assert.Contains("SMS +491701234567 Zwei Zeilen\\nmit Ümlaut", oRun.PhoneLines);
				Assert.Contains("STORED SM 4 +491701234567 Zwei Zeilen\\nmit Ümlaut", oRun.PhoneLines);
				Assert.Contains("CMD AT+CMGW=\"+491701234567\",145,\"STO SENT\"", oRun.PhoneLines);
				Assert.Equal("SMS sent.", oRun.Ui(() => oRun.Field<zPanel>("pnlCallInfo").Text));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void SmsReachesThePhoneInPduModeFromARemoteClientAndInTheHashForm()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oClient = new PhoCoInterface();
				BoolArgs oSent = null;
				oClient.SMSSent += delegate(object sender, BoolArgs e) { oSent = e; };
				oClient.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					oClient.SendSMS("+33612345678", "Привет, Zoë");
					Assert.True(PhoneCtlRun.WaitUntil(() => oSent != null));
					Assert.True(oSent.State);
				}
				finally
				{
					oClient.Deinit();
				}
				Assert.Contains("SMS +33612345678 Привет, Zoë", oRun.PhoneLines);

				// the "#number text" form sends to the number it names, not to the selected entry
				SelectName(oRun, "Anna Alt");
				oRun.Call("btnSMS_Click", null, EventArgs.Empty);
				oRun.Ui(() => oRun.Field<TextBox>("txtSMS").Text = "#0301234567 On my way.");
				oRun.Call("btnOK_Click", null, EventArgs.Empty);
				Assert.True(oRun.WaitForPhone("SMS 0301234567 On my way."));
				// the number alone sends an empty text, as with the space after it
				oRun.Call("btnSMS_Click", null, EventArgs.Empty);
				oRun.Ui(() => oRun.Field<TextBox>("txtSMS").Text = "#0309876543");
				oRun.Call("btnOK_Click", null, EventArgs.Empty);
				Assert.True(oRun.WaitForPhone("SMS 0309876543 "));
				Assert.Equal(Cursors.Default, oRun.Ui(() => oRun.Form.Cursor));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void DeleteRemovesTheMessageFromPhoneAndList()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				oRun.Call("btnRefreshSMS_Click", null, EventArgs.Empty);
				oRun.Call("btnPrevSMS_Click", null, EventArgs.Empty);
				oRun.Call("btnDeleteSMS_Click", null, EventArgs.Empty);
				Assert.Contains("CMD AT+CMGD=2", oRun.PhoneLines);
				ArrayList oAll = oRun.Field<ArrayList>("m_oAllSMS");
				Assert.Equal(new int[] { 1, 3 }, new int[] { ((Sms)oAll[0]).Index, ((Sms)oAll[1]).Index });
				Assert.Equal(0, oRun.Field<int>("m_iLastSMSIndex"));

				// the phone has it no more: a second delete fails and the list stays
				Assert.False((bool)oRun.Call("DeleteSMS", 2));
				oRun.Call("btnRefreshSMS_Click", null, EventArgs.Empty);
				Assert.Equal(2, oRun.Field<ArrayList>("m_oAllSMS").Count);
				Assert.Empty(oRun.Exceptions);
			}
		}

		private static void AssertSms(Sms pi_oSms, int pi_iIndex, int pi_iType, string pi_sNumber, string pi_sDate, string pi_sTime, string pi_sText)
		{
			Assert.Equal(new object[] { pi_iIndex, pi_iType, pi_sNumber, pi_sDate, pi_sTime, pi_sText },
				new object[] { pi_oSms.Index, pi_oSms.Type, pi_oSms.Number, pi_oSms.Date, pi_oSms.Time, pi_oSms.Message });
		}

		/// <summary>Adds a setting with its attributes (name, value, ...) to the test config's Communication.</summary>
		private static void Setting(PhoneCtlRun pi_oRun, string pi_sName, string pi_sText, params string[] pi_asAttributes)
		{
			XmlElement oNode = pi_oRun.Config.CreateElement(pi_sName);
			oNode.InnerText = pi_sText;
			for (int i = 0; i < pi_asAttributes.Length; i += 2) oNode.SetAttribute(pi_asAttributes[i], pi_asAttributes[i + 1]);
			pi_oRun.Config.SelectSingleNode("descendant::Communication").AppendChild(oNode);
		}

		/// <summary>Selects the entry of the main phone book that the compose panel sends to, as a click on it does.</summary>
		private static void SelectName(PhoneCtlRun pi_oRun, string pi_sName)
		{
			zListbox oNames = pi_oRun.Field<zListbox>("lstNames");
			pi_oRun.Ui(delegate
			{
				for (int i = 0; i < oNames.Items.Count; i++) if (oNames.Items[i].Text == pi_sName) oNames.SelectedIndex = i;
			});
		}
	}
}
