/*
 * Receives Bluetooth security and server callbacks from the BTSTACKSERVERLib COM interface and
 * raises each one again as a .NET event. Every callback wraps its raw address, name and
 * device-class arguments in a new BTDevice and passes it to the matching handler only if something
 * is subscribed. Each event keeps its own private delegate field, managed by explicit add/remove
 * accessors. The FTP, OPP and Sync server events share one delegate type but use separate fields,
 * so subscribing to one does not deliver the others.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace zBTHelper
{
	/// <summary>
	/// With ClassInterfaceType.None, COM gets no class interface, so callers reach this object only
	/// through the callback interface it implements.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class BTSecuritySink : BTSTACKSERVERLib._IBTSecurityCallbackEvents
	{
		#region instance fields
		public delegate void BTAuthenticationCompleteHandler(BTDevice Device,Int32 Result);
		/// <summary>
		/// Holds the combined invocation list for AuthenticationComplete, and stays null while
		/// nobody is subscribed.
		/// </summary>
		private BTAuthenticationCompleteHandler _myEvtHandler_BTA;
		public event BTAuthenticationCompleteHandler AuthenticationComplete
		{
			// Combine with a null field returns just the new handler, and Remove returns null once
			// the last handler is gone. The null test in each callback relies on this.
			add{_myEvtHandler_BTA=(BTAuthenticationCompleteHandler)Delegate.Combine(_myEvtHandler_BTA,value);}
			remove{_myEvtHandler_BTA=(BTAuthenticationCompleteHandler)Delegate.Remove(_myEvtHandler_BTA,value);}
		}
		
		public delegate void BTAuthorizeRequestHandler(BTDevice Device,Int32 SecurityID,string ServiceName);
		private BTAuthorizeRequestHandler _myEvtHandler_BTAR;
		public event BTAuthorizeRequestHandler AuthorizeRequest
		{
			add{_myEvtHandler_BTAR=(BTAuthorizeRequestHandler)Delegate.Combine(_myEvtHandler_BTAR,value);}
			remove{_myEvtHandler_BTAR=(BTAuthorizeRequestHandler)Delegate.Remove(_myEvtHandler_BTAR,value);}
		}
		
		public delegate void BTLinkKeyNotificationHandler(BTDevice Device,Object LinkKey);
		private BTLinkKeyNotificationHandler _myEvtHandler_BTLKN;
		public event BTLinkKeyNotificationHandler LinkKeyNotification
		{
			add{_myEvtHandler_BTLKN=(BTLinkKeyNotificationHandler)Delegate.Combine(_myEvtHandler_BTLKN,value);}
			remove{_myEvtHandler_BTLKN=(BTLinkKeyNotificationHandler)Delegate.Remove(_myEvtHandler_BTLKN,value);}
		}
		
		public delegate void BTPINCodeRequestHandler(BTDevice Device,string ServiceName);
		private BTPINCodeRequestHandler _myEvtHandler_BTPCR;
		public event BTPINCodeRequestHandler PINCodeRequest
		{
			add{_myEvtHandler_BTPCR=(BTPINCodeRequestHandler)Delegate.Combine(_myEvtHandler_BTPCR,value);}
			remove{_myEvtHandler_BTPCR=(BTPINCodeRequestHandler)Delegate.Remove(_myEvtHandler_BTPCR,value);}
		}

		/// <summary>
		/// The same signature serves the FTP, OPP and Sync server events. The handle comes before
		/// the event code here, which is the reverse of the COM callback's order.
		/// </summary>
		public delegate void BTFTPServerEventCallbackHandler(BTDevice Device,UInt32 Handle,Int32 OPPEvent, string Name);
		private BTFTPServerEventCallbackHandler _myEvtHandler_BTFSE;
		public event BTFTPServerEventCallbackHandler FTPServerEventCallback
		{
			add{_myEvtHandler_BTFSE=(BTFTPServerEventCallbackHandler)Delegate.Combine(_myEvtHandler_BTFSE,value);}
			remove{_myEvtHandler_BTFSE=(BTFTPServerEventCallbackHandler)Delegate.Remove(_myEvtHandler_BTFSE,value);}
		}
		
		/// <summary>
		/// Uses the FTP delegate type, but with its own invocation list for OPP server events.
		/// </summary>
		private BTFTPServerEventCallbackHandler _myEvtHandler_BTOSE;
		public event BTFTPServerEventCallbackHandler OPPServerEventCallback
		{
			add{_myEvtHandler_BTOSE=(BTFTPServerEventCallbackHandler)Delegate.Combine(_myEvtHandler_BTOSE,value);}
			remove{_myEvtHandler_BTOSE=(BTFTPServerEventCallbackHandler)Delegate.Remove(_myEvtHandler_BTOSE,value);}
		}
		
		/// <summary>
		/// Separate invocation list for Sync server events, again using the FTP delegate type.
		/// </summary>
		private BTFTPServerEventCallbackHandler _myEvtHandler_BTSSE;
		public event BTFTPServerEventCallbackHandler SyncServerEventCallback
		{
			add{_myEvtHandler_BTSSE=(BTFTPServerEventCallbackHandler)Delegate.Combine(_myEvtHandler_BTSSE,value);}
			remove{_myEvtHandler_BTSSE=(BTFTPServerEventCallbackHandler)Delegate.Remove(_myEvtHandler_BTSSE,value);}
		}
		
		public delegate void BTSyncConflictEventCallbackHandler(BTDevice Device,Int32 DataType,string ObjectName,Int32 ConflictType,Int32 Handle);
		private BTSyncConflictEventCallbackHandler _myEvtHandler_BTSCE;
		public event BTSyncConflictEventCallbackHandler SyncConflictEventCallback
		{
			add{_myEvtHandler_BTSCE=(BTSyncConflictEventCallbackHandler)Delegate.Combine(_myEvtHandler_BTSCE,value);}
			remove{_myEvtHandler_BTSCE=(BTSyncConflictEventCallbackHandler)Delegate.Remove(_myEvtHandler_BTSCE,value);}
		}

		public delegate void BTSync0VcfEventCallbackHandler(BTDevice Device, Int32 Request,string Name);
		private BTSync0VcfEventCallbackHandler _myEvtHandler_BTSVCF;
		public event BTSync0VcfEventCallbackHandler Sync0VcfEventCallback
		{
			add{_myEvtHandler_BTSVCF=(BTSync0VcfEventCallbackHandler)Delegate.Combine(_myEvtHandler_BTSVCF,value);}
			remove{_myEvtHandler_BTSVCF=(BTSync0VcfEventCallbackHandler)Delegate.Remove(_myEvtHandler_BTSVCF,value);}
		}
		#endregion instance fields
		
		#region instance methods
		/// <summary>
		/// The COM arguments arrive typed as object, so "as byte[]" yields null for anything that
		/// is not a byte array. BTDevice then receives that null instead of the cast throwing.
		/// BTDevice takes address, name and then class, which differs from the callback's address,
		/// class, name order.
		/// </summary>
		public void BTAuthenticationComplete(object bd_addr, object dev_class, object bd_name, int result)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTA!=null) {
				_myEvtHandler_BTA(btd,result);
			}
		}
		
		/// <summary>
		/// The security ID and service name are forwarded unchanged with the wrapped device.
		/// </summary>
		public void BTAuthorizeRequest(object bd_addr, object dev_class, object bd_name, int securityID, string service_name)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTAR!=null) {
				_myEvtHandler_BTAR(btd,securityID, service_name);
			}
		}
		
		/// <summary>
		/// The event code is the first COM argument but is passed third, after the session handle,
		/// to fit BTFTPServerEventCallbackHandler.
		/// </summary>
		public void BTFTPServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTFSE!=null) {
				_myEvtHandler_BTFSE(btd, sessionHandle, @event, name);
			}
		}
		
		/// <summary>
		/// The link key is forwarded as the raw COM object, with no conversion to bytes.
		/// </summary>
		public void BTLinkKeyNotification(object bd_addr, object dev_class, object bd_name, object link_key)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTLKN!=null) {
				_myEvtHandler_BTLKN(btd, link_key);
			}
		}
		
		public void BTPINCodeRequest(object bd_addr, object dev_class, object bd_name, string service_name)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTPCR!=null) {
				_myEvtHandler_BTPCR(btd,service_name);
			}
		}
		
		/// <summary>
		/// Same argument reordering as the FTP callback, but routed to the OPP event's own handler
		/// list.
		/// </summary>
		public void BTOPPServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTOSE!=null) {
				_myEvtHandler_BTOSE(btd, sessionHandle, @event, name);
			}
		}
		
		/// <summary>
		/// The request code and name are forwarded unchanged along with the wrapped device.
		/// </summary>
		public void BTSync0VcfEventCallback(object bd_addr, object dev_class, object bd_name, int request, string szName)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTSVCF!=null) {
				_myEvtHandler_BTSVCF(btd, request,szName);
			}
		}
		
		/// <summary>
		/// All conflict details are passed through in their original order after the device.
		/// </summary>
		public void BTSyncConflictEventCallback(object bd_addr, object dev_class, object bd_name, int data_type, string object_name, int conflict_type, int handle)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTSCE!=null) {
				_myEvtHandler_BTSCE(btd, data_type, object_name, conflict_type, handle);
			}
		}
		
		/// <summary>
		/// Same reordering as the FTP callback, delivered to the Sync server handlers.
		/// </summary>
		public void BTSyncServerEventCallback(int @event, object bd_addr, object dev_class, object bd_name, uint sessionHandle, string name)
		{
			BTDevice btd=new BTDevice(bd_addr as byte[],bd_name as byte[],dev_class as byte[]);
			if (btd!=null && _myEvtHandler_BTSSE!=null) {
				_myEvtHandler_BTSSE(btd, sessionHandle, @event, name);
			}
		}
		
		#endregion instance methods
	}
}
