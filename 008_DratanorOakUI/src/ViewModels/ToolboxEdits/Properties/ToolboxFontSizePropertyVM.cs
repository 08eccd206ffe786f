using System;
using System.Reactive.Disposables;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.UI.EventArguments;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The toolboxes' font size control: keeps its context and the source given to Set in step
    /// both ways, as the paragraph spacing control does; until Set, edits are dropped.
    /// </summary>
    public sealed class ToolboxFontSizePropertyVM : ViewModelBase, IToolboxFontSizePropertyVM
    {
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private IToolboxDoubleSource _source;

        public ToolboxFontSizePropertyVM()
        {
            Context = new ToolboxDoubleControlContext();
        }

        public IToolboxDoubleControlContext Context { get; }

        /// <summary>
        /// Calling Set again follows the new source only.
        /// </summary>
        public void Set(IToolboxDoubleSource source)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));

            _subscription.Disposable = StableCompositeDisposable.Create(
                Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                    .Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource.Subscribe(Context.SetStateFromSource));
        }

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            if (args.Origin != StateChangedOrigin.Target) return;

            if (Context.State != ToolboxControlState.Normal)
            {
                return;
            }

            _source?.ChangeStateFromTarget(Context.Value);
        }

        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
