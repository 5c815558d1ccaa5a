/*
 * Wraps a BAL application so that the static device table in SymbianDevice is rebuilt at
 * construction and on each device list change, then passes the change on to its own subscribers.
 */
using System;
using SymbianConnectBAL;

namespace SymbianConnector
{
	/// <summary>
	/// Basic interaction class for Symbian mobile phones, based on .NET BAL interface library
	/// </summary>
	public class SymbianBALApplication
	{
		public event EventHandler DeviceListChanged;

		private BALApplication m_oBALApp;

		public SymbianBALApplication()
		{
			m_oBALApp = new BALApplication();
			m_oBALApp.DeviceListChanged += new DeviceListChangedHandler(OnDeviceListChanged);
			UpdatePhoneList(((ISCBALApplication)m_oBALApp).ConnectedDevices);
		}

		public void UpdatePhoneList(ISCBALDeviceCollection pi_oDevices)
		{
			// Clearing first drops devices that are gone; each connected device is added again
			// under its Id.
			SymbianDevice.Devices().Clear();

			foreach (ISCBALDevice oDevice in pi_oDevices)
				SymbianDevice.Devices().Add(oDevice.Id, new SymbianDevice(oDevice));
		}

		private void OnDeviceListChanged()
		{
			UpdatePhoneList(((ISCBALApplication)m_oBALApp).ConnectedDevices);

			if (DeviceListChanged != null)
				DeviceListChanged(this, new EventArgs());
		}
	}
}
