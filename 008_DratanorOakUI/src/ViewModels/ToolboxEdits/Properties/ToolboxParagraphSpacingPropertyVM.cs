/*
 * Links the paragraph spacing control's context to a double source in both directions through one
 * combined subscription. States from the source are set on the context. A change the user makes is
 * written to the source, but only while the context is in its normal state. Dispose removes both
 * links at once.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// Keeps the paragraph spacing control and its source in step both ways: target edits go to
    /// the source, source states go to the context.
    /// </summary>
    public sealed class ToolboxParagraphSpacingPropertyVM
        : ViewModelBase
        , IDisposable
    {
        private readonly IDisposable _subscription;

        private readonly IToolboxDoubleSource _source;

        public static ToolboxParagraphSpacingPropertyVM Create(IToolboxDoubleSource source)
        {
            // Create uses a fresh default context; the constructor allows passing a different one.
            return new ToolboxParagraphSpacingPropertyVM(source, new ToolboxDoubleControlContext());
        }

        public ToolboxParagraphSpacingPropertyVM(IToolboxDoubleSource source, IToolboxDoubleControlContext context)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            Context = context ?? throw new ArgumentNullException(nameof(context));

            // Both subscriptions are combined into one disposable, so Dispose detaches the context
            // and the source together.
            _subscription = System.Reactive.Disposables.StableCompositeDisposable.Create(
                Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                    .Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource.Subscribe(Context.SetStateFromSource));
        }

        public IToolboxDoubleControlContext Context { get; }

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Changes that come from the source are ignored here, so a value the source reports is
            // never sent back to it.
            if (args.Origin != StateChangedOrigin.Target) return;

            // While the context shows any state other than normal, its value is not written to the
            // source.
            if (Context.State != ToolboxControlState.Normal)
            {
                return;
            }

            _source.ChangeStateFromTarget(Context.Value);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
