/*
 * Immutable pair of a matched data segment and the page object result of the data modifier it was
 * found in, built by the data segment observer; a null argument throws ArgumentNullException.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Modification.Modifiers;

namespace Dratanor.Oak.Core.Processes.Observers
{
    public sealed class DataSegmentObserverResult<TValue> where TValue : IDataEquatable<TValue>
    {
        public DataSegmentObserverResult(IDataSegment segment, IPageObjectResult pageObjectResult)
        {
            Segment = segment ?? throw new System.ArgumentNullException(nameof(segment));
            PageObjectResult = pageObjectResult ?? throw new System.ArgumentNullException(nameof(pageObjectResult));
        }

        public IPageObjectResult PageObjectResult { get; }

        public IDataSegment Segment { get; }
    }
}
