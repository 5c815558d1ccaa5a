/*
 * Base for device connectors: it creates the BAL wrapper and an application object, and passes
 * device list changes on to its own subscribers. It also holds handlers for file copy callbacks
 * that signal a wait event once the tracked request ends.
 */
using System;
using System.Diagnostics;
using System.Threading;
using SymbianConnectBAL;
using SymbianConnect;

namespace SymbianConnector
{
	/// <summary>
	/// Base class for communication with a Symbian device.
	/// </summary>
	public class SymbianConnectorBase
	{
		public event EventHandler DeviceListChanged;

		private SymbianBALApplication m_oSymbianBALApp = null;
		private SymbianApplication m_oSymbianApp = null;
		/// <summary>
		/// Request id the copy handlers compare against; completion resets it to -1, an error to 0.
		/// </summary>
		private int m_iReqID = 0;
		/// <summary>
		/// Set by the completion or error handler when the request id matches, releasing whoever
		/// waits on it.
		/// </summary>
		private ManualResetEvent m_oWaitCopy = null;

		public SymbianConnectorBase()
		{
			try
			{
				m_oSymbianBALApp = new SymbianBALApplication();
				m_oSymbianBALApp.DeviceListChanged += new EventHandler(m_oSymbianBALApp_DeviceListChanged);

				m_oSymbianApp = new SymbianApplication();
			}
			catch (Exception e)
			{
				// A failure is only written to debug output, so either application property may
				// afterwards return null.
				Debug.WriteLine("Exception in SymbianContacts::Ctor: "+e.ToString());
			}
		}

		#region properties
		public int ConnectedDevices
		{
			// Counts the static device table, so every instance reports the same number.
			get { return SymbianDevice.Devices().Count; }
		}

		public SymbianBALApplication BALApplication
		{
			get { return m_oSymbianBALApp; }
		}

		public SymbianApplication Application
		{
			get { return m_oSymbianApp; }
		}
		#endregion properties

		private void m_oSymbianBALApp_DeviceListChanged(object sender, EventArgs e)
		{
			Debug.WriteLine("DeviceListChanged: " + SymbianDevice.Devices().Count);
            
			// Let any delegates know the list of connected devices has changed
			if (DeviceListChanged != null)
				DeviceListChanged(this, new EventArgs());
		}

		#region Event Handlers
		private void AppClass_DeviceCopyStorageFileProgress(int RequestId, string From, string To, int PercentComplete, out bool Cancel)
		{
			Debug.WriteLine("Copy in progress: " + PercentComplete + "%");
			// Progress is only logged; the copy is never cancelled from here.
			Cancel = false;
		}
		private void AppClass_DeviceCopyStorageFileComplete(int RequestId, int CompletionCode)
		{
			if (m_iReqID == RequestId)
			{
				m_iReqID = -1;
				m_oWaitCopy.Set();
			}
		}
		private void AppClass_DeviceCopyStorageFileError(int RequestId, ScErrorDescription ErrorDescription, int ErrorCode, bool CanContinue, out bool Continue)
		{
			Continue = false;
			if (m_iReqID == RequestId)
			{
				m_iReqID = 0;
				m_oWaitCopy.Set();
			}
		}
		private void AppClass_DeviceCopyStorageFileExistingFileFound(int RequestId, string FileName, System.DateTime TargetFileDateTime, int TargetFileSizeBytes, System.DateTime SourceFileDateTime, int SourceFileSizeBytes, out ScOverwrite OverwriteFile, out bool Cancel)
		{
			// Answers an existing target file with the default overwrite choice and does not
			// cancel.
			OverwriteFile = default(ScOverwrite);
			Cancel = false;
		}
		#endregion Event Handlers
	}
}
