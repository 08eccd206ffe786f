/*
 * Mirrors the checked state between a toggle control context and a toggle source. At construction
 * it subscribes to both. When the context changes on the target side while in Normal state,
 * IsChecked is passed to the source, and each state the source reports is set on the context. The
 * two subscriptions share one disposable, which Dispose releases.
 */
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
    public sealed class ToolboxSuperscriptPropertyVM
        : ViewModelBase
        , IDisposable
    {
        #region Fields

        private readonly IDisposable _subscription;

        private IToolboxToggleSource _source;

        #endregion

        #region Constructors

        public static ToolboxSuperscriptPropertyVM Create(IToolboxToggleSource source)
        {
            // Uses a new ToolboxToggleControlContext; the public constructor accepts any context
            // and rejects a null one.
            return new ToolboxSuperscriptPropertyVM(source, new ToolboxToggleControlContext());
        }

        public ToolboxSuperscriptPropertyVM(IToolboxToggleSource source, IToolboxToggleControlContext context)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            Context = context ?? throw new ArgumentNullException(nameof(context));

            // Subscriptions are made in the constructor, so the object receives source changes as
            // soon as it exists.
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
            // Changes with any origin other than Target are ignored, so only target-side edits
            // reach the source.
            if (args.Origin != StateChangedOrigin.Target) return;

            // Nothing is sent while the context state is not Normal, since IsChecked then holds no
            // single value.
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
