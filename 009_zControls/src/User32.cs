namespace zControls
{
	/// <summary>
	/// The user32 calls used by the controls' hosts. The library behind them is the stand-in
	/// Stubs.user32, which finds no window and does nothing on this platform.
	/// </summary>
	public class User32 : Stubs.user32
	{
		public const int SW_RESTORE				= 9;
		public const int INPUT_MOUSE			= 0;
		public const int MOUSEEVENTF_MOVE		= 0x0001;
		public const int MOUSEEVENTF_ABSOLUTE	= 0x8000;
	}
}
