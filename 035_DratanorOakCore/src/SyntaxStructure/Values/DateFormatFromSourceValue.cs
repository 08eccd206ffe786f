/*
 * Resolves a date-time format for a property from the data its path points to. If that data is a
 * single inline date-time run, the run's own format is used. Otherwise the chained resolver
 * supplies the value. Either result is wrapped with the origin given at construction, so callers
 * can trace where the value came from.
 */
using Dratanor.Serialization.Composites;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.SyntaxStructure.Values
{
    public sealed class DateFormatFromSourceValue : ISyntaxPropertyValue<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat>
    {
        private readonly PropertyOrigin _origin;

        public DateFormatFromSourceValue(PropertyOrigin origin)
        {
            _origin = origin;
        }

        private Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The null-conditional together with "== true" sends both missing data and data that
            // is not a single inline run down to the chained fallback.
            if (DataPointer.GetData(chainedProperty.Path, ambientContext)?.IsSingleInline(out Dratanor.Data.Infrastructure.DateTimeRun? dateTimeRun) == true)
            {
                return dateTimeRun.DateTime.Format;
            }

            return chainedProperty.ResolveValue(ambientContext, calculations);
        }

        public ITraceableValue<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat> ResolveValue(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
        {
            // The stored origin is attached even when the value came from the chained resolver.
            return new TraceableValue<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat>(ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
        }
    }
}
