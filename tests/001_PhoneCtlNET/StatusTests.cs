/*
 * Checks how phone status reaches the form and remote clients. It covers polled and +CIEV-reported
 * signal, battery and operator, battery flashing and charging, losing and regaining the phone, the
 * keypad lock and re-init keys, ForceDisconnect, Quit during a reconnect, and day/night design
 * switching. Client records each status event as text in a shared list under a lock. Got polls
 * that list for up to 20 s, because polls and reconnects take several seconds. Tests change the
 * phone's state with Tell, StopPhone and StartPhone, then wait for the program to react by itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>001 phone status: polling, +CIEV indicators, a lost phone, ForceDisconnect, re-init and keypad lock, day/night design.</summary>
	public class StatusTests
	{
		/// <summary>004's client on 001's server, keeping the status events it gets as text.</summary>
		private static PhoCoInterface Client(PhoneCtlRun oRun, List<string> oEvents)
		{
			PhoCoInterface oIfc = new PhoCoInterface();
			// Each handler runs on the client's thread, so every add is locked, as is the read in
			// Got.
			oIfc.SignalQuality += (s, e) => { lock (oEvents) oEvents.Add("SignalQuality " + e.Value + " " + e.Bars); };
			oIfc.BatteryStatus += (s, e) => { lock (oEvents) oEvents.Add("BatteryStatus " + e.Value + " " + e.Charging); };
			oIfc.Operator += (s, sName) => { lock (oEvents) oEvents.Add("Operator " + sName); };
			oIfc.ConnectionLost += (s, e) => { lock (oEvents) oEvents.Add("ConnectionLost"); };
			oIfc.ConnectionRecovered += (s, e) => { lock (oEvents) oEvents.Add("ConnectionRecovered"); };
			oIfc.Init(oRun.RemotePort, "127.0.0.1");
			return oIfc;
		}

		private static bool Got(List<string> oEvents, string sEvent)
		{
			return PhoneCtlRun.WaitUntil(() => { lock (oEvents) return oEvents.Contains(sEvent); }, 20000);
		}

		[Fact]
		public void PolledSignalBatteryAndOperatorReachThePanelsAndARemoteClient()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.StartPhone();
				oRun.Start();
				List<string> oEvents = new List<string>();
				PhoCoInterface oIfc = Client(oRun, oEvents);
				try
				{
					oRun.SetField("m_iOperatorReread", 14);	// read on every 15th poll
					oRun.Tell("signal 5");
					oRun.Tell("battery 8");
					// +CSQ 5 and +CBC 0,8 (the +CIEV events before them give 6 and 14)
					Assert.True(Got(oEvents, "SignalQuality 5 1"));
					Assert.True(Got(oEvents, "BatteryStatus 8 False"));
					// The operator event comes from the poll that rereads it, which the
					// m_iOperatorReread value set above makes due.
					Assert.True(Got(oEvents, "Operator T-Mobile D"));
					Assert.Equal("T-Mobile D", oRun.Ui(() => oRun.Field<zPanel>("pnlOperator").Text));
					Assert.Equal(1, oRun.Field<int>("m_iSignalBars"));
					Assert.True(oRun.Ui(() => oRun.Field<zPanel>("pnlSQ1").Transparency > oRun.Field<zPanel>("pnlSQ2").Transparency));
					Assert.Equal("8%", oRun.Ui(() => oRun.Field<zPanel>("pnlBatteryLevel").Text));
					// At 8% without the charger the battery flash timer runs; the charger on
					// message that follows must clear it.
					Assert.NotNull(oRun.Field<System.Threading.Timer>("m_oTmrFlashBattery"));

					// charging: no more flashing
					oRun.Tell("charger on");
					Assert.True(Got(oEvents, "BatteryStatus 8 True"));
					Assert.Null(oRun.Field<System.Threading.Timer>("m_oTmrFlashBattery"));
					Assert.Empty(oRun.Exceptions);
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void IndicatorEventsShowBetweenPolls()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// The one-hour check interval keeps polls away, so only +CIEV indications can
				// change the values. The last assert confirms that no poll was sent.
				oRun.Config.SelectSingleNode("descendant::CheckPhoneTimeout").InnerText = "3600";
				oRun.StartPhone();
				oRun.Start();
				oRun.Tell("signal 31");
				oRun.Tell("battery 100");
				// +CIEV: 2,4 and 1,7 on the +CSQ and percent scales
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<int>("m_iBatteryLevel") == 100));
				// Once the battery reads 100, the signal indication has already been converted to
				// six bars.
				Assert.Equal(6, oRun.Field<int>("m_iSignalBars"));
				oRun.Tell("charger on");
				oRun.Tell("battery 3");
				// Battery 3 arrives only as an indicator level, which converts to 0%. Because the
				// charger is on, the panel shows the second battery image and no flash timer runs.
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oRun.Field<zPanel>("pnlBatteryLevel").Text) == "0%"));
				Assert.Same(oRun.Field<System.Drawing.Image[]>("m_oImgBattery")[1], oRun.Ui(() => oRun.Field<zPanel>("pnlBatteryLevel").BackgndImage));
				Assert.Null(oRun.Field<System.Threading.Timer>("m_oTmrFlashBattery"));
				Assert.DoesNotContain("CMD AT+CSQ;+CBC", oRun.PhoneLines);
			}
		}

		[Fact]
		public void LostPhoneShowsNoPhoneAndReconnects()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Config.SelectSingleNode("descendant::ReconnectTimeout").InnerText = "1";
				oRun.StartPhone();
				oRun.Start();
				List<string> oEvents = new List<string>();
				PhoCoInterface oIfc = Client(oRun, oEvents);
				try
				{
					// Stopping the phone must raise ConnectionLost to the client and show
					// btnNoPhone.
					oRun.StopPhone();
					Assert.True(Got(oEvents, "ConnectionLost"));
					Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oRun.Field<zButton>("btnNoPhone").Visible)));
					Assert.True(oRun.Field<bool>("m_fPhoneAbsent"));

					oRun.StartPhone();
					Assert.True(Got(oEvents, "ConnectionRecovered"));
					Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Ui(() => oRun.Field<zButton>("btnNoPhone").Visible)));
					// A poll sent after recovery shows that status checking resumed.
					Assert.True(oRun.WaitForPhone("CMD AT+CSQ;+CBC"));

					// back before the status check gives up: its own re-init finds the phone, and polling goes on
					lock (oEvents) oEvents.Clear();
					oRun.StopPhone();
					oRun.StartPhone();
					Assert.True(Got(oEvents, "ConnectionRecovered"));
					// Only phone lines after this count are searched, so the poll found must have
					// been sent after the second recovery.
					int iSeen = oRun.PhoneLines.Length;
					Assert.True(PhoneCtlRun.WaitUntil(() => Array.IndexOf(oRun.PhoneLines, "CMD AT+CSQ;+CBC", iSeen) >= 0, 20000));
					Assert.Empty(oRun.Exceptions);
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void KeysLockAndReInitThePhoneAndARemoteClientForcesADisconnect()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Config.SelectSingleNode("descendant::ReconnectTimeout").InnerText = "1";
				oRun.StartPhone();
				oRun.Start();
				List<string> oEvents = new List<string>();
				PhoCoInterface oIfc = Client(oRun, oEvents);
				try
				{
					oRun.Call("frmMain_KeyDown", oRun.Form, new KeyEventArgs(Keys.L | Keys.Alt));
					oRun.Call("frmMain_KeyDown", oRun.Form, new KeyEventArgs(Keys.U | Keys.Alt));
					Assert.True(oRun.WaitForPhone("CMD AT+CLCK=\"CS\",1"));
					Assert.True(oRun.WaitForPhone("CMD AT+CLCK=\"CS\",0"));
					oRun.Call("frmMain_KeyDown", oRun.Form, new KeyEventArgs(Keys.I | Keys.Alt));
					Assert.True(PhoneCtlRun.WaitUntil(() => Array.FindAll(oRun.PhoneLines, s => s == "CMD ATZ").Length == 2));

					oIfc.ForceDisconnect();
					// ForceDisconnect reports zero signal first, then lost and recovered. A
					// further ATZ shows the phone was set up again.
					Assert.True(Got(oEvents, "SignalQuality 0 0"));
					Assert.True(Got(oEvents, "ConnectionLost"));
					Assert.True(Got(oEvents, "ConnectionRecovered"));
					Assert.True(PhoneCtlRun.WaitUntil(() => Array.FindAll(oRun.PhoneLines, s => s == "CMD ATZ").Length > 2));
					Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<System.Threading.Timer>("m_oTmrReconnect") == null));
					Assert.True(oRun.Ui(() => oRun.Field<Panel>("pnlQS").Visible));
					Assert.Empty(oRun.Exceptions);
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void QuitDuringTheReconnectsReInitEndsTheProgramOnceItIsDone()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Config.SelectSingleNode("descendant::ReconnectTimeout").InnerText = "1";
				oRun.StartPhone();
				oRun.Start();
				PhoCoInterface oIfc = Client(oRun, new List<string>());
				try
				{
					// the Quit comes as the tray's does: dispatched by the DoEvents that follows the re-init's first splash status
					bool fQuitSent = false;
					// The splash's status label is blanked first, so the first status the re-init
					// writes always changes the text and fires TextChanged.
					Control oStatus = oRun.Ui(() => oRun.Field<Form>("m_oSplash").Controls["lblStatus"]);
					oRun.Ui(() => oStatus.Text = "");
					oStatus.TextChanged += delegate
					{
						// fQuitSent lets only the first status change post the Quit. BeginInvoke
						// queues it onto the form's message queue, so it runs during the re-init's
						// DoEvents.
						if (fQuitSent) return;
						fQuitSent = true;
						oRun.Form.BeginInvoke(new MethodInvoker(() => oRun.Call("mnuQuit_Click", null, EventArgs.Empty)));
					};
					oIfc.ForceDisconnect();
					// The program gets up to 30 s to stop, because the re-init must finish before
					// the Quit takes effect.
					Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Running, 30000));
					Assert.True(fQuitSent);
					// the re-init is done, then the deinit is the last command
					Assert.Equal("CMD AT+CPBR=1,250", Array.FindLast(oRun.PhoneLines, s => s.StartsWith("CMD AT+CPBR=1")));
					Assert.Equal("CMD AT+CMER=0,0,0,0", Array.FindLast(oRun.PhoneLines, s => s.StartsWith("CMD")));
					Assert.Empty(oRun.Exceptions);
				}
				finally { oIfc.Deinit(); }
			}
		}

		[Fact]
		public void DoubleClickSwitchesBetweenDayAndNight()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// a night design that names no battery images
				string sNight = oRun.Relative("Night.xml");
				// The night design is copied into the run's folder without its battery image
				// elements, and UseDesign night points at that copy by its relative path.
				File.WriteAllText(Path.Combine(oRun.Folder, "Night.xml"), File.ReadAllText(Path.Combine(Application.StartupPath, "Designs", "Night.xml"))
					.Replace("<BatteryLowImage>Icons/BatteryLow1.png</BatteryLowImage><BatteryVeryLowImage>Icons/BatteryLow2.png</BatteryVeryLowImage>", ""));
				oRun.Config.SelectSingleNode("descendant::UseDesign[@id='night']").InnerText = sNight;
				oRun.StartPhone();
				oRun.Start();
				// no times configured: the day design, and no status check switches it back
				Assert.Equal("Designs\\Day.xml", oRun.Field<string>("m_sCurDesignFile"));
				oRun.Call("frmMain_DoubleClick", oRun.Form, EventArgs.Empty);
				Assert.Equal(sNight, oRun.Field<string>("m_sCurDesignFile"));
				int iPolls = Array.FindAll(oRun.PhoneLines, s => s == "CMD AT+CSQ;+CBC").Length;
				// two checks 5 s apart, each after the one before is done
				Assert.True(PhoneCtlRun.WaitUntil(() => Array.FindAll(oRun.PhoneLines, s => s == "CMD AT+CSQ;+CBC").Length > iPolls + 1, 20000));
				Assert.Equal(sNight, oRun.Field<string>("m_sCurDesignFile"));
				// the day's battery images stay and show
				oRun.Tell("battery 3");
				zPanel oBattery = oRun.Field<zPanel>("pnlBatteryLevel");
				// Battery 3 shows an image with nonzero width although the night design names
				// none, so the day's images stayed loaded.
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oBattery.BackgndImage) != null));
				Assert.True(oRun.Ui(() => oBattery.BackgndImage.Width) > 0);
				oRun.Call("frmMain_DoubleClick", oRun.Form, EventArgs.Empty);
				Assert.Equal("Designs\\Day.xml", oRun.Field<string>("m_sCurDesignFile"));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void DesignFollowsTheConfiguredTimes()
		{
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				// night from 00:00 until sunrise by the sun data, which is never reached the same day: always night
				((System.Xml.XmlElement)oRun.Config.SelectSingleNode("descendant::UseDesign[@id='day']")).SetAttribute("time", "auto");
				((System.Xml.XmlElement)oRun.Config.SelectSingleNode("descendant::UseDesign[@id='night']")).SetAttribute("time", "00:00");
				// and no MainVolumeOnCall: the design's time is not taken for its volume
				System.Xml.XmlNode oVolume = oRun.Config.SelectSingleNode("descendant::MainVolumeOnCall");
				oVolume.ParentNode.RemoveChild(oVolume);
				oRun.StartPhone();
				oRun.Start();
				Assert.Equal("Designs\\Night.xml", oRun.Field<string>("m_sCurDesignFile"));
				// m_dtDayTime carries the sunrise; the test only requires it to fall between 3 and
				// 9 o'clock.
				TimeSpan oSunrise = oRun.Field<DateTime>("m_dtDayTime").TimeOfDay;
				Assert.InRange(oSunrise, TimeSpan.FromHours(3), TimeSpan.FromHours(9));

				// The double-click and the field read run together on the UI thread, so Day is
				// seen before a status check can switch back.
				Assert.Equal("Designs\\Day.xml", oRun.Ui(() => { oRun.Call("frmMain_DoubleClick", oRun.Form, EventArgs.Empty); return oRun.Field<string>("m_sCurDesignFile"); }));
				// the next status check switches back
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<string>("m_sCurDesignFile") == "Designs\\Night.xml"));
				Assert.Empty(oRun.Exceptions);
			}
		}
	}
}
