using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

#pragma warning disable SA1600

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Keeps the bold toggle and its source in step both ways: target edits go to the source,
    /// source states go to the context.
    /// </summary>
    public sealed class ToolboxBoldPropertyVM
        : ViewModelBase
        , IDisposable
    {
        #region Fields

        private readonly IDisposable _subscription;

        private IToolboxToggleSource _source;

        #endregion

        #region Constructors

        public static ToolboxBoldPropertyVM Create(IToolboxToggleSource source)
        {
            return new ToolboxBoldPropertyVM(source, new ToolboxToggleControlContext());
        }

        public ToolboxBoldPropertyVM(IToolboxToggleSource source, IToolboxToggleControlContext context)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            Context = context ?? throw new ArgumentNullException(nameof(context));

            // Both subscriptions live in one disposable, so disposing the view model stops both
            // directions together.
            _subscription = System.Reactive.Disposables.StableCompositeDisposable.Create(
                Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                    .Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource.Subscribe(OnStateChangeFromSource));
        }

        #endregion

        #region Properties

        public IToolboxToggleControlContext Context { get; }

        #endregion

        #region Event Handling

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Only user changes are pushed back; a change that came from the source would
            // otherwise echo back to it.
            if (args.Origin != StateChangedOrigin.Target) return;

            // A context that is not Normal, such as a mixed selection, has no single checked value
            // to send.
            if (Context.State != ToolboxControlState.Normal)
            {
                return;
            }

            var state = Context.IsChecked;

            _source.ChangeStateFromTarget(state);
        }

        private void OnStateChangeFromSource(IToolboxToggleControlState state)
        {
            Context.SetStateFromSource(state);
        }

        #endregion

        #region Disposal

        public void Dispose()
        {
            _subscription.Dispose();
        }

        #endregion
    }
}
