/*
 * Holds the colour and state of one toolbox colour control and reports changes in two ways.
 * PropertyChanged serves bindings, and StateChanged tells whether the change came from the user
 * (Target) or from the document (Source). Every entry point goes through one Set method, so all of
 * them share the same compare, update and notify order.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.ComponentModel;
    using Dratanor.Events;
    using Dratanor.Oak.Core.Theming;
    using Dratanor.Oak.UI.EventArguments;

    /// <summary>
    /// The state of a toolbox colour control: the colour it shows, and whether the selection
    /// shares it. A user's pick is a change from the target; marks and source states are changes
    /// from the source.
    /// </summary>
    public sealed class ToolboxColorControlContext : IToolboxColorControlContext
    {
        private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;
        private IColorPointer _colorPointer;
        private ToolboxControlState _state;

        public event PropertyChangedEventHandler PropertyChanged;

        public IColorPointer ColorPointer
        {
            get => _colorPointer;
            // A user's pick always returns the state to Normal and is tagged as coming from the
            // target.
            set => Set(value, ToolboxControlState.Normal, StateChangedOrigin.Target);
        }

        public ToolboxControlState State => _state;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

        /// <summary>
        /// Keeps the current colour and changes only the state.
        /// </summary>
        public void MarkAsInvalid() => Set(_colorPointer, ToolboxControlState.Invalid, StateChangedOrigin.Source);

        public void MarkAsMixed(IColorPointer color) => Set(color, ToolboxControlState.Mixed, StateChangedOrigin.Source);

        public void MarkAsNormal(IColorPointer color) => Set(color, ToolboxControlState.Normal, StateChangedOrigin.Source);

        public void MarkAsOverridden(IColorPointer color) => Set(color, ToolboxControlState.Overridden, StateChangedOrigin.Source);

        public void SetStateFromSource(IToolboxColorControlState state) => Set(state.Value, state.State, StateChangedOrigin.Source);

        private void Set(IColorPointer colorPointer, ToolboxControlState state, StateChangedOrigin origin)
        {
            // Nothing is raised when both the colour and the state are unchanged. Equals(object,
            // object) treats two nulls as equal, so clearing an already empty pointer stays
            // silent.
            if (Equals(_colorPointer, colorPointer) && _state == state)
            {
                return;
            }

            var colorChanged = Equals(_colorPointer, colorPointer) == false;
            var stateChanged = _state != state;
            _colorPointer = colorPointer;
            _state = state;

            if (colorChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ColorPointer)));
            }
            if (stateChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
            // Raised on every real change, even when only the state moved. Listeners can therefore
            // filter by origin rather than by property.
            _stateChanged.Raise(this, new PropertyStateChangedEventArgs(origin));
        }
    }
}
