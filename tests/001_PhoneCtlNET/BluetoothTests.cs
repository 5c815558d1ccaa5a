/*
 * Runs the phone program with UseBTManager on and checks its Bluetooth side: the device and
 * service lists sent to a remote client, headset connect and disconnect from remote commands, user
 * functions and calls, a re-init after the serial link drops, and the error answer when no
 * Bluetooth is configured. StartWithBT sets BTSTACK_DEVICES to a devices file and maps COM5 to the
 * run's phone link through environment variables. It then edits the config and starts the phone
 * before the program. xUnit makes a new instance for each test and disposes it afterwards, so
 * Dispose clears both variables after every test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using zControls;
using Xunit;

namespace PhoneControl.Tests
{
	using BTDevice = zBTHelper.BTDevice;

	/// <summary>001 with UseBTManager over the Bluetooth stand-in: the phone's serial link on COM5, the headset, remote BT commands.</summary>
	public class BluetoothTests : IDisposable
	{
		/// <summary>The config's device, "Nokia 6630", in the shipped devices file or in sDevices; COM5 is its serial link.</summary>
		static PhoneCtlRun StartWithBT(string sMode, string sDevices = null)
		{
			PhoneCtlRun oRun = new PhoneCtlRun();
			// By default the devices file shipped beside the test binaries is used. A given
			// sDevices text replaces it with a file in the run's own folder, because the
			// assignment inside the call redirects sFile.
			string sFile = Path.Combine(Application.StartupPath, "..", "stubs", "BTStack", "BTDevices.txt");
			if (sDevices != null) File.WriteAllText(sFile = Path.Combine(oRun.Folder, "devices.txt"), sDevices);
			Environment.SetEnvironmentVariable("BTSTACK_DEVICES", sFile);
			// The COM5 variable carries the phone link, and setting Port to 5 below makes the
			// program open that same port.
			Environment.SetEnvironmentVariable("COM5", oRun.PhoneLink);
			oRun.Config.SelectSingleNode("descendant::Communication/Port").InnerText = "5";
			XmlElement oBT = (XmlElement)oRun.Config.SelectSingleNode("descendant::UseBTManager");
			oBT.InnerText = "true";
			// The mode attribute is read by the program's Bluetooth handling; every test here
			// passes oncall.
			oBT.SetAttribute("mode", sMode);
			// The phone is started before the program so the serial link already answers during
			// start-up.
			oRun.StartPhone();
			oRun.Start();
			return oRun;
		}

		public void Dispose()
		{
			// Environment variables are process-wide, so they are cleared after every test to keep
			// them out of tests that run without Bluetooth.
			Environment.SetEnvironmentVariable("BTSTACK_DEVICES", null);
			Environment.SetEnvironmentVariable("COM5", null);
		}

		/// <summary>A raw remote client, for the replies and events that 004's client does not parse.</summary>
		static string Send(PhoneCtlRun oRun, string sCommand, string sExpect)
		{
			// Send opens a new connection for each call and wraps the command in the
			// PhoneControl.NET envelope, ended by a carriage return. It reads until sExpect
			// appears or the server closes. The 15 s read timeout makes a missing reply throw
			// instead of hanging the test.
			using (TcpClient oClient = new TcpClient("127.0.0.1", oRun.RemotePort))
			{
				NetworkStream oStream = oClient.GetStream();
				oStream.ReadTimeout = 15000;
				byte[] abCommand = Encoding.UTF8.GetBytes("<PhoneControl.NET>" + sCommand + "</PhoneControl.NET>\r");
				oStream.Write(abCommand, 0, abCommand.Length);
				string sRead = "";
				byte[] abBuffer = new byte[4096];
				int iRead;
				while (!sRead.Contains(sExpect) && (iRead = oStream.Read(abBuffer, 0, abBuffer.Length)) > 0)
				{
					// The command goes out as UTF-8, while the replies are decoded as ISO-8859-1.
					// That encoding has one byte per character, so a chunk boundary never splits a
					// character.
					sRead += Encoding.GetEncoding("iso-8859-1").GetString(abBuffer, 0, iRead);
				}
				return sRead;
			}
		}

		/// <summary>
		/// The client raises its events on another thread, so the handlers only store the arrays
		/// and the test polls for them with WaitUntil.
		/// </summary>
		[Fact]
		public void RemoteClientGetsTheDevicesAndTheServices()
		{
			using (PhoneCtlRun oRun = StartWithBT("oncall"))
			{
				PhoneControl.BTDevice[] aoDevices = null;
				PhoneControl.BTService[] aoServices = null;
				PhoCoInterface oIfc = new PhoCoInterface();
				oIfc.BTDevices += (s, a) => aoDevices = a;
				oIfc.BTServices += (s, d, a) => aoServices = a;
				oIfc.Init(oRun.RemotePort, "127.0.0.1");
				try
				{
					oIfc.GetBTDevices();
					Assert.True(PhoneCtlRun.WaitUntil(() => aoDevices != null));
					string[] asDevices = aoDevices.Select(d => d.Name + "|" + d.DevClass + "|" + d.BDA).ToArray();
					Assert.Contains("BT Headset|Headset-AudioVideo|00:0D:44:D4:E5:F6", asDevices);
					Assert.Contains("Nokia 6630|Cellular-Phone|00:12:62:A1:B2:C3", asDevices);
					// the serial link was connected at start: COM5
					oIfc.GetBTServices("Nokia 6630");
					Assert.True(PhoneCtlRun.WaitUntil(() => aoServices != null));
					// The services are sorted before the compare, so their order in the reply does
					// not matter. The serial port is Active on 5 because the program connected it
					// at start.
					Assert.Equal(new[] { "Bluetooth Serial Port|Active|5", "Dial-up Networking|Available|0" },
						aoServices.Select(v => v.Name + "|" + v.State + "|" + v.ConnectedPort).OrderBy(s => s));
				}
				finally { oIfc.Deinit(); }
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void HeadsetConnectRaisesTheStateEventAndShowsPnlHeadset()
		{
			using (PhoneCtlRun oRun = StartWithBT("oncall"))
			{
				zPanel oHeadset = oRun.Field<zPanel>("pnlHeadset");
				string sEvent = "<BTService type=\"HSP\" device=\"BT Headset\" connected=\"True\" />";
				// Send returns only once the BTService event text has arrived, so the visibility
				// check that follows just waits for the UI to catch up.
				Assert.Contains(sEvent, Send(oRun, "<BTConnectHSP device=\"BT Headset\">true</BTConnectHSP>", sEvent));
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oHeadset.Visible)));
				// Designs\Day.xml: User4 is func::connectheadset(00:0D:44:D4:E5:F6, true), the headset by its address
				oRun.Call("DoUserFunction", "connectheadset(00:0D:44:D4:E5:F6, false)");
				Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Ui(() => oHeadset.Visible)));
				// Calling the click handler of the fourth user button runs User4 from the design,
				// which connects the headset again.
				oRun.Call("btnUsr_Click", oRun.Field<zButton>("btnUsr4"), EventArgs.Empty);
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oHeadset.Visible)));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void OnCallTheHeadsetConnectsWhileACallLasts()
		{
			// This devices text replaces the shipped file, so the stack knows only this one device
			// line.
			using (PhoneCtlRun oRun = StartWithBT("oncall", "00:12:62:A1:B2:C3;5A0204;Nokia 6630;1;Bluetooth Serial Port=1101@5,Headset=1108\n"))
			{
				zPanel oHeadset = oRun.Field<zPanel>("pnlHeadset");
				Assert.False(oRun.Ui(() => oHeadset.Visible));
				// A dial command through the remote port starts a call. Waiting for the ATResponse
				// end tag makes sure the phone took the dial before the pickup is told.
				Send(oRun, "<SendATCommand>D0301234;</SendATCommand>", "</ATResponse>");
				oRun.Tell("pickup");
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Ui(() => oHeadset.Visible)));
				oRun.Tell("hangup");
				Assert.True(PhoneCtlRun.WaitUntil(() => !oRun.Ui(() => oHeadset.Visible)));
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void LostSerialLinkReInitsThePhone()
		{
			using (PhoneCtlRun oRun = StartWithBT("oncall"))
			{
				// Right after start the phone has seen exactly one reset.
				Assert.Single(oRun.PhoneLines, "CMD ATZ");
				// Disconnecting port 5 on the UI thread drops the serial link. The program must
				// notice and re-init the phone, which sends a second ATZ.
				oRun.Ui(() => oRun.Field<zBTHelper.BTHelper>("m_oBTH").SPPDisconnect(5));
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.PhoneLines.Count(s => s == "CMD ATZ") == 2));
				// m_fInitDone turns true only at the end of the re-init, so the port check below
				// runs on the reconnected link.
				Assert.True(PhoneCtlRun.WaitUntil(() => oRun.Field<bool>("m_fInitDone")));
				// the link is connected anew
				Assert.Equal(5, BTDevice.FindDevice("Nokia 6630").BTServices.FindService("Bluetooth Serial Port").ConnectedPort);
				Assert.Empty(oRun.Exceptions);
			}
		}

		[Fact]
		public void WithoutUseBTManagerBluetoothCommandsAnswerAnError()
		{
			// Neither StartWithBT nor StartPhone is used here. Without UseBTManager the server
			// still answers a Bluetooth command, but only with error 20.
			using (PhoneCtlRun oRun = new PhoneCtlRun())
			{
				oRun.Start();
				string sError = "<Error reason=\"20 - No Bluetooth configured!\" />";
				Assert.Contains(sError, Send(oRun, "<GetBTDevices/>", sError));
			}
		}
	}
}
