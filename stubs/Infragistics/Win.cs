// Stand-in for Infragistics.Win (the commercial Infragistics NetAdvantage shared types), which cannot be
// had here. Only the members that 003_PhoneCtlDesigner calls.
using System;

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }

	public enum TextPlacement { RightOfImage }

	public enum UIElementButtonStyle { Flat }

	/// <summary>
	/// Appearance of a tool: Image is an index into the manager's ImageListSmall or an Image.
	/// </summary>
	public class Appearance
	{
		public object Image { get; set; }
	}
}
