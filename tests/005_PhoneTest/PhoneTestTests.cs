using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PhoneTest;
using zBTHelper;
using Xunit;

namespace PhoneControl.Tests
{
	/// <summary>
	/// 005 PhoneTest through its real Form1: the ports come from a registry seeded in a temp folder, "COMn" is pointed at
	/// a pseudo-terminal through the environment variable COMn, as the README's start command does.
	/// </summary>
	public class PhoneTestTests : IDisposable
	{
		static readonly string s_sTemp = Path.Combine(Path.GetTempPath(), "phonetest-" + Guid.NewGuid().ToString("N"));
		System.Windows.Forms.Timer m_oAnswer = new System.Windows.Forms.Timer();

		static PhoneTestTests()
		{
			Directory.CreateDirectory(s_sTemp);
			// Mono's registry lives in files: it is pointed at the temp folder before its first use.
			Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", s_sTemp);
			AppDomain.CurrentDomain.DomainUnload += delegate { Directory.Delete(s_sTemp, true); };
		}

		public PhoneTestTests()
		{
			// The start-up question and the result boxes are modal: each is closed (answered No) as it opens.
			// In the Bluetooth device list, "Test Phone" is picked.
			m_oAnswer.Interval = 100;
			m_oAnswer.Tick += delegate
			{
				foreach (Form frm in Application.OpenForms.Cast<Form>().ToArray())
				{
					if (frm.GetType().Name == "MessageBoxForm")
					{
						frm.Close();
					}
					else if (frm is frmBTManager)
					{
						frm.Controls.OfType<ListView>().Single().Items.Cast<ListViewItem>().First(i => i.Text == "Test Phone").Selected = true;
						((Button)frm.AcceptButton).PerformClick();
					}
				}
			};
			m_oAnswer.Start();
		}

		public void Dispose()
		{
			m_oAnswer.Dispose();
			foreach (string sVariable in new string[] { "COM2", "COM3", "COM5", "BTSTACK_DEVICES" })
			{
				Environment.SetEnvironmentVariable(sVariable, null);
			}
			zBTHelper.BTDevice.BTDevices().Clear();
		}

		/// <summary>Writes a key's values into the registry files, as the README's start command does.</summary>
		static void Seed(string sKey, string sValues)
		{
			string sDir = Path.Combine(s_sTemp, "LocalMachine", sKey);
			Directory.CreateDirectory(sDir);
			File.WriteAllText(Path.Combine(sDir, "values.xml"), "<values>\n" + sValues + "</values>\n");
		}

		static void SeedPorts(params string[] asNameAndPort)
		{
			string sValues = "";
			for (int i = 0; i < asNameAndPort.Length; i += 2)
			{
				sValues += "<value name=\"\\Device\\" + asNameAndPort[i] + "\" type=\"string\">" + asNameAndPort[i + 1] + "</value>\n";
			}
			Seed("hardware/devicemap/serialcomm", sValues);
		}

		static T Field<T>(Form1 frm, string sName)
		{
			return (T)typeof(Form1).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(frm);
		}

		static string[] Ports(Form1 frm)
		{
			return Field<ListView>(frm, "lvwPorts").Items.Cast<ListViewItem>()
				.Select(i => i.Text + "|" + i.SubItems[1].Text + "|" + i.ImageIndex).ToArray();
		}

		static Form1 Start()
		{
			Form1 frm = new Form1();
			frm.Show();
			Application.DoEvents();
			return frm;
		}

		/// <summary>Selects the port and clicks Test; gives the status and vendor panels and the output.</summary>
		static string[] TestPort(string sPort)
		{
			using (Form1 frm = Start())
			{
				Field<ListView>(frm, "lvwPorts").Items.Cast<ListViewItem>().First(i => i.Text == sPort).Selected = true;
				Field<Button>(frm, "btnTest").PerformClick();
				StatusBar stb = Field<StatusBar>(frm, "stbMain");
				return new string[] { stb.Panels[1].Text, stb.Panels[3].Text, Field<TextBox>(frm, "txtOutput").Text };
			}
		}

		/// <summary>The stand-in phone (stubs/phone), its pseudo-terminal linked at sLink.</summary>
		static Process StartPhone(string sLink)
		{
			string sPhone = Path.Combine(Path.GetDirectoryName(typeof(PhoneTestTests).Assembly.Location), "..", "stubs", "phone", "phone.py");
			ProcessStartInfo psi = new ProcessStartInfo("python3", "\"" + sPhone + "\" --link \"" + sLink + "\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardInput = true;
			psi.RedirectStandardOutput = true;
			Process p = Process.Start(psi);
			// Its device path is printed once the link is made.
			p.StandardOutput.ReadLine();
			return p;
		}

		/// <summary>A pseudo-terminal on which nothing answers, open while the process runs.</summary>
		static Process SilentPort(string sVariable)
		{
			ProcessStartInfo psi = new ProcessStartInfo("python3",
				"-c \"import os,pty,tty,sys; m,s=pty.openpty(); tty.setraw(s); print(os.ttyname(s), flush=True); sys.stdin.read()\"");
			psi.UseShellExecute = false;
			psi.RedirectStandardInput = true;
			psi.RedirectStandardOutput = true;
			Process p = Process.Start(psi);
			Environment.SetEnvironmentVariable(sVariable, p.StandardOutput.ReadLine());
			return p;
		}

		[Fact]
		public void PortListComesFromTheRegistryAndRefreshReadsItAgain()
		{
			SeedPorts("Serial0", "COM1", "BtPort5", "COM5", "BtPort6", "COM6");
			Seed("software/widcomm/btconfig/applications/0001", "<value name=\"UUID\" type=\"int\">4355</value>\n" +
				"<value name=\"ComPortNumber\" type=\"int\">8</value>\n<value name=\"Name\" type=\"string\">Dial-up Networking</value>\n");
			using (Form1 frm = Start())
			{
				Assert.Equal(new string[] { "COM1|Serial0|4", "COM5|BtPort5|3", "COM6|BtPort6|1", "COM8|Dial-up Networking|-1" }, Ports(frm));
				Assert.Equal("Recommended for PhoneControl.NET", Field<ListView>(frm, "lvwPorts").Items[2].SubItems[2].Text);
				// The stack's key alone does not enable the wizard: no Bluetooth stack runs here.
				Assert.False(Field<Button>(frm, "btnBTWiz").Enabled);

				SeedPorts("Serial0", "COM1", "IrComm3", "COM3#", "BtPort17", "COM17");
				Field<Button>(frm, "btnRefresh").PerformClick();
				Assert.Equal(new string[] { "COM1|Serial0|4", "COM17|BtPort17|0", "COM3|IrComm3|5", "COM8|Dial-up Networking|-1" }, Ports(frm));
			}
			Directory.Delete(Path.Combine(s_sTemp, "LocalMachine", "software"), true);
		}

		[Fact]
		public void TestShowsTheVendorAndTheRepliesOfThePhone()
		{
			SeedPorts("BtPort5", "COM5");
			string sLink = Path.Combine(s_sTemp, "phone");
			Environment.SetEnvironmentVariable("COM5", sLink);
			using (Process p = StartPhone(sLink))
			{
				string[] asResult = TestPort("COM5");
				p.Kill();
				Assert.Equal("Port available", asResult[0]);
				Assert.Equal(" STANDIN  SP1 ", asResult[1]);
				Assert.Contains("<lf>STANDIN<lf><lf>SP1<lf>AT+CSCS=?;+CRC=?;+CLIP=?;+CNMI=?;+CMER=?<cr>", asResult[2]);
				Assert.Contains("+CMER: (", asResult[2]);
			}
		}

		[Fact]
		public void SilentPortGivesNoResponseAndMissingPortNotPresent()
		{
			SeedPorts("Serial1", "COM2", "Serial2", "COM3");
			Environment.SetEnvironmentVariable("COM3", Path.Combine(s_sTemp, "none"));
			using (Process p = SilentPort("COM2"))
			{
				string[] asResult = TestPort("COM2");
				p.Kill();
				Assert.Equal("No response", asResult[0]);
				Assert.Equal("...", asResult[1]);
			}
			Assert.Equal("Port not present", TestPort("COM3")[0]);
		}

		[Fact]
		public void WizardFindsTheComPortOfThePickedPhone()
		{
			SeedPorts("BtPort5", "COM5", "BtPort6", "COM6");
			string sDevices = Path.Combine(s_sTemp, "BTDevices.txt");
			File.WriteAllText(sDevices, "00:12:62:00:00:01;5A0204;Test Phone;1;Bluetooth Serial Port=1101@6,Dial-up Networking=1103@5\n");
			Environment.SetEnvironmentVariable("BTSTACK_DEVICES", sDevices);
			// The program looks for the Bluetooth stack's tray process by name.
			string sTray = Path.Combine(s_sTemp, "BtTray");
			File.Copy("/bin/sleep", sTray, true);
			string[] asSelected = null;
			using (Process p = Process.Start(sTray, "60"))
			{
				using (Form1 frm = Start())
				{
					Field<Button>(frm, "btnBTWiz").PerformClick();
					asSelected = Field<ListView>(frm, "lvwPorts").SelectedItems.Cast<ListViewItem>().Select(i => i.Text).ToArray();
				}
				p.Kill();
			}
			// SPP is preferred to DUN: its port is selected.
			Assert.Equal(new string[] { "COM6" }, asSelected);
		}
	}
}
