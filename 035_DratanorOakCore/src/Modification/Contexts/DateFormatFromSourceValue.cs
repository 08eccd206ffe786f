/*
 * Takes a date format from the data itself when possible. The data at the chained property's path
 * is looked up in the ambient context, and if it is a DateTimeRun, the format of its DateTime is
 * used. For missing data or any other kind of run, the format resolved through the chained
 * resolver is used instead. ResolveValue pairs the result with the origin given at construction.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public sealed class DateFormatFromSourceValue : ISyntaxPropertyValue<DateTimeInvariantFormat>
  {
    private readonly PropertyOrigin _origin;

    public DateFormatFromSourceValue(PropertyOrigin origin)
    {
      _origin = origin;
    }

    private DateTimeInvariantFormat ResolveValueCore(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<DateTimeInvariantFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
    {

      var foundDataRun = DataPointer.GetData(chainedProperty.Path, ambientContext);
      
      if(foundDataRun.HasValue && foundDataRun.Value is Data.Infrastructure.DateTimeRun dtRun)
      {
        return dtRun.DateTime.Format;
      }

      return chainedProperty.ResolveValue(ambientContext, calculations);
    }

    public ITraceableValue<DateTimeInvariantFormat> ResolveValue(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<DateTimeInvariantFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations) =>
      new TraceableValue<DateTimeInvariantFormat>(
        ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
  }
}
