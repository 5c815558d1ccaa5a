/*
 * A mutable description of one service: its name, GUID, state, an operation parameter, whether it
 * is local, and the name and port it is connected to. Text output and hashing both depend on the
 * GUID.
 */
using System;

namespace zBTHelper
{
	public partial class BTService
	{
		private string				m_sName=null;
		private Guid				m_oGuid;
		private BTServiceState		m_iState=BTServiceState.Unknown;
		private int					m_iOpParam=0;
		private bool				m_fIsLocal=false;
		private string				m_sConnectedTo=null;
		private int					m_iConnectedPort=0;
		public string Name
		{
			get {return m_sName;}
			set {m_sName=value;}
		}
		public Guid Guid
		{
			get {return m_oGuid;}
			set {m_oGuid=value;}
		}
		public BTServiceState State
		{
			get {return m_iState;}
			set {m_iState=value;}
		}
		public int OpParam
		{
			get {return m_iOpParam;}
			set {m_iOpParam=value;}
		}
		public string ConnectedTo
		{
			get{return m_sConnectedTo;}
			set{m_sConnectedTo=value;}
		}
		public int ConnectedPort
		{
			get{return m_iConnectedPort;}
			set{m_iConnectedPort=value;}
		}
		public bool IsLocalService
		{
			get {return m_fIsLocal;}
			set {m_fIsLocal=value;}
		}
		public BTService()
		{
		}
		/// <summary>
		/// Chains to the constructor that takes name bytes, GUID bytes and an int, passing 0 for
		/// the int.
		/// </summary>
		public BTService(byte[] pName,byte[] pGuid):this(pName,pGuid,0)
		{
		}
		public override string ToString()
		{
			// This produces the name followed by the GUID in braces. A null Name concatenates as
			// an empty string, giving "{" + guid + "}".
			return Name+"{"+Guid.ToString()+"}";
		}
		public override int GetHashCode()
		{
			// Only the GUID feeds the hash, so services with the same GUID hash alike whatever
			// their names.
			return Guid.GetHashCode();
		}
	}
}
