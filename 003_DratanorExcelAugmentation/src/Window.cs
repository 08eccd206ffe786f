/*
 * Adapts a core window, converting its numeric Handle to an IntPtr and forwarding visibility.
 */
using System;

namespace Dratanor.Excel.Augmentation
{
	internal sealed class Window : IWindow
	{
		private readonly Dratanor.Excel.IWindow _coreWindow;

		public Window(Excel.IWindow coreWindow) => _coreWindow = coreWindow;

		public IntPtr Handle => new IntPtr(_coreWindow.Handle);
		public bool IsVisible => _coreWindow.Visible;
	}
}
