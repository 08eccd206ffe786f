using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace Dratanor.Input {
    /// <summary>
    /// A combination of the Alt, Ctrl and Shift keys; <c>ModifierKey.Ctrl + ModifierKey.Shift</c>
    /// combines two, and <c>ModifierKey.Ctrl + Key.D</c> makes a <see cref="Hotkey"/>.
    /// </summary>
    public readonly struct ModifierKey : IEquatable<ModifierKey> {
        // The flags of System.Windows.Input.ModifierKeys, kept as a number so that this type loads
        // without WPF.
        private readonly int _flags;

        private ModifierKey(int flags) {
            _flags = flags;
        }

        public static ModifierKey None => default;
        public static ModifierKey Alt { get; } = new ModifierKey((int)ModifierKeys.Alt);
        public static ModifierKey Ctrl { get; } = new ModifierKey((int)ModifierKeys.Control);
        public static ModifierKey Shift { get; } = new ModifierKey((int)ModifierKeys.Shift);

        public bool IsAlt => Has(Alt);
        public bool IsCtrl => Has(Ctrl);
        public bool IsShift => Has(Shift);

        /// <summary>
        /// The modifier keys held down now.
        /// </summary>
        public static ModifierKey GetCurrent() => new ModifierKey((int)Keyboard.Modifiers);

        /// <summary>
        /// True when every key of <paramref name="modifiers"/> is part of this combination.
        /// </summary>
        public bool Has(ModifierKey modifiers) => (_flags & modifiers._flags) == modifiers._flags;

        public bool Equals(ModifierKey other) => _flags == other._flags;
        public override bool Equals(object obj) => obj is ModifierKey other && Equals(other);
        public override int GetHashCode() => _flags;

        public override string ToString() {
            var names = new List<string>();
            if (IsCtrl) names.Add("Ctrl");
            if (IsShift) names.Add("Shift");
            if (Has(Alt)) names.Add("Alt");
            return string.Join("+", names);
        }

        public static ModifierKey operator +(ModifierKey first, ModifierKey second) => new ModifierKey(first._flags | second._flags);
        public static Hotkey operator +(ModifierKey modifiers, Key key) => new Hotkey(modifiers, key);
        public static bool operator ==(ModifierKey first, ModifierKey second) => first.Equals(second);
        public static bool operator !=(ModifierKey first, ModifierKey second) => !first.Equals(second);
    }
}
