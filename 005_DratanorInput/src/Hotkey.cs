using System;
using System.Windows.Input;

namespace Dratanor.Input {
    /// <summary>
    /// A key pressed together with modifier keys, such as Ctrl+Shift+D; equal combinations are
    /// equal hotkeys. <see cref="None"/> stands for no hotkey.
    /// </summary>
    public readonly struct Hotkey : IEquatable<Hotkey> {
        // A System.Windows.Input.Key, kept as a number so that this type loads without WPF.
        private readonly int _key;

        public Hotkey(ModifierKey modifiers, Key key) {
            Modifiers = modifiers;
            _key = (int)key;
        }

        public static Hotkey None => default;

        public ModifierKey Modifiers { get; }

        public Key Key => (Key)_key;

        public bool Equals(Hotkey other) => _key == other._key && Modifiers == other.Modifiers;
        public override bool Equals(object obj) => obj is Hotkey other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(_key, Modifiers);

        /// <summary>
        /// Reads like "Ctrl+Shift+D"; <see cref="None"/> reads as an empty text.
        /// </summary>
        public override string ToString() {
            if (Equals(None)) return string.Empty;
            var key = ((Key)_key).ToString();
            return Modifiers == ModifierKey.None ? key : Modifiers + "+" + key;
        }

        public static bool operator ==(Hotkey first, Hotkey second) => first.Equals(second);
        public static bool operator !=(Hotkey first, Hotkey second) => !first.Equals(second);
    }
}
