// Stand-in for the Win32 wrapper library (class User over user32.dll, RECT, WindowMsgs). Plain:
// there are no Windows windows here, so each call gives what "no window found, nothing done"
// gives on Windows. VkKeyScan translates letters, digits and space as the US layout does.
// It defines no User32 class: the callers import zControls, whose User32 would clash.
using System;

namespace Win32
{
	public struct RECT
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
	}

	public enum WindowMsgs
	{
		WM_COMMAND = 0x0111,
		WM_APPCOMMAND = 0x0319,
		WM_USER = 0x0400
	}

	public class User
	{
		public const int INPUT_MOUSE = 0;
		public const int INPUT_KEYBOARD = 1;
		public const int KEYEVENTF_KEYUP = 0x0002;
		public const int MOUSEEVENTF_LEFTDOWN = 0x0002;
		public const int MOUSEEVENTF_LEFTUP = 0x0004;
		public const int MOUSEEVENTF_RIGHTDOWN = 0x0008;
		public const int MOUSEEVENTF_RIGHTUP = 0x0010;
		public const short VK_SHIFT = 0x10;
		public const short VK_CONTROL = 0x11;
		public const short VK_ALT = 0x12;

		/// <summary>Virtual key in the low byte, 0x0100 for Shift in the high byte; -1 if none.</summary>
		public static short VkKeyScan(byte pi_bChar)
		{
			char c = (char)pi_bChar;
			if (c >= 'a' && c <= 'z') return (short)char.ToUpper(c);
			if (c >= 'A' && c <= 'Z') return (short)(0x0100 | c);
			if ((c >= '0' && c <= '9') || c == ' ') return (short)c;
			return -1;
		}

		/// <summary>Returns the previous parent: none.</summary>
		public static int SetParent(IntPtr pi_hChild, IntPtr pi_hNewParent)
		{
			return 0;
		}

		public static IntPtr SetFocus(IntPtr pi_hWnd)
		{
			return IntPtr.Zero;
		}

		public static int IsWindowVisible(IntPtr pi_hWnd)
		{
			return 0;
		}

		public static int GetWindowRect(IntPtr pi_hWnd, ref RECT po_oRect)
		{
			return 0;
		}
	}
}
