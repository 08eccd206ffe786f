/*
 * Keeps two selection managers in step in one direction. When the source selection changes, the
 * source's selections of the given type are transformed and selected alone in the target. When the
 * target changes for any other reason, the source selection is cleared. The two suspenders keep
 * each handler from reacting to the change the other handler causes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dratanor.Events;
using Dratanor.Library.Optimization;
using Dratanor.SelectionSystem;

namespace Dratanor.Oak.UI.ViewModels
{
    public sealed class SelectionManagerOneWayBinding<TSourceSelection> where TSourceSelection : class, ISelectionNode
    {
        private readonly ISelectionManager _source;
        private readonly ISelectionManager _target;
        private readonly Func<IEnumerable<TSourceSelection>, IEnumerable<ISelectionNode>> _transformer;
        private readonly SuspendService _sourceSuspender = new SuspendService();
        private readonly SuspendService _targetSuspender = new SuspendService();
        private EventListener _listener;

        public SelectionManagerOneWayBinding(ISelectionManager source, ISelectionManager target,
                                             Func<IEnumerable<TSourceSelection>, IEnumerable<ISelectionNode>> transformer)
        {
            _source = source ?? throw new ArgumentNullException(nameof(source));
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _transformer = transformer ?? throw new ArgumentNullException(nameof(transformer));

            // Weak subscriptions, so this binding does not keep either manager alive.
            _listener.SubscribeWeak<ISelectionManager, EventArgs>(_source.SelectionChanged, SourceOnChanged);
            _listener.SubscribeWeak<ISelectionManager, EventArgs>(_target.SelectionChanged, TargetOnChanged);
        }

        private void SourceOnChanged(ISelectionManager sender, EventArgs args)
        {
            if (_sourceSuspender.IsSuspended)
            {
                return;
            }
            var selections = _source.Get<TSourceSelection>();
            var targetSelections = _transformer(selections);
            var targetIList = targetSelections as IList<ISelectionNode> ?? targetSelections.ToList();
            // An empty transform result leaves the target's current selection as it is.
            if (!targetIList.Any())
            {
                return;
            }
            // Suspending the target keeps TargetOnChanged from running for this change, which
            // would otherwise clear the source that was just read.
            using (_targetSuspender.Suspend())
            {
                _target.SelectOnly(targetIList);
            }
        }

        private void TargetOnChanged(ISelectionManager sender, EventArgs args)
        {
            if (_targetSuspender.IsSuspended)
            {
                return;
            }
            // Suspending the source keeps SourceOnChanged from reacting to this deselect and
            // writing back into the target.
            using (_sourceSuspender.Suspend())
            {
                _source.Deselect();
            }
        }
    }
}
