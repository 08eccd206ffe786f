/*
 * A number format value taken from the node's data. It resolves the data property at the chained
 * property's path. When that text is a single number run, it uses that number's composite format
 * through a ProxyNumberFormat; otherwise it defers to the chained property. All instances compare
 * equal, and the serializer stores no members.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class FromDataNumberFormatValue
   : INumberFormatValue
{
   private static INumberFormat ResolveValueCore(ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<INumberFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
   {
      var data = properties.ResolveValue<Dratanor.Data.Infrastructure.Text, DataProperty>(
         chainedProperty.Path,
         ambientContext, calculations);

      // When IsSingleInline reports a NumberRun, that run's composite format is used; any other
      // data falls through to the chain below.
      if (data.IsSingleInline(out NumberRun? val))
      {
         return new ProxyNumberFormat(val.Number.CompositeFormat);
      }

      return chainedProperty.ResolveValue(ambientContext, calculations);
   }

   public override bool Equals(object obj)
   {
      return obj is FromDataNumberFormatValue;
   }

   public override int GetHashCode()
   {
      return 1; // reasonable in this case because there's only one value of this type
   }

   public TraceableValue<INumberFormat> Resolve(
      ISyntaxNodePath path,
      ISyntaxAmbientContext ambientContext,
      ISyntaxChainedValueResolver<INumberFormat> chainedProperty,
      ISyntaxPropertyCollection properties,
      ISyntaxCalculationResultCollection calculations)
   {
      return TraceableValue.Default(
         ResolveValueCore(ambientContext, chainedProperty, properties, calculations));
   }

   public class Serializer
      : CompositeSerializer<FromDataNumberFormatValue>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
