// Stand-in for the Microsoft Comm Control (MSCOMM32.OCX) as its interop assemblies AxMSCommLib
// and MSCommLib expose it. A real serial transport: CommPort n is the device named by the
// environment variable COMn, else /dev/ttyS(n-1). A real serial device is driven through
// System.IO.Ports.SerialPort; a pseudo-terminal, which Mono's SerialPort cannot open, through a
// FileStream. A reader thread of its own collects the input, and OnComm is raised on the thread
// that created the control (the UI thread), through a control of its own: Mono's
// WindowsFormsSynchronizationContext posts to the first UI thread of the process only.
using System;
using System.IO;
using System.IO.Ports;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace MSCommLib
{
	public enum OnCommConstants
	{
		comEvSend = 1,
		comEvReceive = 2,
		comEvCTS = 3,
		comEvDSR = 4,
		comEvCD = 5,
		comEvRing = 6,
		comEvEOF = 7
	}

	public enum CommEventConstants
	{
		comEventBreak = 1001,
		comEventCTSTO = 1002,
		comEventDSRTO = 1003,
		comEventTxFull = 1010
	}

	public enum ErrorConstants
	{
		comPortInvalid = 8002,
		comPortAlreadyOpen = 8005,
		comNoOpen = 8012,
		comPortNotOpen = 8018
	}

	public enum InputModeConstants
	{
		comInputModeText = 0,
		comInputModeBinary = 1
	}

	public enum HandshakeConstants
	{
		comNone = 0,
		comXOnXoff = 1,
		comRTS = 2,
		comRTSXOnXOff = 3
	}
}

namespace AxMSCommLib
{
	using MSCommLib;

	public class AxMSComm : System.ComponentModel.Component
	{
		public event EventHandler OnComm;

		public short CommPort = 1;
		public string Settings = "9600,N,8,1";
		public InputModeConstants InputMode;
		public HandshakeConstants Handshaking;
		public bool RTSEnable;
		public bool DTREnable;
		public bool NullDiscard;
		public bool EOFEnable;
		public short InBufferSize = 1024;
		public short OutBufferSize = 512;
		public short RThreshold;
		public short SThreshold;

		private static readonly Encoding m_oEncoding = Encoding.GetEncoding(28591);
		private readonly System.Windows.Forms.Control m_oInvoker = new System.Windows.Forms.Control();
		private readonly StringBuilder m_oInput = new StringBuilder();
		private short m_iCommEvent;
		private SerialPort m_oSerial;
		private FileStream m_oReadStream;
		private FileStream m_oWriteStream;
		private Thread m_oReader;
		private volatile bool m_fStop;

		[StructLayout(LayoutKind.Sequential)]
		private struct PollFd
		{
			public int fd;
			public short events;
			public short revents;
		}

		[DllImport("libc", SetLastError = true)]
		private static extern int poll(ref PollFd fds, uint nfds, int timeout);

		public AxMSComm()
		{
			m_oInvoker.CreateControl();
		}

		public short CommEvent
		{
			get { return m_iCommEvent; }
		}

		public short InBufferCount
		{
			get { lock (m_oInput) return (short)m_oInput.Length; }
		}

		public short OutBufferCount
		{
			get { return 0; }
		}

		/// <summary>Returns all input received so far and empties the input buffer.</summary>
		public object Input
		{
			get
			{
				lock (m_oInput)
				{
					string sIn = m_oInput.ToString();
					m_oInput.Length = 0;
					return sIn;
				}
			}
		}

		/// <summary>A device that is gone makes the write fail with comPortNotOpen.</summary>
		public object Output
		{
			set
			{
				if (!PortOpen)
				{
					throw new COMException("Port not open", (int)ErrorConstants.comPortNotOpen);
				}
				byte[] oData = value as byte[] ?? m_oEncoding.GetBytes(value.ToString());
				try
				{
					if (m_oSerial != null)
					{
						m_oSerial.Write(oData, 0, oData.Length);
					}
					else
					{
						m_oWriteStream.Write(oData, 0, oData.Length);
						m_oWriteStream.Flush();
					}
				}
				catch (Exception oEx)
				{
					throw new COMException(oEx.Message, (int)ErrorConstants.comPortNotOpen);
				}
			}
		}

		public bool PortOpen
		{
			get { return m_oReader != null; }
			set
			{
				if (value == PortOpen)
				{
					if (value)
					{
						throw new COMException("Port already open", (int)ErrorConstants.comPortAlreadyOpen);
					}
					return;
				}
				if (value)
				{
					Open();
				}
				else
				{
					Close();
				}
			}
		}

		/// <summary>
		/// The device of port n: the one named by the environment variable COMn, else /dev/ttyS(n-1).
		/// The CommBase stand-in maps its ports with it too.
		/// </summary>
		internal static string DevicePath(int pi_iPort)
		{
			string sPath = Environment.GetEnvironmentVariable("COM" + pi_iPort);
			return string.IsNullOrEmpty(sPath) ? "/dev/ttyS" + (pi_iPort - 1) : sPath;
		}

		private void Open()
		{
			string sPath = DevicePath(CommPort);
			string[] sParts = Settings.Split(',');
			lock (m_oInput) m_oInput.Length = 0;
			try
			{
				m_oSerial = new SerialPort(sPath, int.Parse(sParts[0]), ParseParity(sParts[1]), int.Parse(sParts[2]),
					sParts[3] == "2" ? StopBits.Two : (sParts[3] == "1.5" ? StopBits.OnePointFive : StopBits.One));
				m_oSerial.Handshake = Handshaking == HandshakeConstants.comRTS ? Handshake.RequestToSend
					: (Handshaking == HandshakeConstants.comXOnXoff ? Handshake.XOnXOff
					: (Handshaking == HandshakeConstants.comRTSXOnXOff ? Handshake.RequestToSendXOnXOff : Handshake.None));
				m_oSerial.ReadTimeout = 200;
				m_oSerial.Open();
				m_oSerial.DtrEnable = DTREnable;
				if (m_oSerial.Handshake != Handshake.RequestToSend)
				{
					m_oSerial.RtsEnable = RTSEnable;
				}
			}
			catch (IOException)
			{
				// not a serial line: a pseudo-terminal, or no device at all
				m_oSerial = null;
				try
				{
					m_oReadStream = new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
					m_oWriteStream = new FileStream(sPath, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
				}
				catch (Exception oEx)
				{
					CloseStreams();
					throw new COMException(sPath + ": " + oEx.Message, (int)ErrorConstants.comPortInvalid);
				}
			}
			catch (Exception oEx)
			{
				m_oSerial = null;
				throw new COMException(sPath + ": " + oEx.Message, (int)ErrorConstants.comPortInvalid);
			}
			m_fStop = false;
			m_oReader = new Thread(ReadLoop);
			m_oReader.IsBackground = true;
			m_oReader.Start();
		}

		private void Close()
		{
			m_fStop = true;
			if (m_oReader != Thread.CurrentThread)
			{
				m_oReader.Join(1000);
			}
			m_oReader = null;
			if (m_oSerial != null)
			{
				m_oSerial.Close();
				m_oSerial = null;
			}
			CloseStreams();
		}

		private void CloseStreams()
		{
			foreach (FileStream oStream in new FileStream[] { m_oReadStream, m_oWriteStream })
			{
				try
				{
					if (oStream != null) oStream.Close();
				}
				catch (IOException)
				{
					// the device is gone: what is left to write is dropped
				}
			}
			m_oReadStream = null;
			m_oWriteStream = null;
		}

		private static Parity ParseParity(string pi_sParity)
		{
			switch (pi_sParity.ToUpper())
			{
				case "E": return Parity.Even;
				case "O": return Parity.Odd;
				case "M": return Parity.Mark;
				case "S": return Parity.Space;
				default: return Parity.None;
			}
		}

		/// <summary>
		/// Collects input until the port is closed or the device goes away. The stream is polled
		/// with a short timeout, so closing the port never leaves a read pending on the device.
		/// </summary>
		private void ReadLoop()
		{
			byte[] oBuffer = new byte[512];
			SerialPort oSerial = m_oSerial;
			FileStream oStream = m_oReadStream;
			while (!m_fStop)
			{
				int iRead = 0;
				try
				{
					if (oSerial != null)
					{
						iRead = oSerial.Read(oBuffer, 0, oBuffer.Length);
					}
					else
					{
						PollFd oPoll = new PollFd();
						oPoll.fd = (int)oStream.SafeFileHandle.DangerousGetHandle();
						oPoll.events = 1;	// POLLIN
						if (poll(ref oPoll, 1, 200) <= 0)
						{
							continue;
						}
						iRead = oStream.Read(oBuffer, 0, oBuffer.Length);
						if (iRead == 0)
						{
							break;	// the other end of the pseudo-terminal is closed
						}
					}
				}
				catch (TimeoutException)
				{
					continue;
				}
				catch (Exception)
				{
					break;	// the device is gone; writes now fail until the port is reopened
				}
				if (m_fStop)
				{
					break;
				}
				lock (m_oInput) m_oInput.Append(m_oEncoding.GetString(oBuffer, 0, iRead));
				RaiseOnComm(OnCommConstants.comEvReceive);
			}
		}

		private void RaiseOnComm(OnCommConstants pi_iEvent)
		{
			System.Windows.Forms.MethodInvoker oRaise = delegate
			{
				if (m_oReader != null && InBufferCount > 0 && OnComm != null)
				{
					m_iCommEvent = (short)pi_iEvent;
					OnComm(this, EventArgs.Empty);
				}
			};
			try
			{
				m_oInvoker.BeginInvoke(oRaise);
			}
			catch (InvalidOperationException)
			{
				// the control is disposed: its thread has ended
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (PortOpen)
			{
				Close();
			}
			m_oInvoker.Dispose();
			base.Dispose(disposing);
		}
	}
}
