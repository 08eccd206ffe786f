/*
 * Event data for a hotkey press, which lets handlers mark the press as handled only once.
 */
using System;
using System.Reactive.Linq;

namespace Dratanor.Input {
    public class HotkeyPressedEventArgs : EventArgs {
        public HotkeyPressedEventArgs(Hotkey hotkey) {
            Hotkey = hotkey;
        }

        private bool _handled;
        public bool Handled => _handled;

        public Hotkey Hotkey { get; }

        /// <summary>
        /// Throws on a second call, so only the first handler to claim the press succeeds.
        /// </summary>
        public void SetHandled() {
            if (_handled) {
                throw new InvalidOperationException("This key press has already been handled.");
            }
            _handled = true;
        }
    }
}
