namespace Dratanor.Oak.UI.Controls
{
    using System.Windows;
    using System.Windows.Input;
    using Dratanor.Input;

    /// <summary>
    /// The press that a selection handler records on a page object control: where and with which
    /// button and modifier keys it happened. Default instances (including Empty) report IsEmpty.
    /// </summary>
    public readonly struct MouseData
    {
        public static readonly MouseData Empty = default;

        private readonly bool _isInitialized;

        public MouseData(object source, Point position, ModifierKey modifierKey, MouseButton button, PageObjectControl pageObjectControl)
        {
            Source            = source;
            Position          = position;
            ModifierKey       = modifierKey;
            MouseButton       = button;
            PageObjectControl = pageObjectControl;
            _isInitialized    = true;
        }

        public bool IsEmpty => !_isInitialized;
        public ModifierKey ModifierKey { get; }
        public MouseButton MouseButton { get; }
        public PageObjectControl PageObjectControl { get; }
        public Point Position { get; }
        public object Source { get; }
    }
}
