/*
 * Wraps another toggle control context. Checked state, control state, the state-change event and
 * the Mark and SetStateFromSource calls all pass straight through to it, while chart direction and
 * plot kind are kept only on this wrapper. Property change notifications raised by the wrapped
 * context are re-raised from this object's PropertyChanged event with their original sender.
 */
namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    #region Namespaces

    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using Dratanor.Events;
    using Dratanor.Oak.UI.EventArguments;
    using Core.Plotting;
    using Foundation;

    #endregion

    public sealed class WrappedToolboxToggleControlContext : IToolboxToggleControlContext
    {
        //// Properties

        public ChartDirection ChartDirection
        {
            get { return _chartDirection; }
            set
            {
                // Writing the current value again returns without raising PropertyChanged, so
                // bindings are not refreshed for no-op writes.
                if (value != _chartDirection)
                {
                    _chartDirection = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public bool IsChecked
        {
            get { return _context.IsChecked; }
            // Any notification for this change comes from the wrapped context through the
            // forwarding handler, not from this setter.
            set { _context.IsChecked = value; }
        }

        public PlotKind PlotKind
        {
            get { return _plotKind; }
            set
            {
                if (value != _plotKind)
                {
                    _plotKind = value;
                    this.OnPropertyChanged();
                }
            }
        }

        public ToolboxControlState State => _context.State;

        public IEvent<IToolboxControlState, PropertyStateChangedEventArgs> StateChanged => _context.StateChanged;


        //// Methods

        public void MarkAsInvalid() { _context.MarkAsInvalid(); }

        public void MarkAsMixed(bool isChecked) { _context.MarkAsMixed(isChecked); }

        public void MarkAsNormal(bool isChecked) { _context.MarkAsNormal(isChecked); }

        public void MarkAsOverridden(bool isChecked) { _context.MarkAsOverridden(isChecked); }

        public void SetStateFromSource(IToolboxToggleControlState state) { _context.SetStateFromSource(state); }


        public WrappedToolboxToggleControlContext(IToolboxToggleControlContext context)
        {
            _context = context;
            // Through this handler the wrapped context holds a reference to the wrapper.
            _context.PropertyChanged += this.Context_PropertyChanged;
        }


        //// Event Handlers

        private void Context_PropertyChanged(object sender, PropertyChangedEventArgs e) { this.PropertyChanged?.Invoke(sender, e); }

        /// <summary>
        /// CallerMemberName fills in the calling member's name, for example "PlotKind" when called
        /// from that setter.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;

            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;


        //// Fields

        private readonly IToolboxToggleControlContext _context;
        /// <summary>
        /// Both fields start at their enum defaults until a setter assigns a different value.
        /// </summary>
        private ChartDirection _chartDirection;
        private PlotKind _plotKind;
    }
}
