/*
 * Wraps one BAL device and keeps a static table of connected devices keyed by device Id, which
 * every instance shares and SymbianBALApplication fills. Static lookups search that table by Id or
 * by display name. StartService opens a stream on the device's adapter service, sends the wanted
 * service name in a fixed 40-byte request and reads a 4-byte status. Only on a zero status is the
 * stream handed back for asynchronous use. Equality and hashing go by Id alone.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Text;
using SymbianConnectBAL;

namespace SymbianConnector
{
	/// <summary>
	/// This class provides an enumerator for the Symbian BAL API
	/// ISCBALDevice class. Detailed documentation for the BAL API
	/// can be found in the SymbianConnect installation folder.
	/// </summary>
	public class SymbianDevice : IEnumerable
	{
		// Error codes
		public const int KErrNone = 0;
		public const int KErrNotFound = -1;
		public const int KErrGeneral = -2;
		public const int KErrNotSupported = -5;

		#region private members
		/// <summary>
		/// Values are SymbianDevice objects, keys their Id strings.
		/// </summary>
		private static Hashtable m_oDevices = new Hashtable();
		private ISCBALDevice m_oDevice;
		#endregion private members
		#region public properties
		public string Id
		{
			get { return m_oDevice.Id; }
		}
		public string Manufacturer
		{
			get { return m_oDevice.Manufacturer; }
		}
		public string Model
		{
			get { return m_oDevice.Model; }
		}
		public string Name
		{
			// Two devices of the same make and model share this name, and Get(string) then returns
			// whichever the table enumerates first.
			get { return Manufacturer + " " + Model; }
		}

		public string Bearer
		{
			get { return m_oDevice.ConnectionBearer; }
		}

		public ISCBALDeviceServiceCollection Services
		{
			get { return m_oDevice.Services; }
		}
		#endregion public properties

		#region public static methods
		public SymbianDevice(ISCBALDevice pi_oDevice)
		{
			this.m_oDevice = pi_oDevice;
		}

		/// <summary>
		/// Returns the stored instance with the same Id, which may be a different object from the
		/// argument.
		/// </summary>
		public static SymbianDevice Get(SymbianDevice pi_oDevice)
		{
			if (m_oDevices.Contains(pi_oDevice.Id))
				return (SymbianDevice)(m_oDevices[pi_oDevice.Id]);
			else
				return null;
		}
		public static SymbianDevice Get(string pi_sName)
		{
			foreach (SymbianDevice oDevice in Devices().Values)
				if (oDevice.Name == pi_sName)
					return oDevice;

			return null;
		}
		public static SymbianDevice GetFromId(string pi_sId)
		{
			foreach (SymbianDevice oDevice in Devices().Values)
				if (oDevice.Id == pi_sId)
					return oDevice;

			return null;
		}
		#endregion public static methods

		#region public methods
		public static Hashtable Devices()
		{
			// Hands out the live table rather than a copy; callers clear and fill it directly.
			return m_oDevices;
		}

		#region Connect to services
		public int StartService(string pi_sServiceName, out BALApplicationAsyncStream po_oAsyncStream)
		{
			int iRes = KErrNone;
			po_oAsyncStream = null;
			try
			{
				// The stream is always opened on this adapter service; the requested service name
				// travels inside the request.
				ISCBALDeviceService oService = m_oDevice.Services["ectcpadapter"];
				ISCBALSequentialStream oStr = oService.StartServiceOnStream();
				byte[] val = new byte[40];
				byte[] strSource = System.Text.Encoding.ASCII.GetBytes(pi_sServiceName);
				// Bytes 0-3 stay zero and the name starts at byte 4, cut to 31 bytes. For the
				// 8-character contacts service name, bytes 4-11 hold it and bytes 12-39 stay zero.
				System.Array.Copy(strSource, 0, val, 4, (strSource.Length > 31) ? 31 : strSource.Length);
				int iWritten = oStr.Write(val);
				byte[] readVal = new byte[4];
				object readbuf = readVal;
				// Reads the 4-byte reply synchronously; iWritten now holds the count read.
				iWritten = oStr.Read(4, ref readbuf);
				readVal = (byte[])readbuf;
				int i = 0;
				int iResponse = ConnTools.ReadInt32(ref readVal, ref i);

				// Only KErrNone hands out the stream; any other code is returned, with the out
				// stream left null.
				if (iResponse == KErrNone)
					po_oAsyncStream = (BALApplicationAsyncStream)oStr;
				else
				{
					iRes = iResponse;
					Debug.WriteLine(string.Format("SymbianDevice::StartService response {0} with {1} bytes read", iResponse, iWritten));
				}
			}
			catch (Exception e)
			{
				Debug.WriteLine("Exception in SymbianDevice::StartService" + e.ToString());
				// Any exception, including a missing adapter service, is reported as KErrGeneral.
				iRes = KErrGeneral;
			}

			return iRes;
		}
		#endregion

		#region Overrides (Override ToString, GetEnumerator, Equals and GetHashCode)
		public override string ToString()
		{
			return Manufacturer + "." + Model + "  (" + Bearer + ")";
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates the shared table, not this device, so every instance yields the same
			// entries.
			return m_oDevices.GetEnumerator();
		}

		public override bool Equals(object pi_oOther)
		{
			// Compares Ids only, in step with GetHashCode, so two wrappers of the same device are
			// equal.
			return ((SymbianDevice)pi_oOther).Id.Equals(Id);
		}

		public override int GetHashCode()
		{
			return Id.GetHashCode();
		}
		#endregion Overrides
		#endregion public methods
	}
}
