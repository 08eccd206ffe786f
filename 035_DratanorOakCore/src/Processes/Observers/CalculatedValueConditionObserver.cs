/*
 * Watches a pipeline target's project results for one condition, picked by key, on the calculated
 * value of the modifier with a given modifier key, and reports each change through a callback. The
 * constructor parses the target's current result into LastResult and then subscribes, so the first
 * value is stored but not sent; CallbackWithLastResult pushes it when the caller asks. Each Handle
 * call parses the new result again, stores it and invokes the callback. Dispose unsubscribes only
 * once.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Calculation;
using Dratanor.Oak.Core.Modification.Modifiers;
using System;

namespace Dratanor.Oak.Core.Processes.Observers
{
    public sealed class CalculatedValueConditionObserver<TValue> : IResultHandler<ProjectResult>, IDisposable
    {
        private readonly Action<Maybe<CalculatedValueConditionObserverResult<TValue>>> _callback;
        private readonly CalculatedValueConditionKey _key;
        private readonly ModifierKey _modifierKey;
        private readonly IPipelineTarget<ProjectResult> _target;

        public CalculatedValueConditionObserver(IPipelineTarget<ProjectResult> target, CalculatedValueConditionKey key, ModifierKey modifierKey, Action<Maybe<CalculatedValueConditionObserverResult<TValue>>> callback)
        {
            _target = target ?? throw new ArgumentNullException(nameof(target));
            _callback = callback ?? throw new ArgumentNullException(nameof(callback));
            _key = key;
            _modifierKey = modifierKey;
            // Parsed before Subscribe, so LastResult already holds a value when the first Handle
            // call can arrive; the callback is not invoked here.
            this.LastResult = this.ParseResult(target.LastResult);
            _target.Subscribe(this);
        }

        public Maybe<CalculatedValueConditionObserverResult<TValue>> LastResult { get; private set; }

        private Maybe<CalculatedValueConditionObserverResult<TValue>> ParseResult(ProjectResult projectResult)
        {
            Maybe<ModifierResult> modifierResult = projectResult.FindModifierResult(_modifierKey);
            if (!modifierResult.HasValue)
            {
                return Maybe<CalculatedValueConditionObserverResult<TValue>>.Empty;
            }

            // A modifier that is not a calculated value producer for TValue fails this test and
            // gives the same empty result as a missing modifier.
            if (!(modifierResult.Value.Modifier is ICalculatedValueProducer<TValue> calculatedValueProducer))
            {
                return Maybe<CalculatedValueConditionObserverResult<TValue>>.Empty;
            }

            // The first condition with a matching key wins and is paired with the modifier
            // result's page object result; no match gives an empty result.
            foreach (CalculatedValueCondition<TValue> condition in calculatedValueProducer.CalculatedValue.Conditions)
            {
                if (condition.Key == _key)
                {
                    return new CalculatedValueConditionObserverResult<TValue>(condition, modifierResult.Value.PageObjectResult);
                }
            }

            return Maybe<CalculatedValueConditionObserverResult<TValue>>.Empty;
        }

        public void CallbackWithLastResult()
        {
            _callback(this.LastResult);
        }

        public void Dispose()
        {
            // When the flag reports that it was already set, the call returns without
            // unsubscribing a second time.
            if (_isDisposed.CompareExchangeTo(true))
            {
                return;
            }

            _target.Unsubscribe(this);
        }

        public void Handle(ProjectResult result)
        {
            // LastResult is stored before the callback runs, so a callback that reads LastResult
            // sees this result, including an empty one.
            Maybe<CalculatedValueConditionObserverResult<TValue>> nextResult = this.ParseResult(result);
            this.LastResult = nextResult;
            _callback(nextResult);
        }

        private readonly InterlockedBoolean _isDisposed = new InterlockedBoolean(false);
    }
}
