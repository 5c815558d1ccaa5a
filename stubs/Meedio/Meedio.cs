// Stand-in for the Meedio media center's plug-in client (COM libraries Meedio and MeedioClient).
// Plain: no Meedio runs here, so Connect fails and no message ever arrives.
namespace Meedio
{
	public interface IMeedioMessage
	{
		string Subject { get; }
		object Get(string pi_sName, object pi_oDefault);
		void set_Values(string pi_sName, object pi_oValue);
		void Send();
	}
}

namespace MeedioClient
{
	public class MeedioPluginClientClass
	{
		public bool Connect(string pi_sHost, int pi_iPort, string pi_sPassword, int pi_iHwnd, int pi_iMsg)
		{
			return false;
		}

		public void AddSubjectMask(string pi_sMask)
		{
		}

		public Meedio.IMeedioMessage GetNextMessage()
		{
			return null;
		}

		public Meedio.IMeedioMessage NewMessage(string pi_sSubject)
		{
			return null;
		}
	}
}
