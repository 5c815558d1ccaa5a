/*
 * Stores services in a Hashtable keyed by each service's Name. Add keeps the first service
 * registered under a name, while the GUID lookup scans every value in turn.
 */
using System;
using System.Collections;

namespace zBTHelper
{
	/// <summary>
	/// Summary description for BTServices.
	/// </summary>
	public class BTServices : IEnumerable
	{
		private Hashtable m_oServices=null;
		public BTServices()
		{
			m_oServices=new Hashtable();
		}
		public int Count
		{
			get {return m_oServices.Count;}
		}
		public ICollection Values
		{
			get {return m_oServices.Values;}
		}
		/// <summary>
		/// Returns the live table, so any change made through it also changes this collection.
		/// </summary>
		public Hashtable Services()
		{
			return m_oServices;
		}
		public BTService Add(BTService pi_oService)
		{
			// A duplicate name returns the service already stored and discards the argument. A
			// null Name throws, because Hashtable rejects null keys.
			if (m_oServices.Contains(pi_oService.Name)) return (BTService) m_oServices[pi_oService.Name];
			m_oServices.Add(pi_oService.Name,pi_oService);
			return (BTService) m_oServices[pi_oService.Name];
		}
		public BTService FindService(string pi_sName)
		{
			foreach(BTService r in m_oServices.Values)
			{
				// The comparison is case-sensitive, and the first match found in hash order wins.
				if (r.Name.Equals(pi_sName)) return r;
			}
			return null;
		}
		public BTService FindService(Guid pi_oGuid)
		{
			foreach(BTService r in m_oServices.Values)
			{
				if (r.Guid.Equals(pi_oGuid)) return r;
			}
			return null;
		}
		public IEnumerator GetEnumerator()
		{
			// The enumerator yields DictionaryEntry pairs, not BTService objects, so callers must
			// read each entry's Value.
			return m_oServices.GetEnumerator();
		}
	}
}
