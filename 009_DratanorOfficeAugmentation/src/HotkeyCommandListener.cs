/*
 * Turns key presses from an injected hotkey listener into repurposed-command events. Each press is
 * looked up in a table keyed by the supplied commands' hotkeys. A match raises this class's own
 * event with that command's ID. The subscribers' Handled result is then passed back to the
 * original press.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using Dratanor.Events;
using Dratanor.Input;
using Dratanor.Office.Augmentation.EventArguments;
using Dratanor.Office.Primitives;

namespace Dratanor.Office.Augmentation
{
	public sealed class HotkeyCommandListener
	{
		private readonly IHotkeyListener                        _hotkeyListener;
		private          EventSource<HotkeyCommandListener, HotkeyCommandEventArgs> _hotkeyPressed;
		private          EventListener                          _listener;
		private readonly Dictionary<Hotkey, IHotkeyCommand>     _hotkeyCommands;

		public HotkeyCommandListener(IHotkeyListener hotkeyListener, IEnumerable<IHotkeyCommand> hotkeyCommands)
		{
			_hotkeyListener = hotkeyListener;
			_hotkeyCommands = hotkeyCommands.ToDictionary(x => x.Hotkey);
			_listener.SubscribeWeak<IHotkeyListener, HotkeyPressedEventArgs>(_hotkeyListener.HotkeyPressed, HotkeyListenerOnKeyPressed);
		}

		public IEvent<HotkeyCommandListener, HotkeyCommandEventArgs> HotkeyPressed => _hotkeyPressed.Get();

		private void HotkeyListenerOnKeyPressed(IHotkeyListener sender, HotkeyPressedEventArgs args)
		{
			// Hotkeys with no registered command are ignored, and the original press stays
			// unhandled.
			if (!_hotkeyCommands.TryGetValue(args.Hotkey, out var hotkeyCommand))
				return;

			var hotkeyCommandEventArgs = new HotkeyCommandEventArgs(hotkeyCommand.RepurposedCommandID);

			_hotkeyPressed.Raise(this, hotkeyCommandEventArgs);

			// This is read only after Raise returns, so a subscriber that marks the command
			// handled also marks the source hotkey press handled.
			if (hotkeyCommandEventArgs.Handled)
				args.SetHandled();
		}
	}
}
