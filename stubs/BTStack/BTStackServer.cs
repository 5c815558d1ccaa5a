// Stand-in for BTSTACKSERVERLib, the Widcomm Bluetooth stack server (a Windows COM host these machines lack).
// Plain: there is no radio. The devices it "finds" and the services they offer are read from the file named by the
// environment variable BTSTACK_DEVICES (sample: stubs/BTStack/BTDevices.txt); without it the stack is down.
// One device a line: address;class of device (hex);name;paired (1/0);services as name=UUID16[@COM port], comma separated.
// Inquiry, discovery and connection results are raised on a worker thread, as the stack's callbacks are.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Threading;

namespace BTSTACKSERVERLib
{
	public interface _IBTSecurityCallbackEvents
	{
		void BTAuthenticationComplete(object bd_addr, object dev_class, object bd_name, int result);
		void BTAuthorizeRequest(object bd_addr, object dev_class, object bd_name, int securityID, string service_name);
		void BTFTPServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name);
		void BTLinkKeyNotification(object bd_addr, object dev_class, object bd_name, object link_key);
		void BTPINCodeRequest(object bd_addr, object dev_class, object bd_name, string service_name);
		void BTOPPServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name);
		void BTSync0VcfEventCallback(object bd_addr, object dev_class, object bd_name, int request, string szName);
		void BTSyncConflictEventCallback(object bd_addr, object dev_class, object bd_name, int data_type, string object_name, int conflict_type, int handle);
		void BTSyncServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name);
	}

	public delegate void InquiryResultHandler(object bd_addr, object dev_class, object bd_name);
	public delegate void InquiryCompleteHandler(int num_responses);
	public delegate void DiscoveryCompleteHandler(object bd_addr, int num_records);
	public delegate void ConnectionStateChangeHandler(object bd_addr, string service_name, short port, int connected);
	public delegate void AudioStateChangeHandler(object bd_addr, int handle, int status);

	public class BTStackServerClass
	{
		public event InquiryResultHandler InquiryResult;
		public event InquiryCompleteHandler InquiryComplete;
		public event DiscoveryCompleteHandler DiscoveryComplete;
		public event ConnectionStateChangeHandler ConnectionStateChange;
		public event AudioStateChangeHandler AudioStateChange;

		// address string -> string[] {address, class, name, paired, services}
		private Hashtable m_oDevices = new Hashtable();
		// COM port -> object[] {address bytes, service name}; address string -> audio handle
		private Hashtable m_oConnections = Hashtable.Synchronized(new Hashtable());
		private Hashtable m_oAudio = Hashtable.Synchronized(new Hashtable());
		private int m_iNextHandle = 1;
		private bool m_fUp = false;

		public BTStackServerClass()
		{
			string sFile = Environment.GetEnvironmentVariable("BTSTACK_DEVICES");
			if (sFile == null || !File.Exists(sFile)) return;
			m_fUp = true;
			foreach (string sLine in File.ReadAllLines(sFile))
			{
				if (sLine.Trim().Length == 0 || sLine.StartsWith("#")) continue;
				string[] sFields = sLine.Split(';');
				m_oDevices[sFields[0].Trim().ToUpper()] = sFields;
			}
		}

		public int IsStackServerUp()
		{
			return m_fUp ? 1 : 0;
		}

		public void StartInquiry()
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				foreach (string[] sDevice in m_oDevices.Values)
				{
					int iClass = Convert.ToInt32(sDevice[1].Trim(), 16);
					if (InquiryResult != null)
						InquiryResult(ToAddress(sDevice[0]), new byte[] {(byte)(iClass >> 16), (byte)(iClass >> 8), (byte)iClass},
							Encoding.UTF8.GetBytes(sDevice[2].Trim() + "\0"));
				}
				if (InquiryComplete != null) InquiryComplete(m_oDevices.Count);
			});
		}

		public bool IsPaired(object bd_addr)
		{
			string[] sDevice = Find(bd_addr);
			return sDevice != null && sDevice[3].Trim() == "1";
		}

		public void StartDiscovery(object bd_addr)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				if (DiscoveryComplete != null) DiscoveryComplete(bd_addr, Services(bd_addr).Count);
			});
		}

		/// <summary>Each record is object[] {name bytes, 16 guid bytes}.</summary>
		public object[] ReadDiscoveryRecords(object bd_addr)
		{
			ArrayList oRecords = new ArrayList();
			foreach (string[] sService in Services(bd_addr))
				oRecords.Add(new object[] {Encoding.UTF8.GetBytes(sService[0] + "\0"), ToGuid(sService[1]).ToByteArray()});
			return oRecords.ToArray();
		}

		/// <summary>Opens the service's virtual COM port; the state change follows on a worker thread.</summary>
		public short CreateConnection(object bd_addr, string service_name)
		{
			short iPort = 0;
			foreach (string[] sService in Services(bd_addr))
				if (sService[0] == service_name && sService.Length > 2) iPort = Convert.ToInt16(sService[2]);
			if (iPort != 0 && m_oConnections.Contains(iPort)) iPort = 0;
			if (iPort != 0) m_oConnections[iPort] = new object[] {bd_addr, service_name};
			RaiseConnection(bd_addr, service_name, iPort, iPort != 0 ? 1 : 0);
			return iPort;
		}

		public short GetConnectionPort(object bd_addr, string service_name)
		{
			foreach (DictionaryEntry oEntry in m_oConnections)
			{
				object[] oConn = (object[])oEntry.Value;
				if (Key(oConn[0]) == Key(bd_addr) && (string)oConn[1] == service_name) return (short)oEntry.Key;
			}
			return 0;
		}

		public void RemoveConnection(short port)
		{
			object[] oConn = (object[])m_oConnections[port];
			if (oConn == null) return;
			m_oConnections.Remove(port);
			RaiseConnection(oConn[0], (string)oConn[1], port, 0);
		}

		/// <summary>Opens the audio link to a device offering the headset service (0x1108); status 0 = connected.</summary>
		public int CreateAudioConnection(object bd_addr)
		{
			int iHandle = 0;
			foreach (string[] sService in Services(bd_addr))
				if (ToGuid(sService[1]) == ToGuid("1108")) iHandle = Interlocked.Increment(ref m_iNextHandle);
			if (iHandle != 0) m_oAudio[Key(bd_addr)] = iHandle;
			RaiseAudio(bd_addr, iHandle, iHandle != 0 ? 0 : 1);
			return iHandle;
		}

		public void RemoveAudioConnection(object bd_addr)
		{
			object oHandle = m_oAudio[Key(bd_addr)];
			if (oHandle == null) return;
			m_oAudio.Remove(Key(bd_addr));
			RaiseAudio(bd_addr, (int)oHandle, 1);
		}

		private void RaiseConnection(object bd_addr, string service_name, short port, int connected)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				if (ConnectionStateChange != null) ConnectionStateChange(bd_addr, service_name, port, connected);
			});
		}

		private void RaiseAudio(object bd_addr, int handle, int status)
		{
			ThreadPool.QueueUserWorkItem(delegate
			{
				if (AudioStateChange != null) AudioStateChange(bd_addr, handle, status);
			});
		}

		private string[] Find(object bd_addr)
		{
			return (string[])m_oDevices[Key(bd_addr)];
		}

		/// <summary>The device's services, each string[] {name, UUID16[, COM port]}.</summary>
		private ArrayList Services(object bd_addr)
		{
			ArrayList oServices = new ArrayList();
			string[] sDevice = Find(bd_addr);
			if (sDevice != null && sDevice.Length > 4)
				foreach (string sService in sDevice[4].Split(','))
					if (sService.IndexOf('=') > 0)
					{
						string[] sParts = sService.Split('=');
						string[] sUuid = sParts[1].Split('@');
						oServices.Add(sUuid.Length > 1 ? new string[] {sParts[0].Trim(), sUuid[0].Trim(), sUuid[1].Trim()}
							: new string[] {sParts[0].Trim(), sUuid[0].Trim()});
					}
			return oServices;
		}

		private static string Key(object bd_addr)
		{
			return BitConverter.ToString((byte[])bd_addr).Replace('-', ':');
		}

		private static byte[] ToAddress(string pi_sAddress)
		{
			string[] sBytes = pi_sAddress.Trim().Split(':');
			byte[] bAddr = new byte[sBytes.Length];
			for (int i = 0; i < sBytes.Length; i++) bAddr[i] = Convert.ToByte(sBytes[i], 16);
			return bAddr;
		}

		/// <summary>A 16-bit UUID on the Bluetooth base UUID.</summary>
		private static Guid ToGuid(string pi_sUuid16)
		{
			return new Guid(Convert.ToInt32(pi_sUuid16, 16), 0, 0x1000, 0x80, 0x00, 0x00, 0x80, 0x5F, 0x9B, 0x34, 0xFB);
		}
	}
}
