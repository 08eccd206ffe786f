/*
 * Connects a dash-style toolbox context with a source whose state can also change on its own. Set
 * subscribes to both sides. User edits on the context are written to the source. Source changes
 * are applied to the context and raise a change notification for SelectedOption, which maps the
 * current line to one of the default presets.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using Dratanor.Elements.Primitives;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits;
using Dratanor.Oak.UI.ViewModels.ToolboxEdits.Sources;

namespace Dratanor.Oak.UI.ViewModels.PropertyEdits
{
    public sealed class LineDashStyleContextPropertyEditVM : ViewModelBase
    {
        /// <summary>
        /// Holds the current pair of subscriptions; assigning a new pair in Set disposes the
        /// previous one.
        /// </summary>
        private readonly SerialDisposable _subscription = new SerialDisposable();
        private IToolboxDashStyleSource _source;

        public static LineDashStyleContextPropertyEditVM Create()
        {
            return new LineDashStyleContextPropertyEditVM();
        }

        public LineDashStyleContextPropertyEditVM()
        {
            Context = new ToolboxDashStyleControlContext();
            Options = LinePreset.Defaults();
        }

        public ToolboxDashStyleControlContext Context { get; }

        public LinePreset[] Options { get; }

        public LinePreset SelectedOption
        {
            get => ResolveLinePreset(Context.Value);
            set
            {
                if (value != null)
                {
                    Context.Value = value.Line;
                }
            }
        }

        /// <summary>
        /// Only changes that originate from the target and leave the context holding a non-null
        /// value are forwarded. Changes applied from the source carry the Source origin and are
        /// skipped, so they are not written back.
        /// </summary>
        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Context state was changed by user, we shall write the value to the source:
            if (args.Origin != StateChangedOrigin.Target)
            {
                return;
            }
            if (Context.State != PropertyState.Value)
            {
                return;
            }
            var line = Context.Value;
            if (line == null)
            {
                return;
            }
            _source?.ChangeStateFromTarget(line);
        }

        private void OnStateChangeFromSource(IToolboxEditorState<Line> state)
        {
            Context.SetState(state, StateChangedOrigin.Source);
            OnPropertyChanged(nameof(SelectedOption));
        }

        private LinePreset ResolveLinePreset(Line value)
        {
            if (value == null) return null;
            // Returns null when no default preset's line equals the value.
            return Options.FirstOrDefault(o => o.Line.Equals(value));
        }

        public void Set(IToolboxDashStyleSource source)
        {
            // The source must be non-null, since its StateChangedFromSource observable is
            // subscribed immediately.
            _source = source;
            _subscription.Disposable = StableCompositeDisposable.Create(
                EventObservable.From(Context.StateChanged).Subscribe(OnContextStateChanged),
                _source.StateChangedFromSource.Subscribe(OnStateChangeFromSource));
        }
    }
}
