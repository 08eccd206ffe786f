/*
 * Resets chosen formatting properties of a syntax package to fixed default values. ClearModifier
 * holds one boolean per property group, plus a ModifierCore that supplies the selector. Apply goes
 * through the flags in a fixed order and, for each flag that is true, calls SetProperty with a
 * hard-coded value and carries the returned package forward. Every property is get-only. Each With
 * method builds a copy with one flag replaced, WithModifierCore swaps the core, and Default is
 * built lazily with every flag false. IsDataEqual and the nested Serializer both cover the core
 * and all seventeen flags, so they must stay in step with the constructor and the With methods.
 */
using System;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Meta;
using Dratanor.Library.Serializable.Serialization;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Serialization.Composites;
using Grunt.Chromatics;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Content;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Modification.Modifiers
{
	/// <summary>
	/// A modifier that, rather than applying a style, writes back a fixed default for each property
	/// group whose flag is set, with PropertyOrigin.Modifier as the origin.
	/// </summary>
	public sealed class ClearModifier : IModifier
	{                                               
		/// <summary>
		/// Private, so code outside this class obtains instances through Default, the With methods
		/// or Serializer. The parameter order (core, then the seventeen flags) is repeated
		/// positionally in every With method and in s_default, so reordering here means reordering
		/// every call.
		/// </summary>
		private ClearModifier(ModifierCore modifierCore,
			                 bool fill, bool horizontalAlignment, bool verticalAlignment,
			                 bool fontFace, bool fontSize, bool foregroundColor,
			                 bool fontWeight, bool fontStyle, bool underline, bool strikethrough,
			                 bool borderColor, bool borderThickness, bool borderStyle,
			                 bool numberFormat, bool dateFormat,
			                 bool margin, bool size)
		{
			ModifierCore = modifierCore;
			Fill = fill;
			HorizontalAlignment = horizontalAlignment;
			VerticalAlignment = verticalAlignment;
			FontFace = fontFace;
			FontSize = fontSize;
			ForegroundColor = foregroundColor;
			FontWeight = fontWeight;
			FontStyle = fontStyle;
			Underline = underline;
			Strikethrough = strikethrough;
			BorderColor = borderColor;
			BorderThickness = borderThickness;
			BorderStyle = borderStyle;
			NumberFormat = numberFormat;
			DateFormat = dateFormat;
			Margin = margin;
			Size = size;
		}
	    
		/// <summary>
		/// Shared instance built from s_default on first access, with an empty ModifierKey and
		/// every flag false. Applying it makes no SetProperty call and returns the package it was
		/// given.
		/// </summary>
		public static ClearModifier Default => s_default.Value;
		public ModifierCore ModifierCore { get; }

		/// <summary>
		/// Matches the domains that s_default passes to ModifierCore.Create: cells, graphics and
		/// text.
		/// </summary>
		public FilterDomain AvailableDomains => FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Text;

		public AbstractIcons Icon => AbstractIcons.FilterClear;
			
		/// <summary>
		/// Each flag below decides whether Apply resets the matching property. A false flag leaves
		/// that property of the package as it was.
		/// </summary>
		public bool Fill { get; }
		public bool HorizontalAlignment { get; }
		public bool VerticalAlignment { get; }
		public bool FontFace { get; }
		public bool FontSize { get; }
		public bool ForegroundColor { get; }
		public bool FontWeight { get; }
		public bool FontStyle { get; }
		public bool Underline { get; }
		public bool Strikethrough { get; }
		public bool BorderColor { get; }
		public bool BorderThickness { get; }
		public bool BorderStyle { get; }
		public bool NumberFormat { get; }
		public bool DateFormat { get; }
		public bool Margin { get; }
		public bool Size { get; }

		/// <summary>
		/// Each SetProperty result replaces package, so later resets are applied on top of earlier
		/// ones. The returned package holds every reset whose flag is true.
		/// </summary>
		public ISyntaxPackage Apply(ISyntaxPackage package)
		{
			var modifierContext = new ModifierContextOwner(ModifierCore.Key);
			// Every reset below except the border ones targets this selector, directly or combined
			// with another selector.
			var selector = ModifierCore.GetSelector();
			                                      
			if(Fill)
			{
				package = package.SetProperty<FillProperty, Color>(
					Colors.Transparent,
				    selector, PropertyOrigin.Modifier);
			}  
			
			// Alignment is reset per content kind instead of with one value. Paragraphs and text
			// runs go left, number and date-time runs go right, and graphics mode is centered.
			// Each is done with AllSelector pairing the modifier's selector with the kind-specific
			// selector. The five calls run in this order, so if two targets overlap, the later
			// call is the one applied last.
			if(HorizontalAlignment)
			{
				package = package.SetProperty<HorizontalAlignmentProperty, Dratanor.Elements.Primitives.HorizontalAlignment>( 
				    Dratanor.Elements.Primitives.HorizontalAlignment.Left, new AllSelector(selector, new ParagraphSelector()), PropertyOrigin.Modifier);

				package = package.SetProperty<HorizontalAlignmentProperty, Dratanor.Elements.Primitives.HorizontalAlignment>(
				    Dratanor.Elements.Primitives.HorizontalAlignment.Right, new AllSelector(selector, new SingleRunSelector<NumberRun>()), PropertyOrigin.Modifier);

				package = package.SetProperty<HorizontalAlignmentProperty, Dratanor.Elements.Primitives.HorizontalAlignment>(
				    Dratanor.Elements.Primitives.HorizontalAlignment.Right, new AllSelector(selector, new SingleRunSelector<DateTimeRun>()), PropertyOrigin.Modifier);

				package = package.SetProperty<HorizontalAlignmentProperty, Dratanor.Elements.Primitives.HorizontalAlignment>(
				    Dratanor.Elements.Primitives.HorizontalAlignment.Left, new AllSelector(selector, new SingleRunSelector<TextRun>()), PropertyOrigin.Modifier);

				package = package.SetProperty<HorizontalAlignmentProperty, Dratanor.Elements.Primitives.HorizontalAlignment>(
				    Dratanor.Elements.Primitives.HorizontalAlignment.Center, new AllSelector(selector, new GraphicsModeSelector()), PropertyOrigin.Modifier);
			}
			
			// Vertical alignment has a single default, Center, for everything the selector
			// matches.
			if(VerticalAlignment)
			{
				package = package.SetProperty<VerticalAlignmentProperty, Dratanor.Elements.Primitives.VerticalAlignment>(Dratanor.Elements.Primitives.VerticalAlignment.Center, selector, PropertyOrigin.Modifier);
			}   
			        
			// The font face is not set to a concrete family. The value carries
			// FontFamilyKey.ResolveFromPresentation, and the origin is packed into
			// FontFamilyPropertyValue, not passed separately.
			if(FontFace)
			{
				var value = new FontFamilyPropertyValue(FontFamilyKey.ResolveFromPresentation, PropertyOrigin.Modifier);
				// This overload takes a ThemeFontNotificationTrace in the place where the other
				// calls pass PropertyOrigin.Modifier.
				var notificationTrace = new ThemeFontNotificationTrace();

				package = package.SetProperty<FontFamilyProperty, ImmutableFontFamily>(value, selector, notificationTrace);
			} 
			
			// Resets the size to the literal 11. The unit is whatever FontSizeProperty uses.
			if(FontSize)
			{
				package = package.SetProperty<FontSizeProperty, double>(11, selector, PropertyOrigin.Modifier);
			}
			                                
			// Resets the text colour to black, whatever colour the theme uses.
			if(ForegroundColor)
			{
				package = package.SetProperty<ForegroundProperty, Color>(Colors.Black, selector, PropertyOrigin.Modifier);
			}             
			
			// Weight and style are reset separately, so clearing bold does not clear italic, and
			// the reverse.
			if(FontWeight)
			{
				package = package.SetProperty<FontWeightProperty, FontWeight>(FontWeights.Normal, selector, PropertyOrigin.Modifier);
			}
			
			if(FontStyle)
			{
				package = package.SetProperty<FontStyleProperty, FontStyle>(FontStyles.Normal, selector, PropertyOrigin.Modifier);
			}
			
			// Underline and strikethrough are cleared by writing false, not by removing the
			// property.
			if(Underline)
			{
				package = package.SetProperty<FontUnderlineProperty, bool>(false, selector, PropertyOrigin.Modifier);
			}	
			
			if(Strikethrough)
			{
				package = package.SetProperty<FontStrikethroughProperty, bool>(false, selector, PropertyOrigin.Modifier);
			}      
			                                
			                                
			//these are set on 'any'
			AnySelector? borderSelector = null;
			// Built at most once per Apply call. The first caller assigns the AnySelector to
			// borderSelector, and later callers reuse it through the ?? check. If none of the
			// three border flags is set, it is never created. It covers the west, north, east and
			// south cell selectors built from the modifier's selector.
			AnySelector GetBorderSelector() => borderSelector ?? (borderSelector = AnySelector.Create([
				new WestCellSelector(selector),
				new NorthCellSelector(selector),
				new EastCellSelector(selector),
			    new SouthCellSelector(selector)]));
			
			// Border colour resets to the grey RGB(70, 70, 70), not to black or transparent.
			if(BorderColor)
			{                                                                           
				package = package.SetProperty<BorderColorProperty, Color>(Color.FromRgb(70, 70, 70), GetBorderSelector(), PropertyOrigin.Modifier);
			}
			
			// With BorderColor, BorderThickness and BorderStyle all true, the three calls share
			// one cached selector from GetBorderSelector.
			if(BorderThickness)
			{
				package = package.SetProperty<BorderThicknessProperty, double>(1, GetBorderSelector(), PropertyOrigin.Modifier);
			}

			if(BorderStyle)
			{
				package = package.SetProperty<BorderLineStyleProperty, BorderLineStyle>(BorderLineStyle.Solid, GetBorderSelector(), PropertyOrigin.Modifier);
			}
			
			// Wraps CompositeNumberFormat.Default in a ProxyNumberFormat before storing it as the
			// INumberFormat value.
			if(NumberFormat)
			{
				package = package.SetProperty<NumberFormatProperty, INumberFormat>(new ProxyNumberFormat(CompositeNumberFormat.Default), selector, PropertyOrigin.Modifier);
			}
			
			// Dates reset to DateTimeInvariantFormat.ISO8601.
			if(DateFormat)
			{
				package = package.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(DateTimeInvariantFormat.ISO8601, selector, PropertyOrigin.Modifier);
			}

			// Thickness(4) is the margin default that the Margin flag restores.
			if(Margin)
			{
				package = package.SetProperty<MarginProperty, Thickness>(new Thickness(4), selector, PropertyOrigin.Modifier);
			}
			                                                  
			// One flag resets both dimensions: width and height are both set to
			// ModableLength.Automatic.
			if(Size)
			{
				package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.Automatic, selector, PropertyOrigin.Modifier);
				package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.Automatic, selector, PropertyOrigin.Modifier);
			}
			                                     
			return package;
		}

		/// <summary>
		/// Compares by data rather than identity. The same reference short-circuits to true, and
		/// any other IModifier type gives false. AvailableDomains and Icon are constant for this
		/// type, so they are not compared.
		/// </summary>
		public bool IsDataEqual(IModifier other)
		{
			if(ReferenceEquals(this, other))
			{
				return true;
			}
			if(other is not ClearModifier modifier)
			{
				return false;
			}

			// ModifierCore is compared through its own IsDataEqual, then every flag by value. Two
			// instances that differ in a single flag are unequal.
			return ModifierCore.IsDataEqual(modifier.ModifierCore)
			       && Fill == modifier.Fill
			       && HorizontalAlignment == modifier.HorizontalAlignment
			       && VerticalAlignment == modifier.VerticalAlignment
			       && FontFace == modifier.FontFace
			       && FontSize == modifier.FontSize
			       && ForegroundColor == modifier.ForegroundColor
			       && FontWeight == modifier.FontWeight
			       && FontStyle == modifier.FontStyle
			       && Underline == modifier.Underline
			       && Strikethrough == modifier.Strikethrough
			       && BorderColor == modifier.BorderColor
			       && BorderThickness == modifier.BorderThickness
			       && BorderStyle == modifier.BorderStyle
			       && NumberFormat == modifier.NumberFormat
			       && DateFormat == modifier.DateFormat
			       && Margin == modifier.Margin
			       && Size == modifier.Size;
		}

		/// <summary>
		/// The With methods return a new instance with one flag replaced and everything else,
		/// ModifierCore included, copied from this instance. The instance they are called on is not
		/// changed.
		/// </summary>
		public ClearModifier WithClearBorderColor(bool borderColor)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    borderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		/// <summary>
		/// borderStyle is the third of the border arguments because the constructor order is color,
		/// thickness, style.
		/// </summary>
		public ClearModifier WithClearBorderStyle(bool borderStyle)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, borderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearBorderThickness(bool borderThickness)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, borderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearDateFormat(bool dateFormat)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, dateFormat, Margin, Size);
		}

		/// <summary>
		/// The parameter named Fill hides the property. Inside this method, Fill in the constructor
		/// call refers to the argument, which is what puts the new value in the fill position.
		/// </summary>
		public ClearModifier WithClearFill(bool Fill)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearFontFace(bool fontFace)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, fontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearFontSize(bool fontSize)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, fontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearFontStyle(bool fontStyle)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, fontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearFontWeight(bool fontWeight)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, fontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearForegroundColor(bool foregroundColor)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				foregroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearHorizontalAlignment(bool horizontalAlignment)
		{
			return new ClearModifier(ModifierCore, Fill, horizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearMargin(bool margin)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, margin, Size);
		}

		public ClearModifier WithClearNumberFormat(bool numberFormat)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, numberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearSize(bool size)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, size);
		}

		public ClearModifier WithClearStrikethrough(bool strikethrough)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearUnderline(bool underline)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		public ClearModifier WithClearVerticalAlignment(bool verticalAlignment)
		{
			return new ClearModifier(ModifierCore, Fill, HorizontalAlignment, verticalAlignment, FontFace, FontSize,
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		/// <summary>
		/// The only copy method that changes the core. The return type is IModifier rather than
		/// ClearModifier, but the object built is a ClearModifier with the same seventeen flags.
		/// </summary>
		public IModifier WithModifierCore(ModifierCore modifierCore)
		{                                                                                                      
			return new ClearModifier(modifierCore, Fill, HorizontalAlignment, VerticalAlignment, FontFace, FontSize, 
				ForegroundColor, FontWeight, FontStyle, Underline, Strikethrough,
			    BorderColor, BorderThickness, BorderStyle, NumberFormat, DateFormat, Margin, Size);
		}

		/// <summary>
		/// Lazy&lt;T&gt; defers construction until Default is first read, and then hands back the
		/// same instance. The seventeen false literals follow the constructor order after the core.
		/// </summary>
		private static Lazy<ClearModifier> s_default = new Lazy<ClearModifier>(
		                                () => new ClearModifier(ModifierCore.Create(ModifierKey.Empty,
			                                FilterDomain.Cells | FilterDomain.Graphics | FilterDomain.Text), false,
			                                false, false,
			                                false, false, false,
			                                false, false, false,
			                                false, false, false,
			                                false, false, false, false, false));

		/// <summary>
		/// Serializes ModifierCore and the seventeen flags under fixed numeric ids. A new flag
		/// needs a registration here, alongside the constructor, IsDataEqual and the With methods.
		/// </summary>
		public sealed class Serializer : CompositeSerializer<ClearModifier>
		{
			protected override void Configure()
			{
				SkipConstructor = true;
				// Ids 0 through 17 follow the constructor's parameter order, with ModifierCore as
				// 0. Each registration names its member through nameof, so renaming a property
				// keeps the registration in step.
				RegisterMember<ModifierCore>(0, nameof(ModifierCore));
				RegisterMember<bool>(1, nameof(Fill));
				RegisterMember<bool>(2, nameof(HorizontalAlignment));
				RegisterMember<bool>(3, nameof(VerticalAlignment));
				RegisterMember<bool>(4, nameof(FontFace));
				RegisterMember<bool>(5, nameof(FontSize));
				RegisterMember<bool>(6, nameof(ForegroundColor));
				RegisterMember<bool>(7, nameof(FontWeight));
				RegisterMember<bool>(8, nameof(FontStyle));
				RegisterMember<bool>(9, nameof(Underline));
				RegisterMember<bool>(10, nameof(Strikethrough));
				RegisterMember<bool>(11, nameof(BorderColor));
				RegisterMember<bool>(12, nameof(BorderThickness));
				RegisterMember<bool>(13, nameof(BorderStyle));
				RegisterMember<bool>(14, nameof(NumberFormat));
				RegisterMember<bool>(15, nameof(DateFormat));
				RegisterMember<bool>(16, nameof(Margin));
				RegisterMember<bool>(17, nameof(Size));
			}
		}
	}
}
