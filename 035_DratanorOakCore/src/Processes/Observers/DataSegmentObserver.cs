/*
 * Watches a pipeline target's project results for one data segment, picked by segment key, inside
 * the data modifier with a given modifier key, and reports each change through a callback. It
 * parses the target's current result into LastResult and then subscribes. On each Handle it parses
 * again, stores the result and calls back, while the stored first value is sent only when
 * CallbackWithLastResult is called. Dispose unsubscribes only once.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Processes.Observers
{
    public sealed class DataSegmentObserver<TValue> : IResultHandler<ProjectResult>, IDisposable where TValue : IDataEquatable<TValue>
    {
        private readonly Action<Maybe<DataSegmentObserverResult<TValue>>> _callback;
        private readonly ModifierKey _modifierKey;
        private readonly DataSegmentKey _segmentKey;
        private readonly IPipelineTarget<ProjectResult> _target;

        public DataSegmentObserver(IPipelineTarget<ProjectResult> target, DataSegmentKey segmentKey, ModifierKey modifierKey, Action<Maybe<DataSegmentObserverResult<TValue>>> callback)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));
            _segmentKey = segmentKey;
            _modifierKey = modifierKey;
            // The callback is not called during construction; the parsed value waits in
            // LastResult.
            this.LastResult = this.ParseResult(target.LastResult);
            _target.Subscribe(this);
        }

        public Maybe<DataSegmentObserverResult<TValue>> LastResult { get; private set; }

        private Maybe<DataSegmentObserverResult<TValue>> ParseResult(ProjectResult projectResult)
        {
            Maybe<ModifierResult> modifierResult = projectResult.FindModifierResult(_modifierKey);
            if (!modifierResult.HasValue)
            {
                return Maybe<DataSegmentObserverResult<TValue>>.Empty;
            }

            // Only a DataModifier carries segments, so any other modifier kind gives an empty
            // result.
            if (!(modifierResult.Value.Modifier is DataModifier dataModifier))
            {
                return Maybe<DataSegmentObserverResult<TValue>>.Empty;
            }

            foreach (IDataSegment dataSegment in dataModifier.Segments)
            {
                // Each segment is cast to IKeySource<DataSegmentKey> to read its key, and a
                // segment that does not implement it makes the cast throw InvalidCastException;
                // the first match wins.
                if (((IKeySource<DataSegmentKey>)dataSegment).Key == _segmentKey)
                {
                    return new DataSegmentObserverResult<TValue>(dataSegment, modifierResult.Value.PageObjectResult);
                }
            }

            return Maybe<DataSegmentObserverResult<TValue>>.Empty;
        }

        public void CallbackWithLastResult()
        {
            _callback(this.LastResult);
        }

        public void Dispose()
        {
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _target.Unsubscribe(this);
        }

        public void Handle(ProjectResult result)
        {
            // Empty results are passed on as well, so the callback learns when the modifier or the
            // segment is gone.
            Maybe<DataSegmentObserverResult<TValue>> nextResult = this.ParseResult(result);
            this.LastResult = nextResult;
            _callback(nextResult);
        }

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
    }
}
