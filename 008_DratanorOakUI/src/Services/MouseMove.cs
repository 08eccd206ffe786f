/*
 * Pairs a window handle with a pointer location.
 */
using System;
using System.Windows;
using Dratanor.ManagedWin32;

namespace Dratanor.Oak.UI.Services
{
	public struct MouseMove
	{
		public MouseMove(IntPtr hwnd, Point location)
		{
			Hwnd = hwnd;
			Location = location;
		}

		public IntPtr Hwnd { get; }
		public Point Location { get; }
	}
}
