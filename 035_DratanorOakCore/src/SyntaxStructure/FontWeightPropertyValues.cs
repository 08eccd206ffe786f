/*
 * Two sources for a font weight. ActualFontWeightValue returns its stored weight as static
 * formatting. FontWeightFromDataValue maps the bold flag in the data's text style to a bold or
 * normal weight, and defers to the chained property when the flag is absent.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualFontWeightValue : IFontWeightValue
{
	public ActualFontWeightValue(FontWeight fontWeight)
	{
		FontWeight = fontWeight;
	}

	public FontWeight FontWeight { get; }

	public override bool Equals(object? obj)
	{
		return obj is ActualFontWeightValue other && FontWeight == other.FontWeight;
	}

	public override int GetHashCode()
	{
		return 798539017 + FontWeight.GetHashCode();
	}

	public TraceableValue<FontWeight> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontWeight> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		// The node, chain and calculations are not consulted.
		return TraceableValue.StaticFormatting(FontWeight);
	}

	public class Serializer : CompositeSerializer<ActualFontWeightValue>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Stored under member id 0 and named after the property.
			RegisterMember<FontWeight>(0U, nameof(FontWeight));
		}
	}
}


public sealed class FontWeightFromDataValue : IFontWeightValue
{
	private static FontWeight ResolveCore(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontWeight> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		TextStyle? style = DataPointer.GetData(path, ambientContext)?.TextStyleForContent();

		// IsBold true gives Bold and false gives Normal. A null flag, a missing style or
		// unresolved data gives the chained value, so false is an explicit override and not a
		// fallback.
		if (style?.IsBold is not null)
		{
			return style.IsBold.Value ? FontWeights.Bold : FontWeights.Normal;
		}
		else
		{
			return chainedProperty.ResolveValue(ambientContext, calculations);
		}
	}

	public override bool Equals(object? obj)
	{
		// The class is stateless, so every instance equals every other and all of them share hash
		// code 1.
		return obj is FontWeightFromDataValue;
	}

	public override int GetHashCode()
	{
		return 1;
	}

	public TraceableValue<FontWeight> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontWeight> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations));
	}

	public class Serializer : CompositeSerializer<FontWeightFromDataValue>
	{
		protected override void Configure()
		{
			// No members are registered, since the type has no fields to store.
			SkipConstructor = true;
		}
	}
}
