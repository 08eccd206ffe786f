/*
 * Replaces the inherited number format with a fixed composite format given at construction.
 * ResolveValue ignores the chained resolver and the other inputs, wraps the stored format in a new
 * ProxyNumberFormat and pairs it with the origin as a traceable value. ProxyNumberFormat is the
 * wrapper BlendedNumberFormatValue looks for when deciding whether to blend.
 */
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
  public sealed class CompositeNumberFormatValue : ISyntaxPropertyValue<INumberFormat>
  {
    private readonly ICompositeNumberFormat _compositeNumberFormat;
    private readonly PropertyOrigin _origin;

    public CompositeNumberFormatValue(ICompositeNumberFormat compositeNumberFormat, PropertyOrigin origin)
    {
      _compositeNumberFormat = compositeNumberFormat;
      _origin = origin;
    }

    private INumberFormat ResolveValueCore(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations) =>
      new ProxyNumberFormat(_compositeNumberFormat);

    public ITraceableValue<INumberFormat> ResolveValue(ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations) =>
      new TraceableValue<INumberFormat>(
        ResolveValueCore(ambientContext, chainedProperty, properties, calculations), _origin);
  }
}
