/*
 * Two ways to give text a font color. ActualFontColorValue holds a fixed color pointer, resolves
 * it through ColorPointerResolver and marks the result as static formatting.
 * FontColorFromDataValue reads the foreground color from the text style of the data bound to the
 * node. It switches to the high-contrast resolver when that color asks for it, and falls back to
 * the chained property when the data gives no color. Each class has a nested serializer that
 * registers its stored members by id.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Theming;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.SyntaxStructure;

public sealed class ActualFontColorValue : IFontColorValue
{
	public ActualFontColorValue(IColorPointer color)
	{
		FontColor = color;
	}

	public IColorPointer FontColor { get; }

	private static Color ResolveColor(IColorPointer pointer, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		return ColorPointerResolver.Resolve(pointer, ambientContext, chainedProperty, properties, calculations);
	}

	public override bool Equals(object? obj)
	{
		return obj is ActualFontColorValue other && FontColor.Equals(other.FontColor);
	}

	public override int GetHashCode()
	{
		return 596547017 + FontColor.GetHashCode();
	}

	public TraceableValue<Color> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		// The node path is not consulted, so the color depends only on the pointer and the
		// resolution context.
		return TraceableValue.StaticFormatting(ResolveColor(FontColor, chainedProperty, ambientContext, properties, calculations));
	}

	public bool Validate(ISyntaxAmbientContext ambientContext)
	{
		return ColorPointerResolver.Validate(FontColor, ambientContext);
	}

	public class Serializer : CompositeSerializer<ActualFontColorValue>
	{
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<IColorPointer>(0U, "FontColor");
		}
	}
}


public sealed class FontColorFromDataValue : IFontColorValue
{
	/// <summary>
	/// When true, a plain black foreground from the data is treated as if it were flagged high
	/// contrast.
	/// </summary>
	private readonly bool _blackIsHighContrast;

	public FontColorFromDataValue(bool blackIsHighContrast)
	{
		_blackIsHighContrast = blackIsHighContrast;
	}

	private Color ResolveCore(ISyntaxNodePath path, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxCalculationResultCollection calculations, ISyntaxPropertyCollection properties)
	{
		// The style is null when no pointer resolves, when the pointer yields no text, or when the
		// text has no style; each of these falls back to the chained property below.
		TextStyle? style = DataPointer.GetData(path, ambientContext)?.TextStyleForContent();

		if (style?.ForegroundColor is not null)
		{
			// Example: with the flag set, a black foreground that is not marked high contrast
			// still takes the high-contrast branch; with the flag clear, it is returned as plain
			// black.
			bool forceHighContrast = _blackIsHighContrast && style.ForegroundColor.Value.Color.Equals(Colors.Black);

			if (style.ForegroundColor.Value.IsHighContrast || forceHighContrast)
			{
				return HighContrastValueResolver.ResolveValue(ambientContext, chainedProperty, properties, calculations);
			}
			else
			{
				return style.ForegroundColor.Value.Color;
			}
		}
		else
		{
			return chainedProperty.ResolveValue(ambientContext, calculations);
		}
	}

	public override bool Equals(object? obj)
	{
		return obj is FontColorFromDataValue;
	}

	public override int GetHashCode()
	{
		return 1;
	}

	public TraceableValue<Color> Resolve(ISyntaxNodePath path, ISyntaxChainedValueResolver<Color> chainedProperty, ISyntaxAmbientContext ambientContext, ISyntaxPropertyCollection properties, ISyntaxCalculationResultCollection calculations)
	{
		return TraceableValue.Default(ResolveCore(path, chainedProperty, ambientContext, calculations, properties));
	}

	public bool Validate(ISyntaxAmbientContext ambientContext)
	{
		// Always valid, because missing data is handled at resolve time by the chained fallback.
		return true;
	}

	public class Serializer : CompositeSerializer<FontColorFromDataValue>
	{
		/// <summary>
		/// The black flag is stored at member id 0; data saved without it loads the flag as false.
		/// </summary>
		protected override void Configure()
		{
			SkipConstructor = true;
			RegisterMember<bool>(0U, "_blackIsHighContrast");
		}
	}
}
