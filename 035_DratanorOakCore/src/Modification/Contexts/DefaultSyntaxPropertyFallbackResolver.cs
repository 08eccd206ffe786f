/*
 * Supplies built-in default values for syntax properties, choosing each one by comparing the
 * property type argument against a fixed list of property classes. Each branch boxes its default
 * to Object and then casts it to TValue, so the caller's TValue must match the type that branch
 * yields or the cast throws InvalidCastException. A property type not in the list throws
 * NotImplementedException.
 */
using System;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Elements.Primitives;
using Dratanor.Elements.Text;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.OptionProviders;
using Dratanor.Oak.Core.Resources.ResourceItems;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.Modification.Contexts
{
	public sealed class DefaultSyntaxPropertyFallbackResolver : ISyntaxPropertyFallbackResolver
	{
		/// <summary>
		/// TProperty selects the default and TValue is only the cast target. For example,
		/// GetValue&lt;double, FontSizeProperty&gt;() returns 11.0, but GetValue&lt;int,
		/// FontSizeProperty&gt;() throws because a boxed double cannot unbox to int.
		/// </summary>
		public TValue GetValue<TValue, TProperty>()
		{
			// Fills and secondary fills start transparent while the foreground starts black.
			// IconCountProperty boxes an int 5, not a double.
			if (typeof(TProperty) == typeof(FillProperty))
				return (TValue)(Object)Colors.Transparent;
			if (typeof(TProperty) == typeof(ForegroundProperty))
				return (TValue)(Object)Colors.Black;
			if (typeof(TProperty) == typeof(SecondaryFillProperty))
				return (TValue)(Object)Colors.Transparent;
			if (typeof(TProperty) == typeof(IconCountProperty))
				return (TValue)(Object)5;

			// The border colour is a gray of 70 on each channel, but border thickness defaults to
			// 0.0 and BorderVisibilityProperty to false.
			if (typeof(TProperty) == typeof(BorderColorProperty))
				return (TValue)(Object)Color.FromRgb(70, 70, 70);
			if (typeof(TProperty) == typeof(BorderThicknessProperty))
				return (TValue)(Object)0.0;
			if (typeof(TProperty) == typeof(ShapeTypeProperty))
				return (TValue)(Object)ShapeType.RoundedRectangle;
			if (typeof(TProperty) == typeof(PatternProperty))
				return (TValue)(Object)new SolidPattern();
			if (typeof(TProperty) == typeof(ScaleProperty))
				return (TValue)(Object)1.0;
			// Width and height both default to ModableLength.Automatic instead of a fixed size.
			if (typeof(TProperty) == typeof(WidthProperty))
				return (TValue)(Object)ModableLength.Automatic;
			if (typeof(TProperty) == typeof(HeightProperty))
				return (TValue)(Object)ModableLength.Automatic;
			if (typeof(TProperty) == typeof(IconProperty))
				return (TValue)(Object)IconRepository.Default;

			// Typography defaults are a fixed named family at size 11.0, regular weight and normal
			// style, with no strikethrough or underline. Weight and style come from the WPF
			// System.Windows values.
			if (typeof(TProperty) == typeof(FontFamilyProperty))
				return (TValue)(Object)new ImmutableFontFamily("Calibri");
			if (typeof(TProperty) == typeof(FontSizeProperty))
				return (TValue)(Object)11.0;
			if (typeof(TProperty) == typeof(FontWeightProperty))
				return (TValue)(Object)System.Windows.FontWeights.Regular;
			if (typeof(TProperty) == typeof(FontStyleProperty))
				return (TValue)(Object)System.Windows.FontStyles.Normal;
			if (typeof(TProperty) == typeof(FontStrikethroughProperty))
				return (TValue)(Object)false;
			if (typeof(TProperty) == typeof(FontUnderlineProperty))
				return (TValue)(Object)false;

			// Layout starts with a uniform margin of 4.0 and centred alignment on both axes.
			if (typeof(TProperty) == typeof(MarginProperty))
				return (TValue)(Object)new Thickness(4.0);
			if (typeof(TProperty) == typeof(HorizontalAlignmentProperty))
				return (TValue)(Object)HorizontalAlignment.Center;
			if (typeof(TProperty) == typeof(VerticalAlignmentProperty))
				return (TValue)(Object)VerticalAlignment.Center;
			if (typeof(TProperty) == typeof(BorderVisibilityProperty))
				return (TValue)(Object)false;
			if (typeof(TProperty) == typeof(LineProperty))
				return (TValue)(Object)Line.Solid;
			if (typeof(TProperty) == typeof(SkewProperty))
				return (TValue)(Object)5.0;
			if (typeof(TProperty) == typeof(FlatChevronProperty))
				return (TValue)(Object)false;
			if (typeof(TProperty) == typeof(MarkerKindProperty))
				return (TValue)(Object)MarkerKind.None;
			// The adorner line length defaults to positive infinity and its thickness to 2.0.
			if (typeof(TProperty) == typeof(AdornerLineLengthProperty))
				return (TValue)(Object)double.PositiveInfinity;
			if (typeof(TProperty) == typeof(AdornerLineThicknessProperty))
				return (TValue)(Object)2.0;
			// The number format wraps the composite default in a proxy, and dates default to the
			// invariant ISO 8601 format.
			if (typeof(TProperty) == typeof(NumberFormatProperty))
				return (TValue)(Object)new ProxyNumberFormat(Dratanor.Data.NumberFormatting.CompositeNumberFormat.Default);
			if (typeof(TProperty) == typeof(DateFormatProperty))
				return (TValue)(Object)DateTimeInvariantFormat.ISO8601;
			if (typeof(TProperty) == typeof(TextWrappingProperty))
				return (TValue)(Object)TextWrapping.Wrap;
			if (typeof(TProperty) == typeof(BulletStyleProperty))
				return (TValue)(Object)BulletStyle.List1;
			if (typeof(TProperty) == typeof(PositionProperty))
				return (TValue)(Object)Position.Absolute;
			if (typeof(TProperty) == typeof(TickmarkPositionProperty))
				return (TValue)(Object)TickmarkPosition.Outside;
			// IndentProperty and ZOrderProperty both box an int 0, so they must be requested with
			// TValue int.
			if (typeof(TProperty) == typeof(IndentProperty))
				return (TValue)(Object)0;
			if (typeof(TProperty) == typeof(BulletSpacingProperty))
				return (TValue)(Object)16.0;
			if (typeof(TProperty) == typeof(ZOrderProperty))
				return (TValue)(Object)0;
			if (typeof(TProperty) == typeof(RotationProperty))
				return (TValue)(Object)0.0;
			if (typeof(TProperty) == typeof(ImageProperty))
				return (TValue)(Object)ImageResource.Empty;
			if (typeof(TProperty) == typeof(LineThicknessProperty))
				return (TValue)(Object)1.0;
			// DataProperty falls back to the shared empty run and VisibilityProperty to false.
			if (typeof(TProperty) == typeof(DataProperty))
				return (TValue)(Object)Dratanor.Data.Infrastructure.EmptyRun.Default;
			if (typeof(TProperty) == typeof(VisibilityProperty))
				return (TValue)(Object)false;
			if (typeof(TProperty) == typeof(BaselineAlignmentProperty))
				return (TValue)(Object)BaselineAlignment.Baseline;

			// This is the only boolean default in the list that is true.
			if (typeof(TProperty) == typeof(InternalTextClippingProperty))
				return (TValue)(Object)true;

			// Localization falls back to invariant-culture info, so default formatting does not
			// depend on the machine's culture.
			if (typeof(TProperty) == typeof(LocalizationInfoProperty))
				return (TValue)(Object)Dratanor.Data.Localization.LocalizationInfo.FromCulture(System.Globalization.CultureInfo.InvariantCulture);

			// This line is reached for every property type not matched above. A new property class
			// needs its own branch here, or reading its fallback throws.
			throw new NotImplementedException();
		}
	}
}
