using System;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// One entry of VDesigner.ExportProviders.xml: the ProgID of the COM provider, its name and the
	/// design mode it exports.
	/// </summary>
	public class ExportProvider
	{
		public string ProgId;
		public string Name;
		public string Type;

		public override string ToString()
		{
			return Name;
		}
	}
}
