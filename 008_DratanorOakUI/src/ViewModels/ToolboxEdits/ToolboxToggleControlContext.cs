namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.ComponentModel;
    using Dratanor.Events;
    using Dratanor.Oak.UI.EventArguments;

    /// <summary>
    /// The state of a toolbox toggle: whether it is checked, and whether that value is shared by
    /// the selection (normal), differs (mixed), is overridden or cannot be shown (invalid). A
    /// user's click is a change from the target; marks and source states are changes from the
    /// source.
    /// </summary>
    public sealed class ToolboxToggleControlContext : IToolboxToggleControlContext
    {
        private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;
        private bool _isChecked;
        private ToolboxControlState _state;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsChecked
        {
            get => _isChecked;
            set => Set(value, ToolboxControlState.Normal, StateChangedOrigin.Target);
        }

        public ToolboxControlState State => _state;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

        public void MarkAsInvalid() => Set(_isChecked, ToolboxControlState.Invalid, StateChangedOrigin.Source);

        public void MarkAsMixed(bool isChecked) => Set(isChecked, ToolboxControlState.Mixed, StateChangedOrigin.Source);

        public void MarkAsNormal(bool isChecked) => Set(isChecked, ToolboxControlState.Normal, StateChangedOrigin.Source);

        public void MarkAsOverridden(bool isChecked) => Set(isChecked, ToolboxControlState.Overridden, StateChangedOrigin.Source);

        public void SetStateFromSource(IToolboxToggleControlState state) => Set(state.Value, state.State, StateChangedOrigin.Source);

        private void Set(bool isChecked, ToolboxControlState state, StateChangedOrigin origin)
        {
            if (_isChecked == isChecked && _state == state)
            {
                return;
            }

            var checkedChanged = _isChecked != isChecked;
            var stateChanged = _state != state;
            _isChecked = isChecked;
            _state = state;

            if (checkedChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsChecked)));
            }
            if (stateChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
            _stateChanged.Raise(this, new PropertyStateChangedEventArgs(origin));
        }
    }
}
