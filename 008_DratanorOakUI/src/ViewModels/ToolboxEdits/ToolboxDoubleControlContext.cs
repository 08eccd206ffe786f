/*
 * Holds the number and state of one numeric toolbox control. The setter, the Mark methods and
 * SetStateFromSource all go through Set, which updates both fields before notifying anyone.
 * PropertyChanged fires once for each field that changed, then StateChanged fires once with the
 * origin. A binding therefore already sees the new values when the origin-tagged event arrives.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.ComponentModel;
    using Dratanor.Events;
    using Dratanor.Oak.UI.EventArguments;

    /// <summary>
    /// The state of a numeric toolbox control (font size, paragraph spacing): the number it shows
    /// and whether the selection shares it.
    /// </summary>
    public sealed class ToolboxDoubleControlContext : IToolboxDoubleControlContext
    {
        private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;
        private double _value;
        private ToolboxControlState _state;

        public event PropertyChangedEventHandler PropertyChanged;

        public double Value
        {
            get => _value;
            set => Set(value, ToolboxControlState.Normal, StateChangedOrigin.Target);
        }

        public ToolboxControlState State => _state;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

        /// <summary>
        /// Invalid keeps the last number shown and changes only the state.
        /// </summary>
        public void MarkAsInvalid() => Set(_value, ToolboxControlState.Invalid, StateChangedOrigin.Source);

        public void MarkAsMixed(double value) => Set(value, ToolboxControlState.Mixed, StateChangedOrigin.Source);

        public void MarkAsNormal(double value) => Set(value, ToolboxControlState.Normal, StateChangedOrigin.Source);

        public void MarkAsOverridden(double value) => Set(value, ToolboxControlState.Overridden, StateChangedOrigin.Source);

        public void SetStateFromSource(IToolboxDoubleControlState state) => Set(state.Value, state.State, StateChangedOrigin.Source);

        private void Set(double value, ToolboxControlState state, StateChangedOrigin origin)
        {
            // double.Equals treats NaN as equal to NaN, so marking NaN twice raises nothing the
            // second time.
            if (_value.Equals(value) && _state == state)
            {
                return;
            }

            // Example: with 12 shown as Normal, MarkAsMixed(12) raises only State. A following
            // MarkAsMixed(14) raises Value but not State.
            var valueChanged = _value.Equals(value) == false;
            var stateChanged = _state != state;
            _value = value;
            _state = state;

            if (valueChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Value)));
            }
            if (stateChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
            _stateChanged.Raise(this, new PropertyStateChangedEventArgs(origin));
        }
    }
}
