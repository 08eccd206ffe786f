/*
 * Builds the syntax package that renders an agenda page object, then layers the master's static
 * style on top of it. The builder first gets the font, color-scheme, color and resource resolvers
 * in its ambient context. Page-object defaults and agenda-specific defaults are set next. The
 * master design then generates the syntax tree and applies its own properties. After the package
 * is built, each static customization stack is folded onto it through SetProperty, which returns
 * the package that the next step uses.
 */
using System;
using System.Linq;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.Localization;
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.Processes;

public static class AgendaObjectProcessor
{
    /// <summary>
    /// The steps run in a fixed order: resolvers, then defaults, then the design's tree and
    /// properties, then the built package, then the static style. Static style is applied to the
    /// finished package rather than to the builder, so it is set after everything the design and
    /// the defaults put in place. Any of the three resolvers may be null; they are passed to the
    /// builder as given.
    /// </summary>
    public static ISyntaxPackage CreateSyntaxPackage(IAgendaPageObject source, IAgendaStructureResult structureResult, ResourceCollection resources, ISyntaxExternalReferenceResolver<FontFamilyKey, Library.Serializable.Typography.ImmutableFontFamily>? fontResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme>? colorSchemeResolver, ISyntaxExternalReferenceResolver<IExternalColorPointer, Color>? colorResolver)
    {
        var builder = new SyntaxPackageBuilder();
        // Each resolver is registered under its own key and value types, so the generic arguments
        // inferred here decide which lookup it serves.
        builder.AddToAmbientContext(colorSchemeResolver);
        builder.AddToAmbientContext(colorResolver);
        builder.AddToAmbientContext(fontResolver);
        // The explicit type arguments register the ResourceCollection as the lookup from
        // ResourceItemKey to IResourceItem.
        builder.AddToAmbientContext<ResourceItemKey, IResourceItem>(resources);
        PageObjectProcessor.ApplyPageObjectDefaults(builder, 0);
        // Agenda defaults are set after the shared page-object defaults, so they are added on top
        // of them.
        ApplyDefaultAgendaProperties(source, builder);
        var design = structureResult.Master.Design;
        // Tree generation needs both the source object and the structure result. The design that
        // builds the tree is the same one whose properties are applied after the root is pushed.
        var node = design.GenerateSyntaxTree(source, structureResult);
        builder.PushRootNode(node);
        design.ApplyProperties(builder);
        // From here on the package is treated as immutable: every later change produces a new
        // package instead of changing this one.
        var package = builder.ToPackage();
        var style = structureResult.Master.Style;
        return ApplyStaticStyle(package, style);
    }

    /// <summary>
    /// Sets baseline rules for each agenda node: date format, gauge secondary fill, horizontal
    /// alignment by content kind, zero margins, and the page object's localization info. Later
    /// rules from the design or the static style are added after these.
    /// </summary>
    private static void ApplyDefaultAgendaProperties(IAgendaPageObject source, SyntaxPackageBuilder builder)
    {
        // The date format is read from the source data and marked as a default-origin value. It is
        // set with an empty AllSelector, the same target used for the localization info at the end
        // of this method.
        builder.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(new DateFormatFromSourceValue(PropertyOrigin.Default), new AllSelector([]));
        builder.SetProperty<SecondaryFillProperty, Color>(Color.FromRgb(211, 211, 211), new DescendantsOfSelector(new AnnotationTypeSelector<RatingGaugeSyntaxAnnotation>()));
        // Text flows are left-aligned in general. The next two rules target text flows whose only
        // run is a number or a date-time and set them to Right, so lone numeric or date cells line
        // up on the right.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Left, new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right, new AllSelector([new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new SingleRunSelector<NumberRun>()]));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Right, new AllSelector([new AnnotationTypeSelector<TextFlowSyntaxAnnotation>(), new SingleRunSelector<DateTimeRun>()]));
        // The children of a text flow are not given a fixed value. They bind to the alignment of
        // their nearest text-flow ancestor, so a child of a single-number flow follows that flow's
        // Right, and other children follow Left.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(PropertyValueBinding.RelativePath<HorizontalAlignment, HorizontalAlignmentProperty>(new AncestorRelativeNodePath<TextFlowSyntaxAnnotation>()), new ChildOfSelector(new AnnotationTypeSelector<TextFlowSyntaxAnnotation>()));
        // Shapes, gauges, icons, flags, images, chevrons and fraction graphics all center their
        // descendants, using one rule per annotation type.
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<ShapeSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<RatingGaugeSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<IconSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<FlagSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<ImageSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<ChevronSyntaxAnnotation>()));
        builder.SetProperty<HorizontalAlignmentProperty, HorizontalAlignment>(HorizontalAlignment.Center, new DescendantsOfSelector(new AnnotationTypeSelector<IFractionGraphicsSyntaxAnnotation>()));
        // The margin is cleared only for text-domain nodes that sit inside an underlined header.
        // Adorners and text flows get a zero margin everywhere.
        builder.SetProperty<MarginProperty, Thickness>(Thickness.Zero, new AllSelector([new FilterDomainSelector(FilterDomain.Text), new DescendantsOfSelector(new AnnotationTypeSelector<HeaderUnderlinedSyntaxAnnotation>())]));
        builder.SetProperty<MarginProperty, Thickness>(Thickness.Zero, new AnnotationTypeSelector<AdornerSyntaxAnnotation>());
        builder.SetProperty<MarginProperty, Thickness>(Thickness.Zero, new AnnotationTypeSelector<TextFlowSyntaxAnnotation>());
        builder.SetProperty<LocalizationInfoProperty, LocalizationInfo>(source.LocalizationInfo, new AllSelector([]));
    }

    /// <summary>
    /// Applies seven static customization stacks in a fixed sequence: size, weight, style, font
    /// color, underline, background and font family. Each call receives the package returned by the
    /// previous one. An empty stack leaves the package as it was.
    /// </summary>
    private static ISyntaxPackage ApplyStaticStyle(ISyntaxPackage package, IStaticAgendaObjectStyle style)
    {
        package = ApplyStaticStyle<IFontSizeValue, double, FontSizeProperty>(package, style.FontSize, TransformFontSize);
        package = ApplyStaticStyle<IFontWeightValue, Library.Serializable.Typography.FontWeight, FontWeightProperty>(package, style.FontWeight, TransformFontWeight);
        package = ApplyStaticStyle<IFontStyleValue, Library.Serializable.Typography.FontStyle, FontStyleProperty>(package, style.FontStyle, TransformFontStyle);
        package = ApplyStaticStyle<IFontColorValue, Color, ForegroundProperty>(package, style.FontColor, TransformForegroundColor);
        package = ApplyStaticStyle<IFontUnderlineValue, bool, FontUnderlineProperty>(package, style.FontUnderline, TransformFontUnderline);
        package = ApplyStaticStyle<IColorPointer, Color, FillProperty>(package, style.Background, TransformBackgroundColor);
        package = ApplyStaticStyle<FontFamilyKey, Library.Serializable.Typography.ImmutableFontFamily, FontFamilyProperty>(package, style.FontFamily, TransformFontFamily);
        return package;
    }

    /// <summary>
    /// This overload is for values that carry validation together with a notification trace: font
    /// color, background and font family. The trace is passed to SetProperty along with the value
    /// and the selector.
    /// </summary>
    private static ISyntaxPackage ApplyStaticStyle<TSource, TTarget, TProperty>(ISyntaxPackage package, StaticCustomizationStack<TSource> style, Func<TSource, (ISyntaxPropertyValidationValue<TTarget> Value, INotificationTrace Trace)> transformer) where TProperty : ISyntaxProperty<TTarget>
    {
        // Customizations are applied in stack order. The selector for each one comes from its own
        // target, so a single stack can reach several parts of the agenda.
        foreach (var customization in style.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var from = customization.Value;
            var (value, trace) = transformer(from);
            package = package.SetProperty<TProperty, TTarget>(value, selector, trace);
        }

        return package;
    }

    /// <summary>
    /// This overload is for plain property values that have no trace: font size, weight, style and
    /// underline. Otherwise it loops exactly like the overload above.
    /// </summary>
    private static ISyntaxPackage ApplyStaticStyle<TSource, TTarget, TProperty>(ISyntaxPackage package, StaticCustomizationStack<TSource> style, Func<TSource, ISyntaxPropertyValue<TTarget>> transformer) where TProperty : ISyntaxProperty<TTarget>
    {
        foreach (var customization in style.Customizations)
        {
            var selector = customization.Target.GetSelector();
            var from = customization.Value;
            var value = transformer(from);
            package = package.SetProperty<TProperty, TTarget>(value, selector);
        }

        return package;
    }

    /// <summary>
    /// Background fills are marked as static formatting and paired with a color trace, so problems
    /// in resolving the color can be reported.
    /// </summary>
    private static (ISyntaxPropertyValidationValue<Color> Value, INotificationTrace Trace) TransformBackgroundColor(IColorPointer source)
    {
        return (new ColorPropertyValue(source, PropertyOrigin.StaticFormatting), new ColorNotificationTrace());
    }

    /// <summary>
    /// The trace records the font's invariant name, so a font that fails to resolve can be reported
    /// by that name.
    /// </summary>
    private static (ISyntaxPropertyValidationValue<Library.Serializable.Typography.ImmutableFontFamily> Value, INotificationTrace Trace) TransformFontFamily(FontFamilyKey key)
    {
        return (new FontFamilyPropertyValue(key, PropertyOrigin.StaticFormatting), new FontNotificationTrace(key.InvariantName));
    }

    private static ISyntaxPropertyValue<double> TransformFontSize(IFontSizeValue source)
    {
        return new FontSizePropertyValue(source);
    }

    private static ISyntaxPropertyValue<Library.Serializable.Typography.FontStyle> TransformFontStyle(IFontStyleValue source)
    {
        return new FontStylePropertyValue(source);
    }

    private static ISyntaxPropertyValue<bool> TransformFontUnderline(IFontUnderlineValue source)
    {
        return new FontUnderlinePropertyValue(source);
    }

    private static ISyntaxPropertyValue<Library.Serializable.Typography.FontWeight> TransformFontWeight(IFontWeightValue source)
    {
        return new FontWeightPropertyValue(source);
    }

    /// <summary>
    /// Font color, unlike background, is wrapped from the font color value without an explicit
    /// origin, and is paired with a trace of its own type.
    /// </summary>
    private static (ISyntaxPropertyValidationValue<Color> Value, INotificationTrace Trace) TransformForegroundColor(IFontColorValue source)
    {
        return (new FontColorPropertyValue(source), new FontColorNotificationTrace());
    }
}
