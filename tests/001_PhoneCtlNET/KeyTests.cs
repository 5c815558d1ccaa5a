using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PhoneCtl.NET;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001 key maps: phone keys (+CKEV from the stand-in phone) to actions and remote events, locking, user buttons.</summary>
	public class KeyTests
	{
		/// <summary>Two test key maps: "First" runs touch on key 1 and switches to "Second" on key 3.</summary>
		static PhoneCtlRun StartWithMaps()
		{
			PhoneCtlRun oRun = new PhoneCtlRun();
			string sFirst = Path.Combine(oRun.Folder, "first.xml"), sSecond = Path.Combine(oRun.Folder, "second.xml");
			File.WriteAllText(sFirst, "<KeyMapping id=\"First\" description=\"One\">" +
				"<Key id=\"Key1\" state=\"onpress\" action=\"run\" command=\"touch\" args=\"" + Path.Combine(oRun.Folder, "ran") + "\"/>" +
				"<Key id=\"Key3\" state=\"onpress\" action=\"switch\" command=\"" + sSecond + "\"/></KeyMapping>");
			File.WriteAllText(sSecond, "<KeyMapping id=\"Second\" description=\"Two\"/>");
			XmlNodeList oMaps = oRun.Config.SelectNodes("descendant::UseKeyMap");
			oMaps[0].InnerText = sFirst;
			oMaps[1].InnerText = sSecond;
			oRun.StartPhone();
			oRun.Start();
			return oRun;
		}

		[Fact]
		public void KeyPressAndReleaseReachRemoteClients()
		{
			using (PhoneCtlRun oRun = StartWithMaps())
			{
				List<string> oKeys = new List<string>();
				bool fGreeted = false;
				PhoCoInterface oIfc = new PhoCoInterface();
				oIfc.SignalQuality += delegate { fGreeted = true; };
				oIfc.RemoteKey += (s, e) => { lock (oKeys) oKeys.Add(e.Key + (e.Pressed ? "+" : "-")); };
				oIfc.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					Assert.True(PhoneCtlRun.WaitUntil(() => fGreeted));
					oRun.Tell("key 5");
					Assert.True(PhoneCtlRun.WaitUntil(() => oKeys.Count == 2));
					Assert.Equal(new[] { "5+", "5-" }, oKeys);
				}
				finally { oIfc.Deinit(); }
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void RunActionStartsItsProgramUnlessKeysAreLocked()
		{
			using (PhoneCtlRun oRun = StartWithMaps())
			{
				string sRan = Path.Combine(oRun.Folder, "ran");
				// a long '*' locks the keys and shows the locked image
				oRun.Tell("press *");
				Thread.Sleep(2300);
				oRun.Tell("release *");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<bool>("m_fRemoteKeysLocked")));
				zPanel oKeymap = oRun.Field<zPanel>("pnlKeymap");
				Assert.NotNull(oRun.Ui(() => oKeymap.Image));
				oRun.Tell("key 1");
				Assert.False(PhoneCtlRun.WaitUntil(() => File.Exists(sRan), 2000));

				// a click on the key map panel unlocks them
				oRun.Call("pnlKeymap_Click", oKeymap, EventArgs.Empty);
				Assert.False(oRun.Field<bool>("m_fRemoteKeysLocked"));
				Assert.Null(oRun.Ui(() => oKeymap.Image));
				oRun.Tell("key 1");
				Assert.True(PhoneCtlRun.WaitUntil(() => File.Exists(sRan)));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void SwitchChangesTheKeyMapAndCtrlF4ReloadsIt()
		{
			using (PhoneCtlRun oRun = StartWithMaps())
			{
				zPanel oKeymap = oRun.Field<zPanel>("pnlKeymap");
				Assert.Equal("One", oRun.Ui(() => oKeymap.Text));
				oRun.Tell("key 3");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<string>("m_sCurKeyMap") == "Second"));
				Assert.Equal("Two", oRun.Ui(() => oKeymap.Text));

				// <SwitchKeyMap/> without a name takes the next map: back to the first, which Ctrl-F4 then reads anew
				oRun.Call("DoSwitchMap", "", "");
				Assert.Equal("First", oRun.Field<string>("m_sCurKeyMap"));
				string sFirst = Path.Combine(oRun.Folder, "first.xml");
				File.WriteAllText(sFirst, File.ReadAllText(sFirst).Replace("\"One\"", "\"Uno\""));
				oRun.Call("frmMain_KeyDown", oRun.Form, new KeyEventArgs(Keys.F4 | Keys.Control));
				Assert.Equal("Uno", oRun.Ui(() => oKeymap.Text));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void RepeatedPressesOfAQuotedKeyStepThroughItsCharacters()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				string sMap = Path.Combine(oRun.Folder, "typing.xml");
				File.WriteAllText(sMap, "<KeyMapping id=\"Typing\" description=\"Typing\">" +
					"<Key id=\"Key1\" state=\"onpress\" action=\"keypad\" command=\"a|b|c\"/></KeyMapping>");
				oRun.Config.SelectNodes("descendant::UseKeyMap")[0].InnerText = sMap;
				// the character chosen is typed 6 s after the last press of its key
				((XmlElement)oRun.Config.SelectSingleNode("descendant::Tooltip")).SetAttribute("timeout", "6000");
				oRun.StartPhone();
				oRun.Start();
				// the phone reports the key in quotes; three presses 3 s and 4.5 s apart choose c
				oRun.Tell("key \"1\"");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<string>("m_sLastKeystroke") != null));
				System.Diagnostics.Stopwatch oWatch = System.Diagnostics.Stopwatch.StartNew();
				Thread.Sleep(3000);
				oRun.Tell("key \"1\"");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<int>("m_iKeystrokeCnt") == 1));
				Thread.Sleep((int)Math.Max(0, 7500 - oWatch.ElapsedMilliseconds));
				oRun.Tell("key \"1\"");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<int>("m_iKeystrokeCnt") == 2));
				Assert.Equal(2, oRun.Ui(() => oRun.Field<frmTooltip>("m_oTooltip").SelectedIndex));
				// typed once the time is up; the window then closes with the tooltip still shown
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<int>("m_iKeystrokeCnt") == -1));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void UserButtonsSendTheirATCommandsAndRunScripts()
		{
			using (PhoneCtlRun oRun = StartWithMaps())
			{
				// Designs\Day.xml: User1 atcommand::+COPS?, User3 script::PhoneCtl.Script.txt, User5 nothing
				oRun.Call("btnUsr_Click", oRun.Field<zButton>("btnUsr1"), EventArgs.Empty);
				Assert.True(oRun.WaitForPhone("CMD AT+COPS?"));
				oRun.Call("btnUsr_Click", oRun.Field<zButton>("btnUsr5"), EventArgs.Empty);
				oRun.Call("btnUsr_Click", oRun.Field<zButton>("btnUsr3"), EventArgs.Empty);
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.PhoneLines.Count(s => s == "CMD AT+CMER=3,2,0,1") == 2));
				Assert.Empty(oRun.Exceptions);
			}
		}
	}
}
