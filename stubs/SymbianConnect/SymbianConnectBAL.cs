// Stand-in for SymbianConnectBAL, the device layer of the Symbian Connect runtime (Windows COM, not on these machines).
// Plain: no Symbian device is ever connected, so the device list stays empty and no stream is ever started.
using System;
using System.Collections;

namespace SymbianConnectBAL
{
	public interface ISCBALSequentialStream
	{
		int Write(object buf);
		int Read(int count, ref object buf);
	}

	public interface ISCBALDeviceService
	{
		ISCBALSequentialStream StartServiceOnStream();
	}

	public interface ISCBALDeviceServiceCollection
	{
		ISCBALDeviceService this[object index] { get; }
	}

	public interface ISCBALDevice
	{
		string Id { get; }
		string Manufacturer { get; }
		string Model { get; }
		string ConnectionBearer { get; }
		ISCBALDeviceServiceCollection Services { get; }
	}

	public interface ISCBALDeviceCollection : IEnumerable
	{
	}

	public interface ISCBALApplication
	{
		ISCBALDeviceCollection ConnectedDevices { get; }
	}

	public delegate void DeviceListChangedHandler();

	public class BALApplication : ISCBALApplication, ISCBALDeviceCollection
	{
		/// <summary>Never raised: no device comes or goes.</summary>
		public event DeviceListChangedHandler DeviceListChanged;

		public ISCBALDeviceCollection ConnectedDevices
		{
			get { return this; }
		}

		public IEnumerator GetEnumerator()
		{
			return new ArrayList().GetEnumerator();
		}
	}

	public delegate void OnReadHandler(object buffer, int error);
	public delegate void OnWriteHandler(int error);

	/// <summary>The asynchronous stream of a started service; with no device none is ever handed out.</summary>
	public abstract class BALApplicationAsyncStream : ISCBALSequentialStream
	{
		public event OnReadHandler OnRead;
		public event OnWriteHandler OnWrite;

		public abstract int Write(object buf);
		public abstract int Read(int count, ref object buf);
		public abstract void Read(int count);
	}
}
