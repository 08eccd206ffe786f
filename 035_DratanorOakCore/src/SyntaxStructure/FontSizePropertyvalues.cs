/*
 * Two sources for a font size. ActualFontSizeValue returns its stored size as static formatting.
 * FontSizeFromDataValue takes the size from the text style of the data bound to the node, or from
 * the chained property when the data sets none.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualFontSizeValue : IFontSizeValue
{
	public ActualFontSizeValue(double fontSize)
	{
		FontSize = fontSize;
	}

	public double FontSize { get; }

	public override bool Equals(object? obj)
	{
		return obj is ActualFontSizeValue other && FontSize == other.FontSize;
	}

	public override int GetHashCode()
	{
		return 798539017 + FontSize.GetHashCode();
	}

	public TraceableValue<double> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		// The path, chain and context are ignored, so the stored size is the whole answer.
		return TraceableValue.StaticFormatting(FontSize);
	}

	public class Serializer : CompositeSerializer<ActualFontSizeValue>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<double>(0U, "FontSize");
		}
	}
}


public sealed class FontSizeFromDataValue : IFontSizeValue
{
	private static double ResolveCore(ISyntaxNodePath path, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		// A null style covers an unresolved pointer, missing text and a missing style alike, and
		// every one of these leads to the chained value.
		TextStyle? style = DataPointer.GetData(path, ambientContext)?.TextStyleForContent();

		if (style?.FontSize is not null)
		{
			return style.FontSize.Value;
		}
		else
		{
			return chainedProperty.ResolveValue(ambientContext, calculations);
		}
	}

	public override bool Equals(object? obj)
	{
		// The class holds no state, so every instance is equal to every other and all of them
		// share hash code 1.
		return obj is FontSizeFromDataValue;
	}

	public override int GetHashCode()
	{
		return 1;
	}
	
	public TraceableValue<double> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<double> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations));
	}

	public class Serializer : CompositeSerializer<FontSizeFromDataValue>
	{
		protected override void Configure()
		{
			// No members are registered because there is no state to store.
			SkipConstructor = true;
		}
	}
}
