// Stand-in for the winmm mixer helper AudioMixerHelper. Plain: there is no mixer here, so muting
// does nothing and the volume stays at 0.
public class AudioMixerHelper
{
	public static void MuteMicrophone(bool pi_fMute) { }
	public static void MuteLineIn(bool pi_fMute) { }
	public static void MuteDigital(bool pi_fMute) { }
	public static void MutePhone(bool pi_fMute) { }
	public static void MuteAux(bool pi_fMute) { }
	public static void MuteCD(bool pi_fMute) { }

	/// <summary>Master volume, 0 to 65535.</summary>
	public static int GetVolume()
	{
		return 0;
	}

	public static void SetVolume(int pi_iVolume) { }
}
