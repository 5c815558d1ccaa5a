using System;

namespace PhoneCtlDesigner
{
	/// <summary>
	/// Direction codes that frmMain_KeyUp passes to MoveControls.
	/// </summary>
	public enum WindowsKeyCodes
	{
		VK_UP    = 1,
		VK_LEFT  = 2,
		VK_RIGHT = 3,
		VK_DOWN  = 4
	}
}
