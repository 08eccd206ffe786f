using System;
using System.Runtime.InteropServices;
using System.Windows.Input;
using Dratanor.Events;

namespace Dratanor.Input
{
	/// <summary>
	/// Listens to the keys pressed on the thread that creates it (the host's UI thread) through a
	/// keyboard hook, and reports each key pressed with the modifiers held. A key press that a
	/// subscriber handles does not reach the host; disposing removes the hook.
	/// </summary>
	public sealed class HotkeyListener : IHotkeyListener, IDisposable
	{
		private const int WH_KEYBOARD = 2;

		// Bit 31 of a keyboard hook's lParam is set when the key is released.
		private const long KeyReleasedFlag = 0x80000000;

		private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", SetLastError = true)]
		private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, int dwThreadId);

		[DllImport("user32.dll")]
		private static extern bool UnhookWindowsHookEx(IntPtr hhk);

		[DllImport("user32.dll")]
		private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

		[DllImport("kernel32.dll")]
		private static extern int GetCurrentThreadId();

		// Kept in a field so the delegate lives as long as the hook that calls it.
		private readonly HookProc _hookProc;
		private EventSource<IHotkeyListener, HotkeyPressedEventArgs> _hotkeyPressed;
		private IntPtr _hook;

		public HotkeyListener()
		{
			_hookProc = OnKeyboard;
			_hook = SetWindowsHookEx(WH_KEYBOARD, _hookProc, IntPtr.Zero, GetCurrentThreadId());
		}

		public IEvent<IHotkeyListener, HotkeyPressedEventArgs> HotkeyPressed => _hotkeyPressed.Get();

		private IntPtr OnKeyboard(int nCode, IntPtr wParam, IntPtr lParam)
		{
			if (nCode >= 0 && (lParam.ToInt64() & KeyReleasedFlag) == 0)
			{
				var args = new HotkeyPressedEventArgs(new Hotkey(ModifierKey.GetCurrent(), KeyInterop.KeyFromVirtualKey(wParam.ToInt32())));
				_hotkeyPressed.Raise(this, args);

				// A handled key press is swallowed: the host never sees it.
				if (args.Handled)
					return 1;
			}

			return CallNextHookEx(_hook, nCode, wParam, lParam);
		}

		public void Dispose()
		{
			if (_hook == IntPtr.Zero)
				return;

			UnhookWindowsHookEx(_hook);
			_hook = IntPtr.Zero;
		}
	}
}
