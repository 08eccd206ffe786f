/*
 * Connects the horizontal text alignment buttons to their caller and to the document. A click from
 * the user changes the context, and the new alignment is passed to the callback. Package updates
 * go the other way: UpdateFromSource maps the alignment state of the selected nodes onto the
 * context's marking methods. The context is the only state the two directions share.
 */
using System;
using System.Reactive.Linq;
using Dratanor.Events;
using Dratanor.Library.MVVM;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.UI.EventArguments;
using Dratanor.Oak.UI.Modules;
using HorizontalAlignment = Dratanor.Elements.Primitives.HorizontalAlignment;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits.Properties
{
    /// <summary>
    /// The horizontal text alignment buttons: a click goes to the callback, and each package
    /// update shows the alignment of the selected nodes.
    /// </summary>
    public sealed class ToolboxTextAlignmentPropertyVM
        : ViewModelBase
        , IDisposable
    {
        private readonly Action<HorizontalAlignment> _changedFromTarget;
        private readonly IDisposable _subscription;

        public static ToolboxTextAlignmentPropertyVM Create(Action<HorizontalAlignment> changedFromTarget)
        {
            // Create builds a default context; the constructor accepts another one.
            return new ToolboxTextAlignmentPropertyVM(changedFromTarget, new ToolboxHorizontalAlignmentControlContext());
        }

        public ToolboxTextAlignmentPropertyVM(Action<HorizontalAlignment> changedFromTarget, IToolboxHorizontalAlignmentControlContext context)
        {
            _changedFromTarget = changedFromTarget ?? throw new ArgumentNullException(nameof(changedFromTarget));
            Context = context ?? throw new ArgumentNullException(nameof(context));

            _subscription = Context.StateChanged.From<IToolboxControlState, PropertyStateChangedEventArgs>()
                .Subscribe(OnContextStateChanged);
        }

        public IToolboxHorizontalAlignmentControlContext Context { get; }

        private void OnContextStateChanged(PropertyStateChangedEventArgs args)
        {
            // Only changes from the user reach the callback; changes from the source are not
            // passed back to the document.
            if (args.Origin != StateChangedOrigin.Target) return;

            _changedFromTarget.Invoke(Context.Alignment);
        }

        public void UpdateFromSource(ISyntaxPackageResult result, ISyntaxNodeSelector selector)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // The state gives both a status and an alignment value; each status is then mapped to
            // the matching context call.
            var state = ToolboxSourceStateModule.StateFromSource<HorizontalAlignment, HorizontalAlignmentProperty>(result, selector);

            switch (state.State)
            {
                case ToolboxControlState.Invalid:
                    // An invalid state carries no alignment, so none is passed.
                    Context.MarkAsInvalid();
                    break;
                case ToolboxControlState.Mixed:
                    Context.MarkAsMixed(state.Value);
                    break;
                case ToolboxControlState.Overridden:
                    Context.MarkAsOverridden(state.Value);
                    break;
                default:
                    // Normal and any status not listed above both show the value as normal.
                    Context.MarkAsNormal(state.Value);
                    break;
            }
        }

        public void Dispose()
        {
            // Detaches from the context so clicks no longer reach the callback.
            _subscription.Dispose();
        }
    }
}
