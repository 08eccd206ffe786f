/*
 * Exposes native Win32 window calls and mouse and window hook observables. Both hooks are created
 * once in the constructor from one shared HookOptions.App() value and are returned as the same
 * instances every time.
 */
using System;
using System.Windows;
using Dratanor.ManagedWin32;

namespace Dratanor.Oak.UI.Services
{
	public class WindowsNativeService : IWindowsNativeService
	{
		private readonly MouseHookObservable _appMouse;
		private readonly WindowHookObservable _appWindow;

		public WindowsNativeService()
		{
			var options = HookOptions.App();
			_appMouse = new MouseHookObservable(options);
			_appWindow = new WindowHookObservable(options);
		}

		public IObservable<IMouseEvent> MouseEvents => _appMouse;
		public IObservable<IWindowEvent> WindowEvents => _appWindow;
		public IntPtr GetActiveWindow() => Win32.GetActiveWindow();
		public string GetWindowTitle(IntPtr hwnd) => Win32.GetWindowTitle(hwnd);
		public void SetFocus(IntPtr hwnd) => Win32.SetFocus(hwnd);
	}
}
