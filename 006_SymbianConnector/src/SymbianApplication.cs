/*
 * Wraps a SymbianConnect.ApplicationClass created at construction, exposing it and its connected
 * devices; creation errors are only logged.
 */
using System;

namespace SymbianConnector
{
	public class SymbianApplication
	{
		SymbianConnect.ApplicationClass m_oApp;
		public SymbianConnect.ISCDeviceCollection ConnectedDevices
		{
			// m_oApp stays null if the constructor caught an exception.
			get { return m_oApp.ConnectedDevices;}	
		}

		public SymbianConnect.ApplicationClass AppClass
		{
			get { return m_oApp;}
		}

		public SymbianApplication()
		{
			try
			{
				m_oApp = new SymbianConnect.ApplicationClass();
			}
			catch (System.Exception e)
			{
				System.Diagnostics.Debug.WriteLine("Exception in SymbianApplication::Ctor: " + e.ToString());
			}
		}
	}
}
