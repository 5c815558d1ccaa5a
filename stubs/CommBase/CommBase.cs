// Stand-in for JH.CommBase (CommBase, CommLine), the Win32 serial-port library that 005 PhoneTest uses.
// Written over System.IO.Ports.SerialPort; a pseudo-terminal, which Mono's SerialPort cannot open, is read and written
// as a file. Port "COMn" is the device named in environment variable COMn, else /dev/ttyS(n-1), as the MSComm stand-in maps it.
// CommPortException is 005's own file (005_PhoneTest/src/JH/CommBase/CommPortException.cs), compiled into this library.
using System;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;

namespace JH.CommBase
{
	/// <summary>
	/// A serial port with its own receive thread. Members are those that 005 calls.
	/// </summary>
	public abstract class CommBase : IDisposable
	{
		public enum PortStatus { unavailable = 0, available = 1, absent = -1 }
		public enum Handshake { none, XonXoff, CtsRts, DsrDtr }
		public enum ASCII : byte { LF = 0x0A, CR = 0x0D }
		public struct ModemStatus { }

		public class CommBaseSettings
		{
			public string port = "COM1";
			public int baudRate = 2400;

			/// <summary>
			/// Only Handshake.none is used: DTR and RTS are held on while the port is open.
			/// </summary>
			public void SetStandard(string Port, int Baud, Handshake Hs)
			{
				port = Port;
				baudRate = Baud;
			}
		}

		private Stream m_oStream = null;
		private Thread m_oRxThread = null;
		// Held while received bytes are handled and while a send runs to OnTxDone, so a reply is never handled
		// before OnTxDone.
		private object m_oRxLock = new object();

		public PortStatus IsPortAvailable(string s)
		{
			string sPath = PortPath(s);
			if (!File.Exists(sPath))
			{
				return PortStatus.absent;
			}
			try
			{
				OpenStream(sPath, 9600).Close();
				return PortStatus.available;
			}
			catch (Exception)
			{
				return PortStatus.unavailable;
			}
		}

		public bool Open()
		{
			CommBaseSettings cs = CommSettings();
			try
			{
				m_oStream = OpenStream(PortPath(cs.port), cs.baudRate);
			}
			catch (Exception)
			{
				return false;
			}
			m_oRxThread = new Thread(new ThreadStart(ReceiveThread));
			m_oRxThread.IsBackground = true;
			m_oRxThread.Start();
			if (!AfterOpen())
			{
				Close();
				return false;
			}
			return true;
		}

		public virtual void Close()
		{
			if (m_oRxThread != null)
			{
				// Closing the file does not end a blocked read on a pseudo-terminal; aborting the thread does.
				m_oRxThread.Abort();
				m_oRxThread.Join();
				m_oRxThread = null;
			}
			if (m_oStream != null)
			{
				m_oStream.Close();
				m_oStream = null;
			}
		}

		public void Dispose()
		{
			Close();
		}

		protected virtual CommBaseSettings CommSettings()
		{
			return new CommBaseSettings();
		}

		protected virtual bool AfterOpen()
		{
			return true;
		}

		protected virtual void OnBreak()
		{
		}

		protected virtual void OnTxDone()
		{
		}

		protected virtual void OnStatusChange(ModemStatus mask, ModemStatus state)
		{
		}

		internal virtual void OnRxChar(byte ch)
		{
		}

		internal void Send(byte[] toSend)
		{
			lock (m_oRxLock)
			{
				m_oStream.Write(toSend, 0, toSend.Length);
				m_oStream.Flush();
				OnTxDone();
			}
		}

		private static string PortPath(string pi_sPort)
		{
			return AxMSCommLib.AxMSComm.DevicePath(int.Parse(pi_sPort.Substring(3)));
		}

		private static Stream OpenStream(string pi_sPath, int pi_iBaud)
		{
			try
			{
				SerialPort oPort = new SerialPort(pi_sPath, pi_iBaud);
				oPort.DtrEnable = true;
				oPort.RtsEnable = true;
				oPort.ReadTimeout = 200;
				oPort.Open();
				return oPort.BaseStream;
			}
			catch (IOException)
			{
				// A pseudo-terminal has no modem lines: Mono's SerialPort fails on it, a file does not.
				return new FileStream(pi_sPath, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
			}
		}

		private void ReceiveThread()
		{
			byte[] abBuffer = new byte[256];
			try
			{
				while (true)
				{
					int iRead = 0;
					try
					{
						iRead = m_oStream.Read(abBuffer, 0, abBuffer.Length);
					}
					catch (TimeoutException)
					{
						continue;
					}
					if (iRead <= 0)
					{
						return;
					}
					lock (m_oRxLock)
					{
						for (int i = 0; i < iRead; i++)
						{
							OnRxChar(abBuffer[i]);
						}
					}
				}
			}
			catch (Exception)
			{
				// The port is gone or closed: the thread ends.
			}
		}
	}

	/// <summary>
	/// A CommBase that sends strings and receives lines ending at the receive terminator.
	/// </summary>
	public abstract class CommLine : CommBase
	{
		public class CommLineSettings : CommBaseSettings
		{
			public ASCII rxTerminator = ASCII.CR;
			public ASCII[] txTerminator = null;
			public int transactTimeout = 500;
		}

		private byte m_bRxTerminator = (byte)ASCII.CR;
		private byte[] m_abTxTerminator = new byte[0];
		private int m_iTransactTimeout = 500;
		private StringBuilder m_sbRxLine = new StringBuilder();
		private volatile bool m_fTransact = false;
		private string m_sTransactLine = null;
		private ManualResetEvent m_oTransactDone = new ManualResetEvent(false);

		protected void Setup(CommLineSettings s)
		{
			m_bRxTerminator = (byte)s.rxTerminator;
			m_abTxTerminator = new byte[s.txTerminator == null ? 0 : s.txTerminator.Length];
			for (int i = 0; i < m_abTxTerminator.Length; i++)
			{
				m_abTxTerminator[i] = (byte)s.txTerminator[i];
			}
			m_iTransactTimeout = s.transactTimeout;
		}

		/// <summary>
		/// Sends the text followed by the send terminator.
		/// </summary>
		protected void Send(string toSend)
		{
			byte[] abSend = new byte[toSend.Length + m_abTxTerminator.Length];
			for (int i = 0; i < toSend.Length; i++)
			{
				abSend[i] = (byte)toSend[i];
			}
			m_abTxTerminator.CopyTo(abSend, toSend.Length);
			Send(abSend);
		}

		/// <summary>
		/// Sends the text and returns the next line received. That line is not passed to OnRxLine.
		/// When none comes within the transact timeout, the port is closed and CommPortException("Timeout") thrown.
		/// </summary>
		protected string Transact(string toSend)
		{
			m_oTransactDone.Reset();
			m_fTransact = true;
			Send(toSend);
			if (!m_oTransactDone.WaitOne(m_iTransactTimeout, false))
			{
				m_fTransact = false;
				Close();
				throw new CommPortException("Timeout");
			}
			return m_sTransactLine;
		}

		protected virtual void OnRxLine(string s)
		{
		}

		internal override void OnRxChar(byte ch)
		{
			if (ch != m_bRxTerminator)
			{
				m_sbRxLine.Append((char)ch);
				return;
			}
			string sLine = m_sbRxLine.ToString();
			m_sbRxLine.Length = 0;
			if (m_fTransact)
			{
				m_sTransactLine = sLine;
				m_fTransact = false;
				m_oTransactDone.Set();
			}
			else
			{
				OnRxLine(sLine);
			}
		}
	}
}
