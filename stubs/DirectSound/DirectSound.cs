// Stand-in for Managed DirectX 1.1 (Microsoft.DirectX, Microsoft.DirectX.DirectSound), which
// exists for Windows only. Plain: devices and buffers construct, but nothing is played;
// PlayPosition is always 0, as for a buffer that has finished playing.
using System;
using System.Windows.Forms;

namespace Microsoft.DirectX
{
	public class DirectXException : Exception
	{
	}
}

namespace Microsoft.DirectX.DirectSound
{
	public class SoundException : Microsoft.DirectX.DirectXException
	{
	}

	public enum CooperativeLevel
	{
		Normal = 1,
		Priority = 2,
		WritePrimary = 4
	}

	[Flags]
	public enum BufferPlayFlags
	{
		Default = 0,
		Looping = 1
	}

	public struct Caps
	{
		// no hardware mixing
		public int MaxHardwareMixingStaticBuffers;
	}

	public class Device
	{
		public Caps Caps
		{
			get { return new Caps(); }
		}

		public void SetCooperativeLevel(Control pi_oOwner, CooperativeLevel pi_iLevel)
		{
		}
	}

	public class BufferDescription
	{
		public bool ControlFrequency;
		public bool ControlVolume;
		public bool StaticBuffer;
		public bool GlobalFocus;
	}

	public class SecondaryBuffer
	{
		public SecondaryBuffer(string pi_sFilename, BufferDescription pi_oDesc, Device pi_oDevice)
		{
		}

		public int PlayPosition
		{
			get { return 0; }
		}

		public void Play(int pi_iPriority, BufferPlayFlags pi_iFlags)
		{
		}

		public void Stop()
		{
		}
	}
}
