using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using PhoneCtl.NET;

namespace PhoneControl.Tests
{
	/// <summary>
	/// Runs PhoneCtl.NET.frmMain as a test needs it, behind its licence check: the test constructs the form and runs it
	/// on a UI thread of its own. COM1 points at the stand-in phone's link in a unique temp folder, which also holds a
	/// test copy of the installation's config (with a free remote port) and the log. Usage:
	/// <code>
	/// using (PhoneCtlRun oRun = new PhoneCtlRun())
	/// {
	///     oRun.Config...;            // edit the test copy of PhoneCtl.Config.xml first, if need be
	///     oRun.StartPhone();         // the stand-in phone; StartPhone("--pin", "1234") etc. adds its options
	///     oRun.Start();              // frmMain, returns once its Load (with InitPhone) is done
	///     oRun.Ui(() => ...);        // runs on the UI thread; Field&lt;T&gt;("name"), Call("method", args) too
	///     oRun.Tell("ring 0301234567"); oRun.WaitForPhone("ANSWER");   // phone's stdin and stdout
	/// }
	/// </code>
	/// </summary>
	public sealed class PhoneCtlRun : IDisposable
	{
		public readonly string Folder = Path.Combine(Path.GetTempPath(), "phonectl-" + Guid.NewGuid().ToString("N"));
		public readonly XmlDocument Config = new XmlDocument();
		public readonly int RemotePort;
		public readonly List<Exception> Exceptions = new List<Exception>();
		public frmMain Form;
		public Process Phone;
		private readonly List<string> m_oPhoneLines = new List<string>();
		private readonly string m_sCurrentDir = Environment.CurrentDirectory;
		private Thread m_oUiThread;

		public PhoneCtlRun()
		{
			Directory.CreateDirectory(Folder);
			Environment.SetEnvironmentVariable("COM1", PhoneLink);
			// the program reads its key map and design images relative to its folder
			Environment.CurrentDirectory = Application.StartupPath;
			Config.Load(Path.Combine(Application.StartupPath, "PhoneCtl.Config.xml"));
			TcpListener oFree = new TcpListener(IPAddress.Loopback, 0);
			oFree.Start();
			RemotePort = ((IPEndPoint)oFree.LocalEndpoint).Port;
			oFree.Stop();
			Config.SelectSingleNode("descendant::RemoteControl/IPPort").InnerText = RemotePort.ToString();
		}

		/// <summary>The device path COM1 opens.</summary>
		public string PhoneLink
		{
			get { return Path.Combine(Folder, "phone"); }
		}

		public string Log
		{
			get { return File.Exists(Path.Combine(Folder, "PhoneCtl.log")) ? File.ReadAllText(Path.Combine(Folder, "PhoneCtl.log")) : ""; }
		}

		/// <summary>Starts stubs/phone/phone.py with the seed state and the options given.</summary>
		public void StartPhone(params string[] asOptions)
		{
			string sDir = Path.Combine(Application.StartupPath, "..", "stubs", "phone");
			ProcessStartInfo oInfo = new ProcessStartInfo("python3", string.Format("\"{0}\" --link \"{1}\" --state \"{2}\" {3}",
				Path.Combine(sDir, "phone.py"), PhoneLink, Path.Combine(sDir, "seed.json"), string.Join(" ", asOptions)));
			oInfo.UseShellExecute = false;
			oInfo.RedirectStandardInput = true;
			oInfo.RedirectStandardOutput = true;
			Phone = Process.Start(oInfo);
			StreamReader oOut = Phone.StandardOutput;
			oOut.ReadLine();	// the device path: the link is made
			new Thread(delegate()
			{
				string sLine;
				while ((sLine = oOut.ReadLine()) != null) lock (m_oPhoneLines) m_oPhoneLines.Add(sLine);
			}).Start();
		}

		public void StopPhone()
		{
			Phone.StandardInput.Close();
			Phone.WaitForExit(5000);
			Phone.Dispose();
			Phone = null;
		}

		/// <summary>A run-time command for the phone (ring, sms, key, signal ...).</summary>
		public void Tell(string sCommand)
		{
			Phone.StandardInput.WriteLine(sCommand);
			Phone.StandardInput.Flush();
		}

		/// <summary>What the phone printed so far: CMD lines for the AT commands it got, DIAL, ANSWER ...</summary>
		public string[] PhoneLines
		{
			get { lock (m_oPhoneLines) return m_oPhoneLines.ToArray(); }
		}

		public bool WaitForPhone(string sText, int iTimeout = 10000)
		{
			return WaitUntil(() => Array.Exists(PhoneLines, s => s.Contains(sText)), iTimeout);
		}

		public static bool WaitUntil(Func<bool> oCondition, int iTimeout = 10000)
		{
			Stopwatch oWatch = Stopwatch.StartNew();
			while (!oCondition())
			{
				if (oWatch.ElapsedMilliseconds > iTimeout) return false;
				Thread.Sleep(100);
			}
			return true;
		}

		/// <summary>
		/// Saves the test copy of the config, then constructs frmMain on a new UI thread and runs it; returns once the
		/// window is shown, i.e. Load with InitPhone is done. Unhandled UI exceptions are kept in Exceptions.
		/// </summary>
		public void Start(params string[] asArgs)
		{
			Config.Save(Path.Combine(Folder, "PhoneCtl.Config.xml"));
			ManualResetEvent oShown = new ManualResetEvent(false);
			Application.ThreadException += OnThreadException;
			m_oUiThread = new Thread(delegate()
			{
				Form = new frmMain(asArgs);
				SetField("m_sCfgName", Relative("PhoneCtl.Config.xml"));
				SetField("m_sLogName", Relative("PhoneCtl.log"));
				Form.Shown += delegate { oShown.Set(); };
				Application.Run(Form);
			});
			m_oUiThread.SetApartmentState(ApartmentState.STA);
			m_oUiThread.Start();
			if (!oShown.WaitOne(60000)) throw new TimeoutException("frmMain not shown");
		}

		/// <summary>Whether Application.Run still runs the form, i.e. the program has not ended.</summary>
		public bool Running
		{
			get { return m_oUiThread.IsAlive; }
		}

		/// <summary>A file of the temp folder as the program names its files: relative to its own folder.</summary>
		public string Relative(string sFile)
		{
			return Uri.UnescapeDataString(new Uri(Application.StartupPath + "/").MakeRelativeUri(new Uri(Path.Combine(Folder, sFile))).ToString());
		}

		private void OnThreadException(object sender, ThreadExceptionEventArgs e)
		{
			lock (Exceptions) Exceptions.Add(e.Exception);
		}

		public T Ui<T>(Func<T> oFunc)
		{
			return (T)Form.Invoke(oFunc);
		}

		public void Ui(Action oAction)
		{
			Form.Invoke(oAction);
		}

		public T Field<T>(string sName)
		{
			FieldInfo oField = typeof(frmMain).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance);
			return Ui(() => (T)oField.GetValue(Form));
		}

		public void SetField(string sName, object oValue)
		{
			typeof(frmMain).GetField(sName, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Form, oValue);
		}

		public object Call(string sMethod, params object[] aoArgs)
		{
			MethodInfo oMethod = typeof(frmMain).GetMethod(sMethod, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
			return Ui(() => oMethod.Invoke(Form, aoArgs));
		}

		public void Dispose()
		{
			bool fEnded = true;
			if (m_oUiThread != null && !Form.IsDisposed)
			{
				// closed by frmMain's own CloseOnIdle once the window's thread is idle, not inside the DoEvents of a re-init
				// or phone book read still running there: under Mono, a DoEvents after the close takes the quit, and Run never returns
				EventHandler oClose = (EventHandler)typeof(frmMain).GetMethod("CloseOnIdle", BindingFlags.NonPublic | BindingFlags.Instance).CreateDelegate(typeof(EventHandler), Form);
				Ui(() => Application.Idle += oClose);
				fEnded = m_oUiThread.Join(20000);
				Application.ThreadException -= OnThreadException;
				// a window thread left in its loop would take the X events of the next test's window
				if (!fEnded) m_oUiThread.Abort();
			}
			if (Phone != null) StopPhone();
			Environment.SetEnvironmentVariable("COM1", null);
			Environment.CurrentDirectory = m_sCurrentDir;
			Directory.Delete(Folder, true);
			if (!fEnded) throw new TimeoutException("the window's thread has not ended 20 s after its close");
		}
	}
}
