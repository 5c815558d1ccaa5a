/*
 * Drives BTHelper and BTDevice against a Bluetooth stack that reads its devices from the text file
 * named in the BTSTACK_DEVICES environment variable. The constructor writes a phone and a headset
 * to that file, points the variable at it, clears the shared device list and creates the helper.
 * Dispose undoes each of these steps. Tests that need devices run an inquiry first, look the
 * devices up by name or address, and wait with timeouts on the helper's events.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using zBTHelper;

namespace PhoneControl.Tests
{
	using BTDevice = zBTHelper.BTDevice;
	using BTService = zBTHelper.BTService;

	/// <summary>008 through BTHelper over the stand-in stack, which reads its devices from the file in BTSTACK_DEVICES.</summary>
	public class BTHelperTests : IDisposable
	{
		/// <summary>
		/// A fresh temporary directory for each test instance, so no two runs share a device file.
		/// </summary>
		string m_sDir = Path.Combine(Path.GetTempPath(), "bt" + Guid.NewGuid().ToString("N"));
		BTHelper m_oBTH;

		public BTHelperTests()
		{
			Directory.CreateDirectory(m_sDir);
			// The fields are separated by semicolons, and the services by commas as name=id, with
			// an optional @ value. The SPP test expects the phone's serial port to connect on 5,
			// the value after its @.
			File.WriteAllText(Path.Combine(m_sDir, "devices.txt"),
				"00:12:62:A1:B2:C3;5A0204;Nokia 6630;1;Bluetooth Serial Port=1101@5,Dial-up Networking=1103@6\n" +
				"00:0D:44:D4:E5:F6;200404;BT Headset;0;Headset=1108\n");
			Environment.SetEnvironmentVariable("BTSTACK_DEVICES", Path.Combine(m_sDir, "devices.txt"));
			// BTDevices is a shared list that outlives any one helper, so it is cleared here and
			// in Dispose to keep one test's devices out of another.
			BTDevice.BTDevices().Clear();
			m_oBTH = new BTHelper();
		}

		public void Dispose()
		{
			m_oBTH.Dispose();
			Environment.SetEnvironmentVariable("BTSTACK_DEVICES", null);
			BTDevice.BTDevices().Clear();
			Directory.Delete(m_sDir, true);
		}

		/// <summary>
		/// Runs one inquiry and requires it to report both devices from the file.
		/// </summary>
		void Inquire()
		{
			ManualResetEvent oDone = new ManualResetEvent(false);
			int iFound = -1;
			// The handler is attached before StartInquiry so that a completion raised right away
			// is not missed.
			m_oBTH.InquiryComplete += delegate(int n) { iFound = n; oDone.Set(); };
			m_oBTH.StartInquiry();
			Assert.True(oDone.WaitOne(5000));
			Assert.Equal(2, iFound);
		}

		[Fact]
		public void DeviceDecodesAddressNameAndClass()
		{
			BTDevice oPhone = new BTDevice(new byte[] {0x00, 0x12, 0x62, 0xA1, 0xB2, 0xC3}, new byte[] {0x4E, 0x36, 0, 0x58}, new byte[] {0x5A, 0x02, 0x04});
			// BDAString gives the six address bytes in order as colon-separated hex.
			Assert.Equal("00:12:62:A1:B2:C3", oPhone.BDAString);
			Assert.Equal("N6", oPhone.NameString);
			Assert.Equal(BTMajorDevClass.Phone, oPhone.DevClassMajor);
			Assert.Equal(BTMinorDevClassPhone.Cellular, oPhone.DevClassPhone);
			// A null name array is accepted; the major and minor class come from the class bytes
			// alone.
			BTDevice oHeadset = new BTDevice(new byte[6], null, new byte[] {0x20, 0x04, 0x04});
			Assert.Equal(BTMajorDevClass.AudioVideo, oHeadset.DevClassMajor);
			Assert.Equal(BTMinorDevClassAudioVideo.Headset, oHeadset.DevClassAudioVideo);
			Assert.Equal(BTMinorDevClassComputer.Laptop, new BTDevice(null, null, new byte[] {0x10, 0x01, 0x0C}).DevClassComputer);
			Assert.Equal(BTMajorDevClass.Uncategorized, new BTDevice(null, null, new byte[] {0, 0x1F, 0}).DevClassMajor);
		}

		[Fact]
		public void InquiryServicesConnectAndDisconnectSPP()
		{
			Assert.NotEqual(0, m_oBTH.DeviceUp());
			m_oBTH.InitSPP();
			Inquire();
			BTDevice oPhone = BTDevice.FindDevice("Nokia 6630");
			Assert.True(oPhone.IsPaired);
			// FindDevice accepts either a name or an address and returns the same object from the
			// shared list.
			Assert.Same(oPhone, BTDevice.FindDevice("00:12:62:A1:B2:C3"));

			ManualResetEvent oFound = new ManualResetEvent(false);
			// The wait ends when Discovery reports 2, the number of services the phone has in the
			// file.
			m_oBTH.Discovery += delegate(BTDevice d, int n) { if (n == 2) oFound.Set(); };
			m_oBTH.GetServices(oPhone);
			Assert.True(oFound.WaitOne(5000));
			BTService oSPP = oPhone.FindService(BTHelper.GuidSPP);
			Assert.Equal("Bluetooth Serial Port", oSPP.Name);
			Assert.Equal("Dial-up Networking", oPhone.FindService(BTHelper.GuidDUN).Name);

			AutoResetEvent oState = new AutoResetEvent(false);
			short iPort = 0; bool fConnected = false; int iThread = 0;
			// The handler records its thread id because the state change is expected on a thread
			// other than the caller's. The AutoResetEvent resets after each wait, so it is reused
			// for the disconnect.
			m_oBTH.SPPStateChange += delegate(BTDevice d, short p, bool c) { iPort = p; fConnected = c; iThread = Thread.CurrentThread.ManagedThreadId; oState.Set(); };
			m_oBTH.SPPConnect(oPhone, oSPP.Name);
			Assert.True(oState.WaitOne(5000));
			Assert.True(fConnected);
			Assert.Equal(5, iPort);
			Assert.NotEqual(Thread.CurrentThread.ManagedThreadId, iThread);
			// GetApplicationState updates the service's OpParam and State; after a connect,
			// OpParam holds the port.
			m_oBTH.GetApplicationState(oPhone, oSPP.Name);
			Assert.Equal(5, oSPP.OpParam);
			Assert.Equal(BTServiceState.Active, oSPP.State);

			// The port read back from OpParam is what SPPDisconnect takes.
			m_oBTH.SPPDisconnect((short)oSPP.OpParam);
			Assert.True(oState.WaitOne(5000));
			Assert.False(fConnected);
			// State is only expected back at Available after RefreshServices.
			m_oBTH.RefreshServices(oPhone);
			Assert.Equal(BTServiceState.Available, oSPP.State);
		}

		[Fact]
		public void HeadsetConnectsAndOnlyAHeadsetDoes()
		{
			// Only HSP is set up here. Connecting to the phone must still raise a state change,
			// but with a nonzero status.
			m_oBTH.InitHSP();
			Inquire();
			AutoResetEvent oState = new AutoResetEvent(false);
			BTDevice oDevice = null; int iStatus = -1;
			m_oBTH.HSPStateChange += delegate(BTDevice d, int h, int s) { oDevice = d; iStatus = s; oState.Set(); };
			m_oBTH.HSPConnect(BTDevice.FindDevice("BT Headset"));
			Assert.True(oState.WaitOne(5000));
			Assert.Equal(0, iStatus);
			Assert.Equal("BT Headset", oDevice.NameString);
			m_oBTH.HSPDisconnect(oDevice);
			Assert.True(oState.WaitOne(5000));
			Assert.NotEqual(0, iStatus);
			m_oBTH.HSPConnect(BTDevice.FindDevice("Nokia 6630"));
			Assert.True(oState.WaitOne(5000));
			Assert.NotEqual(0, iStatus);
		}

		[Fact]
		public void ManagerListsTheDevicesAndReturnsThePickedOne()
		{
			Inquire();
			// The constructor takes the captions the form shows; the test later finds the OK
			// button by its caption, so that entry must stay OK.
			frmBTManager frm = new frmBTManager(new string[] {"Bluetooth", "OK", "Cancel", "Pick a device", "Device", "Type"});
			ListView lvw = frm.Controls.OfType<ListView>().Single();
			string[] sListed = null;
			// ShowDialog blocks, so the list is read and the choice made from within Shown, once
			// the form has filled its list.
			frm.Shown += delegate
			{
				// Sorted so the check does not depend on the order in which the manager lists the
				// devices.
				sListed = lvw.Items.Cast<ListViewItem>().Select(i => i.Text + "|" + i.SubItems[1].Text).OrderBy(s => s).ToArray();
				lvw.Items.Cast<ListViewItem>().First(i => i.Text == "BT Headset").Selected = true;
				frm.Controls.OfType<Button>().Single(b => b.Text == "OK").PerformClick();
			};
			Assert.Equal(DialogResult.OK, frm.ShowDialog());
			Assert.Equal(new string[] {"BT Headset|AudioVideo", "Nokia 6630|Phone"}, sListed);
			// SelectedDevice can still be read after the dialog has closed.
			Assert.Equal("00:0D:44:D4:E5:F6", frm.SelectedDevice.BDAString);
			frm.Close();
		}
	}
}
