/*
 * Checks the program's start-up. With a running phone it checks the AT set-up sent and the Day
 * design applied to the form. Without one it checks the no-phone state and the reconnect once the
 * phone appears. It also checks that building frmMain directly leaves the licence unset, and that
 * an encrypted PIN in the config unlocks the SIM. Private fields and methods are reached through
 * PhoneCtlRun or reflection.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using PhoneCtl.NET;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001 start-up: construction behind the licence check, the phone's set-up, the design, no phone and reconnect.</summary>
	public class StartTests
	{
		[Fact]
		public void StartWithPhoneSetsItUpAndShowsTheDesign()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				// Each command only has to have been sent at least once; their order is not
				// checked.
				foreach (string sCmd in new string[] { "ATZ", "ATE0", "AT+CREG?", "AT+CSCS=\"8859-1\"", "AT+CLIP=1", "AT+CRC=1",
					"AT+CNMI=2,1", "AT+CMGF=0", "AT+CMER=3,2,0,1", "AT+CGMI", "AT+CGSN" })
				{
					Assert.Contains("CMD " + sCmd, oRun.PhoneLines);
				}
				Assert.Equal("STANDIN", oRun.Field<string>("m_sRealVendor"));
				Assert.True(oRun.Field<bool>("m_fInitDone"));
				Assert.False(oRun.Ui(() => oRun.Field<zButton>("btnNoPhone").Visible));
				Assert.False(oRun.Ui(() => oRun.Field<frmSplash>("m_oSplash").Visible));
				// Designs\Day.xml: the window's size, a button's place and caption, a panel inside the dialler
				Assert.Equal(new System.Drawing.Size(320, 480), oRun.Ui(() => oRun.Form.Size));
				Assert.NotNull(oRun.Ui(() => oRun.Form.BackgroundImage));
				zButton oAccept = oRun.Field<zButton>("btnAccept");
				Assert.Equal("Accept@{X=10,Y=404}", oRun.Ui(() => oAccept.Text + "@" + oAccept.Location));
				zPanel oNumber = oRun.Field<zPanel>("lblNumber");
				Assert.Equal("pnlDial@{X=10,Y=8}", oRun.Ui(() => oNumber.Parent.Name + "@" + oNumber.Location));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void StartWithoutPhoneShowsNoPhoneThenReconnects()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// The small reconnect timeout keeps the wait short once the phone starts.
				oRun.Config.SelectSingleNode("descendant::ReconnectTimeout").InnerText = "1";
				oRun.Start();
				Assert.True(oRun.Ui(() => oRun.Form.Visible));
				Assert.True(oRun.Ui(() => oRun.Field<zButton>("btnNoPhone").Visible));
				Assert.True(oRun.Field<bool>("m_fPhoneAbsent"));

				oRun.StartPhone();
				// The reconnect timer is set to null once the phone is found, and CGSN being sent
				// shows the full set-up ran.
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<System.Threading.Timer>("m_oTmrReconnect") == null));
				Assert.True(oRun.Field<bool>("m_fInitDone"));
				Assert.True(oRun.WaitForPhone("CMD AT+CGSN"));
				Assert.False(oRun.Ui(() => oRun.Field<zButton>("btnNoPhone").Visible));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void LicenceIsRefused()
		{
			// Built without PhoneCtlRun, the form refuses the licence, so m_oLicense stays null.
			// The splash the constructor showed is closed by hand.
			using (frmMain oForm = new frmMain(new string[0]))
			{
				Assert.Null(typeof(frmMain).GetField("m_oLicense", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm));
				((Form)typeof(frmMain).GetField("m_oSplash", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(oForm)).Close();
			}
		}

		[Fact]
		public void CryptedPinFromTheConfigOpensTheSim()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// what "PhoneCtl.NET -crypt 4711" shows, written into the config
				string sCrypted = (string)typeof(frmMain).GetMethod("EncryptString", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "4711" });
				System.Xml.XmlElement oPIN = oRun.Config.CreateElement("UsePIN");
				oPIN.InnerText = "true";
				oPIN.SetAttribute("pin", sCrypted);
				oRun.Config.SelectSingleNode("descendant::Communication").AppendChild(oPIN);
				oRun.StartPhone("--pin", "4711");
				oRun.Start();
				Assert.Contains("CMD AT+CPIN=4711", oRun.PhoneLines);
				Assert.True(oRun.Field<bool>("m_fInitDone"));
				// The registration line in the log shows that the unlocked SIM went on to
				// register.
				Assert.Contains("Registered on Network", oRun.Log);
			}
		}
	}
}
