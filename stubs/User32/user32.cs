// Stand-in for the Windows library user32.dll, as zControls.User32 calls it. Plain: every call
// gives what "nothing found, nothing done" gives on Windows (no window, no message delivered,
// no input inserted). Only the cursor calls do their work, through Cursor.Position.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Stubs
{
	public class user32
	{
		public struct POINT
		{
			public int x;
			public int y;
		}

		public struct MOUSEINPUT
		{
			public int dx;
			public int dy;
			public int mouseData;
			public int dwFlags;
			public int time;
			public int dwExtraInfo;
		}

		/// <summary>
		/// Windows' KEYBDINPUT has a wScan field between wVk and dwFlags, which this stub leaves
		/// out.
		/// </summary>
		public struct KEYBDINPUT
		{
			public short wVk;
			public int dwFlags;
			public int time;
			public int dwExtraInfo;
		}

		public struct MINPUT
		{
			public int type;
			public MOUSEINPUT mi;
		}

		public struct KINPUT
		{
			public int type;
			public KEYBDINPUT mi;
		}

		public static IntPtr SendMessage(IntPtr hWnd, IntPtr Msg, IntPtr wParam, IntPtr lParam)
		{	return IntPtr.Zero;	}

		public static IntPtr SendMessage(IntPtr hWnd, UIntPtr Msg, UIntPtr wParam, UIntPtr lParam)
		{	return IntPtr.Zero;	}

		public static bool PostMessage(IntPtr hWnd, IntPtr Msg, IntPtr wParam, IntPtr lParam)
		{	return false;	}

		public static bool PostMessage(IntPtr hWnd, UIntPtr Msg, UIntPtr wParam, UIntPtr lParam)
		{	return false;	}

		public static uint SendInput(uint nInputs, ref MINPUT pInputs, int cbSize)
		{	return 0;	}

		public static uint SendInput(uint nInputs, ref KINPUT pInputs, int cbSize)
		{	return 0;	}

		public static bool ShowWindow(IntPtr hWnd, IntPtr nCmdShow)
		{	return false;	}

		public static bool SetForegroundWindow(IntPtr hWnd)
		{	return false;	}

		public static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, IntPtr X, IntPtr Y, IntPtr cx, IntPtr cy, IntPtr uFlags)
		{	return false;	}

		public static IntPtr FindWindow(string lpClassName, string lpWindowName)
		{	return IntPtr.Zero;	}

		/// <summary>
		/// Returns zero here, unlike Windows, where GetDesktopWindow always gives the desktop
		/// window's handle.
		/// </summary>
		public static IntPtr GetDesktopWindow()
		{	return IntPtr.Zero;	}

		public static bool GetCursorPos(ref POINT lpPoint)
		{
			lpPoint.x = Cursor.Position.X;
			lpPoint.y = Cursor.Position.Y;
			return true;
		}

		public static bool SetCursorPos(int X, int Y)
		{
			Cursor.Position = new Point(X, Y);
			return true;
		}
	}
}
