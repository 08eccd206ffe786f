/*
 * Immutable pair of a matched calculated value condition and the page object result of the
 * modifier that holds it, built by the calculated value condition observer; a null argument throws
 * ArgumentNullException.
 */
using Dratanor.Oak.Core.Modification.Calculation;

namespace Dratanor.Oak.Core.Processes.Observers
{
    public sealed class CalculatedValueConditionObserverResult<TValue>
    {
        public CalculatedValueConditionObserverResult(CalculatedValueCondition<TValue> condition, IPageObjectResult pageObjectResult)
        {
            Condition = condition ?? throw new System.ArgumentNullException(nameof(condition));
            PageObjectResult = pageObjectResult ?? throw new System.ArgumentNullException(nameof(pageObjectResult));
        }

        public CalculatedValueCondition<TValue> Condition { get; }
        public IPageObjectResult PageObjectResult { get; }
    }
}
