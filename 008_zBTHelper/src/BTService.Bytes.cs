using System;

namespace zBTHelper
{
	public partial class BTService
	{
		/// <summary>
		/// A service from the stack's discovery record: zero-ended name and the 16 bytes of its Guid.
		/// </summary>
		public BTService(byte[] pName,byte[] pGuid,int pOpParam)
		{
			m_sName=BTDevice.ToString(pName);
			m_oGuid=(pGuid==null) ? Guid.Empty : new Guid(pGuid);
			m_iOpParam=pOpParam;
			m_iState=BTServiceState.Available;
		}
	}
}
