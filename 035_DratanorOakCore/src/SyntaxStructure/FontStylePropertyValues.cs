/*
 * Two sources for a font style. ActualFontStyleValue returns its stored style as static
 * formatting. FontStyleFromDataValue maps the italic flag in the data's text style to italic or
 * normal, and defers to the chained property when the flag is absent.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualFontStyleValue : IFontStyleValue
{
	public ActualFontStyleValue(FontStyle fontStyle)
	{
		FontStyle = fontStyle;
	}

	public FontStyle FontStyle { get; }

	public override bool Equals(object? obj)
	{
		return obj is ActualFontStyleValue other && FontStyle == other.FontStyle;
	}

	public override int GetHashCode()
	{
		return 798539017 + FontStyle.GetHashCode();
	}

	public TraceableValue<FontStyle> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontStyle> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		// The node, chain and context are not consulted.
		return TraceableValue.StaticFormatting(FontStyle);
	}

	public class Serializer : CompositeSerializer<ActualFontStyleValue>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			// Stored under member id 0, with the property name as the member name.
			RegisterMember<FontStyle>(0U, nameof(FontStyle));
		}
	}
}


public sealed class FontStyleFromDataValue : IFontStyleValue
{
	private static FontStyle ResolveCore(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontStyle> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		TextStyle? style = DataPointer.GetData(path, ambientContext)?.TextStyleForContent();

		// There are three cases: IsItalic true gives Italic, false gives Normal, and null (or no
		// style, or no data) gives the chained value.
		if (style?.IsItalic is not null)
		{
			return style.IsItalic.Value ? FontStyles.Italic : FontStyles.Normal;
		}
		else
		{
			return chainedProperty.ResolveValue(ambientContext, calculations);
		}
	}

	public override bool Equals(object? obj)
	{
		// The class is stateless, so all instances are equal and share hash code 1.
		return obj is FontStyleFromDataValue;
	}

	public override int GetHashCode()
	{
		return 1;
	}

	public TraceableValue<FontStyle> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<FontStyle> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations));
	}

	public class Serializer : CompositeSerializer<FontStyleFromDataValue>
	{
		protected override void Configure()
		{
			// Nothing is registered, as the type has no fields.
			SkipConstructor = true;
		}
	}
}
