// Stand-in for the Microsoft Speech API 5 interop library SpeechLib (SpVoice). It hands the text
// to espeak-ng where that program is installed; elsewhere nothing is spoken.
using System;
using System.Diagnostics;

namespace SpeechLib
{
	[Flags]
	public enum SpeechVoiceSpeakFlags
	{
		SVSFDefault = 0,
		SVSFlagsAsync = 1
	}

	public class SpVoice
	{
		/// <summary>Speaks the text; waits until it is spoken unless SVSFlagsAsync is given.</summary>
		public int Speak(string Text, SpeechVoiceSpeakFlags Flags)
		{
			try
			{
				ProcessStartInfo oInfo = new ProcessStartInfo("espeak-ng");
				oInfo.UseShellExecute = false;
				oInfo.RedirectStandardInput = true;
				Process oProc = Process.Start(oInfo);
				oProc.StandardInput.Write(Text);
				oProc.StandardInput.Close();
				if ((Flags & SpeechVoiceSpeakFlags.SVSFlagsAsync) == 0)
				{
					oProc.WaitForExit();
				}
				return 1;
			}
			catch (Exception)
			{
				// espeak-ng is not installed
				return 0;
			}
		}
	}
}
