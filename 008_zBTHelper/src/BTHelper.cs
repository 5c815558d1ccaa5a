using System;
using BTSTACKSERVERLib;

namespace zBTHelper
{
	/// <summary>
	/// Reaches the Bluetooth stack: finds devices and their services, connects the serial (SPP),
	/// dial-up (DUN) and headset (HSP) profiles. Every event is raised on the stack's worker thread,
	/// never on the caller's UI thread, so a caller may wait for it there.
	/// </summary>
	public class BTHelper : IDisposable
	{
		public delegate void InquiryCompleteHandler(int DevicesFound);
		public delegate void DiscoveryEventHandler(BTDevice device,int Services);
		public delegate void SPPStateChangeHandler(BTDevice device,short Port,bool Connected);
		public delegate void HSPStateChangeHandler(BTDevice device,int Handle,int Status);

		public event InquiryCompleteHandler	InquiryComplete;
		public event DiscoveryEventHandler	Discovery;
		public event SPPStateChangeHandler	SPPStateChange;
		public event SPPStateChangeHandler	DUNStateChange;
		/// <summary>
		/// Status 0 is connected, any other value disconnected.
		/// </summary>
		public event HSPStateChangeHandler	HSPStateChange;

		/// <summary>
		/// Serial port and dial-up networking profiles on the Bluetooth base UUID.
		/// </summary>
		public static Guid GuidSPP=new Guid(0x1101,0,0x1000,0x80,0x00,0x00,0x80,0x5F,0x9B,0x34,0xFB);
		public static Guid GuidDUN=new Guid(0x1103,0,0x1000,0x80,0x00,0x00,0x80,0x5F,0x9B,0x34,0xFB);

		private BTStackServerClass	m_oStack=null;
		private bool				m_fSPP=false;
		private bool				m_fDUN=false;
		private bool				m_fHSP=false;

		public BTHelper()
		{
			m_oStack=new BTStackServerClass();
			m_oStack.InquiryResult+=new InquiryResultHandler(m_oStack_InquiryResult);
			m_oStack.InquiryComplete+=new BTSTACKSERVERLib.InquiryCompleteHandler(m_oStack_InquiryComplete);
			m_oStack.DiscoveryComplete+=new DiscoveryCompleteHandler(m_oStack_DiscoveryComplete);
			m_oStack.ConnectionStateChange+=new ConnectionStateChangeHandler(m_oStack_ConnectionStateChange);
			m_oStack.AudioStateChange+=new AudioStateChangeHandler(m_oStack_AudioStateChange);
		}

		/// <summary>
		/// 0 when the stack is not running.
		/// </summary>
		public int DeviceUp()
		{
			return m_oStack.IsStackServerUp();
		}
		/// <summary>
		/// Each profile's state changes are reported once it is initialised.
		/// </summary>
		public void InitSPP()
		{
			m_fSPP=true;
		}
		public void InitDUN()
		{
			m_fDUN=true;
		}
		public void InitHSP()
		{
			m_fHSP=true;
		}

		/// <summary>
		/// Fills the device table; InquiryComplete follows.
		/// </summary>
		public void StartInquiry()
		{
			m_oStack.StartInquiry();
		}
		/// <summary>
		/// Asks the device for its services; Discovery follows once BTServices holds them.
		/// </summary>
		public void GetServices(BTDevice pi_oDevice)
		{
			m_oStack.StartDiscovery(pi_oDevice.BDAddr);
		}
		/// <summary>
		/// Reads the services the stack knows for the device, with their connection state.
		/// </summary>
		public void RefreshServices(BTDevice pi_oDevice)
		{
			foreach (object[] oRecord in m_oStack.ReadDiscoveryRecords(pi_oDevice.BDAddr))
			{
				BTService oService=pi_oDevice.BTServices.Add(new BTService((byte[])oRecord[0],(byte[])oRecord[1]));
				oService.ConnectedPort=m_oStack.GetConnectionPort(pi_oDevice.BDAddr,oService.Name);
				oService.State=(oService.ConnectedPort!=0) ? BTServiceState.Active : BTServiceState.Available;
			}
		}

		public void SPPConnect(BTDevice pi_oDevice,string pi_sServiceName)
		{
			m_oStack.CreateConnection(pi_oDevice.BDAddr,pi_sServiceName);
		}
		public void DUNConnect(BTDevice pi_oDevice)
		{
			BTService oService=pi_oDevice.FindService(GuidDUN);
			if (oService!=null) m_oStack.CreateConnection(pi_oDevice.BDAddr,oService.Name);
		}
		/// <summary>
		/// Puts the COM port of the service's connection into its OpParam, 0 when not connected.
		/// </summary>
		public void GetApplicationState(BTDevice pi_oDevice,string pi_sServiceName)
		{
			BTService oService=pi_oDevice.BTServices.FindService(pi_sServiceName);
			if (oService!=null) oService.OpParam=m_oStack.GetConnectionPort(pi_oDevice.BDAddr,pi_sServiceName);
		}
		public void SPPDisconnect(short pi_iPort)
		{
			m_oStack.RemoveConnection(pi_iPort);
		}
		public void DUNDisconnect(short pi_iPort)
		{
			m_oStack.RemoveConnection(pi_iPort);
		}
		public void HSPConnect(BTDevice pi_oDevice)
		{
			m_oStack.CreateAudioConnection(pi_oDevice.BDAddr);
		}
		public void HSPDisconnect(BTDevice pi_oDevice)
		{
			m_oStack.RemoveAudioConnection(pi_oDevice.BDAddr);
		}

		public void Dispose()
		{
			InquiryComplete=null;
			Discovery=null;
			SPPStateChange=null;
			DUNStateChange=null;
			HSPStateChange=null;
		}

		#region stack events
		/// <summary>
		/// The device table keeps the instance found first, so its services stay.
		/// </summary>
		private BTDevice GetDevice(object bd_addr)
		{
			BTDevice oDevice=new BTDevice(bd_addr as byte[],null,null);
			return (BTDevice)BTDevice.BTDevices()[oDevice.BDAString];
		}
		private void m_oStack_InquiryResult(object bd_addr,object dev_class,object bd_name)
		{
			BTDevice oDevice=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			oDevice.IsPaired=m_oStack.IsPaired(bd_addr);
			if (!BTDevice.BTDevices().ContainsKey(oDevice.BDAString)) BTDevice.BTDevices()[oDevice.BDAString]=oDevice;
		}
		private void m_oStack_InquiryComplete(int num_responses)
		{
			if (InquiryComplete!=null) InquiryComplete(num_responses);
		}
		private void m_oStack_DiscoveryComplete(object bd_addr,int num_records)
		{
			BTDevice oDevice=GetDevice(bd_addr);
			if (oDevice==null) return;
			RefreshServices(oDevice);
			if (Discovery!=null) Discovery(oDevice,oDevice.BTServices.Count);
		}
		private void m_oStack_ConnectionStateChange(object bd_addr,string service_name,short port,int connected)
		{
			BTDevice oDevice=GetDevice(bd_addr);
			BTService oService=(oDevice==null) ? null : oDevice.BTServices.FindService(service_name);
			if (oService==null) return;
			oService.State=(connected!=0) ? BTServiceState.Active : BTServiceState.Available;
			oService.ConnectedPort=(connected!=0) ? port : 0;
			if (m_fSPP && oService.Guid.Equals(GuidSPP) && SPPStateChange!=null) SPPStateChange(oDevice,port,connected!=0);
			if (m_fDUN && oService.Guid.Equals(GuidDUN) && DUNStateChange!=null) DUNStateChange(oDevice,port,connected!=0);
		}
		private void m_oStack_AudioStateChange(object bd_addr,int handle,int status)
		{
			BTDevice oDevice=GetDevice(bd_addr);
			if (m_fHSP && oDevice!=null && HSPStateChange!=null) HSPStateChange(oDevice,handle,status);
		}
		#endregion stack events
	}
}
