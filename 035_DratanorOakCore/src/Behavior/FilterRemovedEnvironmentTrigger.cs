using Dratanor.Events;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.EventArguments;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Processes;
using System;
using System.Linq;
using System.Reactive.Linq;

namespace Dratanor.Oak.Core.Behavior
{
    /// <summary>
    /// A type of environment trigger that triggers when a specific filter is removed from an object.
    /// </summary>
    public sealed class FilterRemovedEnvironmentTrigger : IEnvironmentTrigger
    {
        /// <summary>
        /// The filter to trigger upon removal from the object.
        /// </summary>
        private readonly FilterKey _filterKey;

        /// <summary>
        /// The subscription to the resulting node.
        /// </summary>
        private readonly IDisposable _subscription;

        /// <summary>
        /// The internal source of the <see cref="Triggered"/> event.
        /// </summary>
        private EventSource<IEnvironmentTrigger, EnvironmentEventArgs> _triggered;

        /// <summary>
        /// Initializes a new instance of the <see cref="FilterRemovedEnvironmentTrigger"/> class.
        /// </summary>
        /// <param name="resultInspector">The result inspector that the target object key should be evaluated on.</param>
        /// <param name="pageObjectKey">The key representing the object to find.</param>
        /// <param name="filterKey">The filter key of the grunt filter to react to its removal.</param>
        public FilterRemovedEnvironmentTrigger(IResultInspector resultInspector, PageObjectKey pageObjectKey, FilterKey filterKey)
        {
            _filterKey = filterKey;

            // Checks whether the object is present and the filter can still be found.
            bool HasFilter(IModifiablePageObjectResult r)
            {
                // r only gates whether the object is present. The filter itself is looked up by
                // key through resultInspector, not on r.
                return r != null && resultInspector.FindFilter(_filterKey) != null;
            }

            // Fires whenever the observed object result is null (object gone) or its filter can no
            // longer be found. Every such emission triggers again, not only the first.
            _subscription =
            resultInspector.ObservePageObjectResult<IModifiablePageObjectResult>(pageObjectKey)
                                                 .Where(x => x == null || !HasFilter(x))
                                                 .Subscribe(a => Trigger());
        }

        /// <inheritdoc />
        public IEvent<IEnvironmentTrigger, EnvironmentEventArgs> Triggered => _triggered.Get();

        /// <summary>
        /// Invokes the trigger's <see cref="Triggered"/> event.
        /// </summary>
        private void Trigger()
        {
            // Removal passes true, whereas the selection-based triggers raise with false.
            _triggered.Raise(this, new EnvironmentEventArgs(true));
        }

        /// <inheritdoc />
        public void Dispose()
        {
            _subscription.Dispose();
        }
    }
}
