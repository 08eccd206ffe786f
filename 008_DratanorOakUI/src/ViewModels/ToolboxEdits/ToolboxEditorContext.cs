namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using Dratanor.Events;
    using Dratanor.Oak.UI.EventArguments;

    /// <summary>
    /// The state of a toolbox control that edits one value: the value it shows and whether the
    /// selection shares it. Setting Value is a change from the target (the user); the marks are
    /// changes from the source.
    /// </summary>
    public class ToolboxEditorContext<T> : IToolboxEditorContext<T>
    {
        private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;
        private T _value;
        private ToolboxControlState _state;
        private readonly ToolboxControlState _targetState;

        public ToolboxEditorContext(T value)
            : this(value, ToolboxControlState.Normal)
        {
        }

        /// <summary>
        /// The target state is the state a value set by the user puts the context in.
        /// </summary>
        protected ToolboxEditorContext(T value, ToolboxControlState targetState)
        {
            _value = value;
            _targetState = targetState;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get => _value;
            set => SetState(new ToolboxEditorState<T>(_targetState, value), StateChangedOrigin.Target);
        }

        public ToolboxControlState State => _state;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

        public void MarkAsInvalid() => SetState(new ToolboxEditorState<T>(ToolboxControlState.Invalid, _value), StateChangedOrigin.Source);

        public void MarkAsMixed(T value) => SetState(new ToolboxEditorState<T>(ToolboxControlState.Mixed, value), StateChangedOrigin.Source);

        public void MarkAsNormal(T value) => SetState(new ToolboxEditorState<T>(ToolboxControlState.Normal, value), StateChangedOrigin.Source);

        public void MarkAsOverridden(T value) => SetState(new ToolboxEditorState<T>(ToolboxControlState.Overridden, value), StateChangedOrigin.Source);

        public void SetState(IToolboxEditorState<T> newState, StateChangedOrigin origin)
        {
            if (EqualityComparer<T>.Default.Equals(_value, newState.Value) && _state == newState.State)
            {
                return;
            }

            var valueChanged = EqualityComparer<T>.Default.Equals(_value, newState.Value) == false;
            var stateChanged = _state != newState.State;
            _value = newState.Value;
            _state = newState.State;

            if (valueChanged)
            {
                OnPropertyChanged(nameof(Value));
            }
            if (stateChanged)
            {
                OnPropertyChanged(nameof(State));
            }
            _stateChanged.Raise(this, new PropertyStateChangedEventArgs(origin));
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
