/*
 * Enumerations for classifying Bluetooth devices and tracking a service's status: a major device
 * class, one minor-class set each for computers, phones, audio/video and imaging, and a
 * three-value service state.
 */
namespace zBTHelper
{
	public enum BTMajorDevClass:int
	{
		Misc=0,
		Computer,
		Phone,
		Network,
		AudioVideo,
		Peripheral,
		Imaging,
		Uncategorized=0x1F
	}
	public enum BTMinorDevClassComputer:int
	{
		Unclassified=0,
		Desktop,
		Server,
		Laptop,
		Handheld,
		PDA
	}
	public enum BTMinorDevClassPhone:int
	{
		Unclassified,
		Cellular,
		Cordless,
		Smartphone,
		WiredModem,
		/// <summary>
		/// Members without an explicit value take the previous value plus one, so ISDN becomes 5.
		/// </summary>
		VoiceGateway=4,
		ISDN
	}
	public enum BTMinorDevClassAudioVideo:int
	{
		Unclassified=0,
		Headset,
		Handsfree,
		/// <summary>
		/// Setting 0x04 skips 3, so the following members count up from 5 to VideoConferencing at
		/// 0x10, and Gaming then jumps to 0x12.
		/// </summary>
		Microphone=0x04,
		Loudspeaker,
		Headphones,
		PortableAudio,
		CarAudio,
		SettopBox,
		HiFiAudio,
		VCR,
		VideoCamera,
		Camcorder,
		VideoMonitor,
		VideoDspSpeaker,
		VideoConferencing,
		Gaming=0x12
	}
	public enum BTMinorDevClassImaging:int
	{
		Unclassified=0,
		Display=0x4,
		Camera=0x8,
		Scanner=0x10,
		Printer=0x20
	}
	public enum BTServiceState:int
	{
		Unknown=0,
		Available,
		Active
	}
}
