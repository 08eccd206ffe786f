/*
 * Defines two underline setting values. ActualFontUnderlineValue carries a fixed true or false.
 * FontUnderlineFromDataValue reads the underline flag from the text style of the node's data and
 * falls back to the chained property when the data gives none. Each has a composite serializer
 * that skips the constructor: the fixed value registers its flag as member 0, and the data-driven
 * one has no members. Equality is by type and, for the fixed value, also by flag.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualFontUnderlineValue
   : IFontUnderlineValue
{
   public ActualFontUnderlineValue(bool isUnderline)
   {
      IsUnderline = isUnderline;
   }

   public bool IsUnderline { get; }

   public override bool Equals(object obj)
   {
      return obj is ActualFontUnderlineValue val
             && IsUnderline == val.IsUnderline;
   }

   public override int GetHashCode()
   {
      return 77384737 + IsUnderline.GetHashCode();
   }

   public TraceableValue<bool> Resolve(
      ISyntaxNodePath path,
      ISyntaxChainedValueResolver<bool> chainedProperty,
      ISyntaxAmbientContext ambientContext,
      ISyntaxCalculationResultCollection calculations)
   {
      // Tagged as static formatting, whereas the data-driven value returns a default-tagged
      // result.
      return TraceableValue.StaticFormatting(IsUnderline);
   }

   public class Serializer
      : CompositeSerializer<ActualFontUnderlineValue>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
         RegisterMember<System.Boolean>(0, nameof(ActualFontUnderlineValue.IsUnderline));
      }
   }
}

public sealed class FontUnderlineFromDataValue
   : IFontUnderlineValue
{
   private static bool ResolveCore(
      ISyntaxNodePath path,
      ISyntaxChainedValueResolver<bool> chainedProperty,
      ISyntaxAmbientContext ambientContext,
      ISyntaxCalculationResultCollection calculations)
   {
      var data       = DataPointer.GetData(path, ambientContext);
      var textStyle  = data?.TextStyleForContent();
      var underline  = textStyle?.IsUnderline;

      // A null at any step (no data, no text style, or no flag set) drops to the chained resolver,
      // so an explicit false from the data still wins over the chain.
      return underline ?? chainedProperty.ResolveValue(ambientContext, calculations);
   }

   public override bool Equals(object obj)
   {
      return obj is FontUnderlineFromDataValue;
   }

   public override int GetHashCode()
   {
      return 1; // reasonable in this case because there's only one value of this type
   }

   public TraceableValue<bool> Resolve(
      ISyntaxNodePath path,
      ISyntaxChainedValueResolver<bool> chainedProperty,
      ISyntaxAmbientContext ambientContext,
      ISyntaxCalculationResultCollection calculations)
   {
      return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations));
   }

   public class Serializer
      : CompositeSerializer<FontUnderlineFromDataValue>
   {
      protected override void Configure()
      {
         SkipConstructor = true;
      }
   }
}
