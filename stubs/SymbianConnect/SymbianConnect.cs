// Stand-in for SymbianConnect, the application layer of the Symbian Connect runtime (Windows COM, not on these machines).
// Plain: it constructs, and no device is connected.
using System;
using System.Collections;

namespace SymbianConnect
{
	public interface ISCDeviceCollection : IEnumerable
	{
	}

	public class ScErrorDescription
	{
	}

	public enum ScOverwrite
	{
	}

	public class ApplicationClass : ISCDeviceCollection
	{
		public ISCDeviceCollection ConnectedDevices
		{
			get { return this; }
		}

		public IEnumerator GetEnumerator()
		{
			return new ArrayList().GetEnumerator();
		}
	}
}
