/*
 * A number format value that yields a ForceDateNumberFormat built from its stored date format,
 * ignoring the node, the context and the chain.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Serialization;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed record ForceDateNumberFormatValue(DateTimeInvariantFormat DateFormat)
   : INumberFormatValue
{
   public TraceableValue<INumberFormat> Resolve(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxChainedValueResolver<INumberFormat> chainedProperty, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
   {
      // There is no fallback to the chained property; each call creates a new format object tagged
      // as a default value.
      return TraceableValue.Default<INumberFormat>(new ForceDateNumberFormat(DateFormat));
   }

   public class Serializer
      : Dratanor.Serialization.Composites.CompositeSerializer<ForceDateNumberFormatValue>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
         // Member 0 is the record's DateFormat; with the constructor skipped, this registration is
         // what restores it.
         RegisterMember<Dratanor.Data.Infrastructure.Primitives.DateTimeInvariantFormat>(0, nameof(ForceDateNumberFormatValue.DateFormat));
      }
   }
}
