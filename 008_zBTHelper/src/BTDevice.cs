using System;
using System.Collections;
using System.Text;

namespace zBTHelper
{
	/// <summary>
	/// A remote Bluetooth device as the stack reports it: address, name and class of device.
	/// </summary>
	public class BTDevice
	{
		/// <summary>
		/// Devices found so far, keyed by BDAString; shared by every BTHelper.
		/// </summary>
		private static Hashtable	m_oDevices=Hashtable.Synchronized(new Hashtable());
		private byte[]				m_bAddr=null;
		private string				m_sName=null;
		private int					m_iDevClass=0;
		private bool				m_fIsPaired=false;
		private BTServices			m_oServices=new BTServices();

		public BTDevice(byte[] bdAddr,byte[] bdName,byte[] devClass)
		{
			m_bAddr=(bdAddr==null) ? new byte[6] : bdAddr;
			m_sName=ToString(bdName);
			// The class of device comes most significant byte first.
			if (devClass!=null && devClass.Length>=3)
				m_iDevClass=(devClass[0]<<16)|(devClass[1]<<8)|devClass[2];
		}
		public byte[] BDAddr
		{
			get {return m_bAddr;}
		}
		public string BDAString
		{
			get {return BitConverter.ToString(m_bAddr).Replace('-',':');}
		}
		public string NameString
		{
			get {return m_sName;}
		}
		public BTMajorDevClass DevClassMajor
		{
			get {return (BTMajorDevClass)((m_iDevClass>>8)&0x1F);}
		}
		public BTMinorDevClassComputer DevClassComputer
		{
			get {return (BTMinorDevClassComputer)((m_iDevClass>>2)&0x3F);}
		}
		public BTMinorDevClassAudioVideo DevClassAudioVideo
		{
			get {return (BTMinorDevClassAudioVideo)((m_iDevClass>>2)&0x3F);}
		}
		public BTMinorDevClassPhone DevClassPhone
		{
			get {return (BTMinorDevClassPhone)((m_iDevClass>>2)&0x3F);}
		}
		public bool IsPaired
		{
			get {return m_fIsPaired;}
			set {m_fIsPaired=value;}
		}
		public BTServices BTServices
		{
			get {return m_oServices;}
		}
		public BTService FindService(Guid pi_oGuid)
		{
			return m_oServices.FindService(pi_oGuid);
		}
		public static Hashtable BTDevices()
		{
			return m_oDevices;
		}
		/// <summary>
		/// Finds a device by its name or by its address string.
		/// </summary>
		public static BTDevice FindDevice(string pi_sName)
		{
			foreach(BTDevice r in m_oDevices.Values)
			{
				if (r.NameString==pi_sName || r.BDAString==pi_sName) return r;
			}
			return null;
		}
		/// <summary>
		/// The stack's strings are UTF-8, ended by a zero byte.
		/// </summary>
		internal static string ToString(byte[] pi_bText)
		{
			if (pi_bText==null) return "";
			int iLen=Array.IndexOf(pi_bText,(byte)0);
			return Encoding.UTF8.GetString(pi_bText,0,(iLen<0) ? pi_bText.Length : iLen);
		}
	}
}
