/*
 * Holds the alignment and state shown by the toolbox alignment buttons, using the same single-Set
 * pattern as the other control contexts. Unlike them, it has no SetStateFromSource. Source updates
 * arrive only through the Mark methods, while assigning Alignment counts as the user's pick and
 * resets the state to Normal.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    using System.ComponentModel;
    using Dratanor.Events;
    using Dratanor.Oak.UI.EventArguments;
    using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;

    /// <summary>
    /// The state of the toolbox alignment buttons: the alignment they show and whether the
    /// selection shares it.
    /// </summary>
    public sealed class ToolboxHorizontalAlignmentControlContext : IToolboxHorizontalAlignmentControlContext
    {
        private EventSource<IToolboxControlState, PropertyStateChangedEventArgs> _stateChanged;
        private HorizontalAlignment _alignment;
        private ToolboxControlState _state;

        public event PropertyChangedEventHandler PropertyChanged;

        public HorizontalAlignment Alignment
        {
            get => _alignment;
            // Picking the alignment already shown while the state is Mixed still raises events,
            // because the state changes to Normal.
            set => Set(value, ToolboxControlState.Normal, StateChangedOrigin.Target);
        }

        public ToolboxControlState State => _state;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _stateChanged.Get();

        /// <summary>
        /// Keeps the alignment and changes only the state to Invalid.
        /// </summary>
        public void MarkAsInvalid() => Set(_alignment, ToolboxControlState.Invalid, StateChangedOrigin.Source);

        public void MarkAsMixed(HorizontalAlignment alignment) => Set(alignment, ToolboxControlState.Mixed, StateChangedOrigin.Source);

        public void MarkAsNormal(HorizontalAlignment alignment) => Set(alignment, ToolboxControlState.Normal, StateChangedOrigin.Source);

        public void MarkAsOverridden(HorizontalAlignment alignment) => Set(alignment, ToolboxControlState.Overridden, StateChangedOrigin.Source);

        private void Set(HorizontalAlignment alignment, ToolboxControlState state, StateChangedOrigin origin)
        {
            // Alignment values are compared with ==, and a repeat of the same alignment and state
            // is ignored without events.
            if (_alignment == alignment && _state == state)
            {
                return;
            }

            var alignmentChanged = _alignment != alignment;
            var stateChanged = _state != state;
            _alignment = alignment;
            _state = state;

            if (alignmentChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Alignment)));
            }
            if (stateChanged)
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(State)));
            }
            // Fires last, after both fields hold their new values, tagged as Target or Source.
            _stateChanged.Raise(this, new PropertyStateChangedEventArgs(origin));
        }
    }
}
