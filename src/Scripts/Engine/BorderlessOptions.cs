/*
 * Edits the Win32 window style of whichever window is active, then moves and resizes that window
 * with SetWindowPos. Both public methods look up the active window again on every call, so they
 * act on whatever window has focus at that moment.
 */
using System;
using System.Runtime.InteropServices;
using Assets.Scripts.Game.Prefs;
using UnityEngine;

namespace Assets.Scripts.Engine
{
	/// <summary>
	/// Win32 helpers that strip the frame from the active window and place it. The flags below are
	/// the standard window-style bits.
	/// </summary>
	public static class BorderlessOptions
	{
		private const uint WS_BORDER = 8388608u;

		private const uint WS_DLGFRAME = 4194304u;

		private const uint WS_THICKFRAME = 262144u;

		/// <summary>
		/// Equals WS_BORDER plus WS_DLGFRAME (8388608 + 4194304 = 12582912), so clearing it removes
		/// both of those bits.
		/// </summary>
		private const uint WS_CAPTION = 12582912u;

		private const uint WS_MINIMIZE = 536870912u;

		private const uint WS_MAXIMIZE = 16777216u;

		private const uint WS_SYSMENU = 524288u;

		private const uint WS_VISIBLE = 268435456u;

		private const int GWL_STYLE = -16;

		[DllImport("USER32.DLL")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("USER32.DLL")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll")]
		private static extern bool ShowWindow(int hwnd, int nCmdShow);

		[DllImport("user32.dll")]
		private static extern int GetActiveWindow();

		[DllImport("user32.dll")]
		private static extern int SetWindowPos(int hwnd, int hwndInsertAfter, int x, int y, int cx, int cy, int uFlags);

		public static void QuickDisableBorders()
		{
			// Only the five bits listed below are cleared; every other style bit read here is
			// written back unchanged.
			uint style = (uint)GetWindowLong((IntPtr)GetActiveWindow(), GWL_STYLE);
			uint[] bitsToRemove = new uint[5] { WS_CAPTION, WS_THICKFRAME, WS_MINIMIZE, WS_MAXIMIZE, WS_SYSMENU };
			foreach (uint bits in bitsToRemove)
			{
				if ((style & bits) != 0)
				{
					style &= ~bits;
				}
			}
			SetWindowLong((IntPtr)GetActiveWindow(), GWL_STYLE, (int)style);
			// -2 is the Win32 HWND_NOTOPMOST value, and flags 0 apply position, size and z-order
			// together. This places the window at 0,0 at the monitor's current resolution.
			SetWindowPos(GetActiveWindow(), -2, 0, 0, Screen.currentResolution.width, Screen.currentResolution.height, 0);
		}

		public static void MoveWindowBottom(int pixels)
		{
			// Keeps x at 0, shifts the top edge down by the given pixels and sizes the window to
			// the game's current Screen dimensions.
			SetWindowPos(GetActiveWindow(), -2, 0, pixels, Screen.width, Screen.height, 0);
		}
	}
}
