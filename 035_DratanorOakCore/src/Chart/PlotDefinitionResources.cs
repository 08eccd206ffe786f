/*
 * Builds the node tree of a chart plot and styles it. Static helpers take an ISyntaxPackage and
 * inject annotated SyntaxNodes for series, labels, axes, gridlines and auxiliary shapes under
 * nodes picked by selectors, then set properties such as fill, z-order and font on them. Each
 * helper returns a package, and callers must pass that returned package into the next call,
 * because every step works on the result of the one before. Label injection follows the label
 * placement customizations of a StaticPlotStyle, and styling scopes each customization to one
 * producer's nodes by pairing a ProducerSelector with the customization target's selector in an
 * AllSelector.
 */
using static Dratanor.Oak.Core.Chart.Modules.PlotGenerationModule;
using System.Buffers;

using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Dynamic.Settings;
using Dratanor.Elements.Primitives;
using Dratanor.Library.Extensions;
using Dratanor.Library.Serializable.Typography;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.Plotting.LabelPlacement;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Oak.Core.Tables;
using Dratanor.Oak.Core.Theming;

using Grunt.Chromatics;

using System.Collections.Immutable;
using Dratanor.Oak.Core.SyntaxStructure.Values.SyntaxNodePaths;

namespace Dratanor.Oak.Core.Chart;

/// <summary>
/// Stateless apart from the default auxiliary style field. Every method returns or threads an
/// ISyntaxPackage, or returns a SyntaxNode alongside a ref package.
/// </summary>
public static class PlotDefinitionResources
{
    /// <summary>
    /// The default static style applied to auxiliary shape labels when no custom style is given.
    /// Auxiliary shape labels are placed outside the respective shape by default.
    /// </summary>
    static readonly StaticPlotStyle s_defaultAuxiliaryStyle = StaticPlotStyle.Empty.WithLabelPlacement(
        StaticCustomizationStack<ILabelPlacement>.Empty.Push(
            new StaticCustomization<ILabelPlacement>(new AllAuxiliaryLabelCustomizationTarget(), LabelPlacementOutside.Instance)
            )
        );


    /// <summary>
    /// Injects the cross node and the auxiliary nodes of a plot, using the default auxiliary style.
    /// </summary>
    internal static ISyntaxPackage InjectAuxiliaryNodes(
        ISyntaxPackage package,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        PlotDefinitionProducer producer,
        IPlotSyntaxAnnotation plotAnnotation,
        ExactNodeSelector plotNodeSelector
        )
    {
        // Forwards with the default auxiliary style and injectPlotCrossNode set to true.
        // auxiliaryIsApplicable keeps its default of true, so the cross node, every auxiliary and
        // every auxiliary shape are all processed.
        return InjectAuxiliaryNodes(
            package: package,
            auxiliaries: auxiliaries,
            auxiliaryShapes: auxiliaryShapes,
            producer: producer,
            plotAnnotation: plotAnnotation,
            plotNodeSelector: plotNodeSelector,
            style: s_defaultAuxiliaryStyle,
            injectPlotCrossNode: true
            );
    }
    #region Static
    /// <summary>
    /// Applies only the visibility stack of the style. Each visibility customization lands on the
    /// nodes its target selects within this producer, with origin StaticFormatting.
    /// </summary>
    internal static ISyntaxPackage ApplyProperties(ISyntaxPackage package, PlotDefinitionProducer producer, StaticPlotStyle style)
    {
        // Pairing with this producer selector keeps a customization that targets a generic
        // annotation from reaching nodes of other producers in the same package.
        var plotNodeSelector = new ProducerSelector(producer);
        package = ApplyStaticStyling<VisibilityProperty, bool>(package, plotNodeSelector, style.Visibility);
        return package;
    }
    /// <summary>
    /// Label nodes are injected first. The styling steps that follow then run on a package that
    /// already holds them, including the descendant-scoped font, rotation, number and date format
    /// steps.
    /// </summary>
    public static ISyntaxPackage ApplyStaticPlotStyle(
        ISyntaxPackage package,
        PlotDefinitionProducer producer,
        IStaticStylePlotDefinition plotDefinition,
        IEnumerable<SeriesLabelType> labelTypes
        )
    {
        // A single style object feeds both label injection and every styling step below, so the
        // label placements and the label formatting come from the same source.
        var style = plotDefinition.Style;
        package = InjectLabelNodes(package, producer, plotDefinition, style, labelTypes);

        // Every customization below is combined with this selector in an AllSelector, so a target
        // matches only nodes produced by this producer.
        var plotNodeSelector = new ProducerSelector(producer);

        package = ApplyStaticColorStyling<FillProperty>(package, producer, plotNodeSelector, style.FillColor);
        package = ApplyStaticColorStyling<BorderColorProperty>(package, producer, plotNodeSelector, style.BorderColor);
        package = ApplyStaticStyling<BorderThicknessProperty, double>(package, plotNodeSelector, style.BorderThickness);
        package = ApplyStaticStyling<LineThicknessProperty, double>(package, plotNodeSelector, style.LineThickness);
        package = ApplyStaticStyling<LineProperty, Line>(package, plotNodeSelector, style.LineDashStyle);
        package = ApplyStaticStyling<MarkerKindProperty, MarkerKind>(package, plotNodeSelector, style.MarkerKind);
        package = ApplyStaticStyling<DataProperty, Text>(package, plotNodeSelector, style.LabelData);
        // Both this loop and the LabelData step above write DataProperty. The earlier step sets a
        // fixed Text, while this loop sets a calculated value built from the customization, on the
        // nodes its target selects.
        foreach (var customization in style.LabelCalculation.Customizations)
        {
            // The target's selector is taken first and then wrapped together with the producer
            // selector. The same two-step pattern is used for marker size and for the colour and
            // plain styling helpers.
            var selector = customization.Target.GetSelector();
            selector = new AllSelector(plotNodeSelector, selector);
            package = package.SetProperty<DataProperty, Text>(new CalculatedLabelDataPropertyValue(customization.Value), selector);
        }

        // Font colour uses a FontColorPropertyValue rather than the ColorPropertyValue that fill
        // and border use, and it reports lookup failures through the trace built below.
        foreach (var customization in style.FontColor.Customizations)
        {
            //All annotations the static customizations refers to are parents of the LabelAnnotation,
            //thus we can use a descendant selector.
            var selector = new DescendantsOfSelector(new AllSelector(plotNodeSelector, customization.Target.GetSelector()));
            // Wraps the customization's colour value so it can be resolved later. If it cannot be
            // resolved, the failure is reported through the notification on the next line.
            var value = new FontColorPropertyValue(customization.Value);
            // The trace names this producer, so a colour that fails to resolve can be attributed
            // to the plot whose style referenced it.
            var notification = new NotificationTrace(producer, "Failed to get the color referenced", null);
            package = package.SetProperty<ForegroundProperty, Color>(value, selector, notification);
        }

        package = ApplyFontSizeStaticStyling<FontSizeProperty>(package, plotNodeSelector, style.FontSize);
        // Each font family customization is written with origin StaticFormatting. Its
        // FontNotificationTrace is built from the font's invariant name.
        foreach (var customization in style.LabelFontFamily.Customizations)
        {
            var selector = new DescendantsOfSelector(new AllSelector(plotNodeSelector, customization.Target.GetSelector()));
            package = package.SetProperty<FontFamilyProperty, ImmutableFontFamily>(new FontFamilyPropertyValue(customization.Value, PropertyOrigin.StaticFormatting), selector, new FontNotificationTrace(customization.Value.InvariantName));
        }
        package = ApplyDescendantsStaticStyling<RotationProperty, double>(package, plotNodeSelector, style.LabelRotation);
        package = ApplyDescendantsStaticStyling<CornerRadiusProperty, Thickness>(package, plotNodeSelector, style.CornerRadius);
        // Number format values are wrapped in a property value type named with its full namespace
        // path. Only the nodes below those matched by the target receive it.
        foreach (var customization in style.NumberFormat.Customizations)
        {
            var selector = new DescendantsOfSelector(new AllSelector(plotNodeSelector, customization.Target.GetSelector()));
            package = package.SetProperty<NumberFormatProperty, INumberFormat>(new SyntaxStructure.Values.NumberFormatPropertyValue(customization.Value), selector);
        }
        // Date format values are passed through directly with origin StaticFormatting, unlike
        // number formats, which are wrapped.
        foreach (var customization in style.DateFormat.Customizations)
        {
            var selector = new DescendantsOfSelector(new AllSelector(plotNodeSelector, customization.Target.GetSelector()));
            package = package.SetProperty<DateFormatProperty, DateTimeInvariantFormat>(customization.Value, selector, PropertyOrigin.StaticFormatting);
        }
        // A single marker size value drives both dimensions. For example, a customization value of
        // 6 sets WidthProperty and HeightProperty both to ModableLength.Absolute(6) on the matched
        // nodes themselves, not on their descendants.
        foreach (var customization in style.MarkerSize.Customizations)
        {
            var selector = customization.Target.GetSelector();
            selector = new AllSelector(plotNodeSelector, selector);

            package = package.SetProperty<WidthProperty, ModableLength>(ModableLength.Absolute(customization.Value), selector, PropertyOrigin.StaticFormatting);
            package = package.SetProperty<HeightProperty, ModableLength>(ModableLength.Absolute(customization.Value), selector, PropertyOrigin.StaticFormatting);
        }
        package = ApplyFontWeightStaticStyling<FontWeightProperty>(package, plotNodeSelector, style.FontWeight);
        package = ApplyFontStyleStaticStyling<FontStyleProperty>(package, plotNodeSelector, style.FontStyle);
        package = ApplyFontUnderlineStaticStyling<FontUnderlineProperty>(package, plotNodeSelector, style.FontUnderline);
        // Font weight, style and underline are applied last, each through its own typed helper
        // that wraps the stack value in a matching property value.
        return package;
    }
    #endregion

    #region Auxiliaries
    /// <summary>
    /// Injects a label node for each placement_selector pair with an annotation that tells the text flow algorithm
    /// to follow the given data pointer for flow decisions.
    /// Appends the nodes to the existing nodes in the plot.
    /// </summary>
    public static ISyntaxPackage InjectAuxiliaryLabelNodes(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        StaticPlotStyle plotStyle,
        ModifierAuxiliaryKey key,
        bool bindLabelColorToLineColor
        )
    {
        // LabelPlacementWithDefaults adds the style's default placements. GetWithExcludeSelectors
        // then yields entries that each carry a placement Value and a Selector, and one auxiliary
        // label node is built per entry.
        var labelNodes = plotStyle.LabelPlacementWithDefaults().GetWithExcludeSelectors();
        foreach (var customization in labelNodes)
        {
            // A new text flow node is created on every iteration, so each label node owns its own
            // child rather than sharing one.
            var syntaxNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
            // The label's data pointer is InheritDataPointer.Instance, and its placement is this
            // entry's Value. The text flow node becomes its only child.
            var annotatedNode = new SyntaxNode(new AuxiliaryLabelAnnotation(
                                    owner,
                                    InheritDataPointer.Instance,
                                    customization.Value), 
                                    syntaxNode);

            // The entry's selector must match together with IsVisibleSelector before the label is
            // placed.
            var labelSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
            // The selector is built from the node being injected, the visibility-checked placement
            // selector, and an AuxiliarySelector for this key, which is used as the parent
            // selector.
            var injectionSelector = new FakeChildSelector(fakeChild: annotatedNode, childSelector: labelSelector, new AuxiliarySelector(key));
            package = package.InjectNode(annotatedNode, injectionSelector, InjectionMode.Append);

            // When set, the label's fill follows the fill of an ancestor. Otherwise the fill is
            // left to any other styling.
            if (bindLabelColorToLineColor)
            {
                // An exact selector limits the binding to this one label node, so labels injected
                // for other placements or auxiliaries are not affected.
                var annotatedNodeSelector = new ExactNodeSelector(annotatedNode);
                // The binding reads FillProperty through a relative path to an ancestor typed as
                // IAuxiliarySyntaxAnnotation, which is the auxiliary node the label is injected
                // under.
                var binding = PropertyValueBinding.RelativePath<Color, FillProperty>(new AncestorRelativeNodePath<IAuxiliarySyntaxAnnotation>());
                package = package.SetProperty<FillProperty, Color>(binding, annotatedNodeSelector);
            }
        }

        return package;
    }

    /// <summary>
    /// Runs in three phases: optionally transform the plot node to add the cross node, let each
    /// auxiliary apply itself beneath the cross node, then create the auxiliary shape nodes with
    /// ordered z-orders and append them under the cross node.
    /// </summary>
    public static ISyntaxPackage InjectAuxiliaryNodes(
        ISyntaxPackage package,
        ImmutableArray<IModifierAuxiliary> auxiliaries,
        ImmutableArray<IAuxiliaryShape> auxiliaryShapes,
        PlotDefinitionProducer producer,
        IPlotSyntaxAnnotation plotAnnotation,
        ExactNodeSelector plotNodeSelector,
        StaticPlotStyle style,
        bool injectPlotCrossNode = true,
        bool auxiliaryIsApplicable = true
        )
    {
        // The transformer is run on the node matched by plotNodeSelector. It receives the plot
        // definition key, plot kind and value axis key, the same three values that
        // PlotCrossSelector is built from below.
        if (injectPlotCrossNode)
        {
            // Chart direction and plot configuration come from the plot annotation. Together with
            // the producer, they are the inputs the transformer gets.
            var crossNodeTransformer = new CrossNodeTransformer(
                    Producer: producer,
                    PlotDefinitionKey: producer.PlotDefinitionKey,
                    PlotKind: plotAnnotation.PlotKind,
                    ChartDirection: plotAnnotation.ChartDirection,
                    ValueAxisKey: plotAnnotation.ValueAxisConfiguration.ValueAxisKey,
                    PlotConfiguration: plotAnnotation.PlotConfiguration
                    );
            package = package.Transform(crossNodeTransformer, plotNodeSelector);
        }

        // Returning here keeps any cross node added above but skips the auxiliaries, the shape
        // nodes, the z-order settings and the stack index bump.
        if (auxiliaryIsApplicable == false)
        {
            // The package returned here still holds the cross node when injectPlotCrossNode was
            // true.
            return package;
        }

        // From here on, cross node work is located by matching the plot definition key, plot kind
        // and value axis key, not through plotNodeSelector.
        var crossNodeSelector = new PlotCrossSelector(producer.PlotDefinitionKey, plotAnnotation.PlotKind, plotAnnotation.ValueAxisConfiguration.ValueAxisKey);
        // Auxiliaries run in array order, each receiving the package produced by the previous one.
        // Each gets the cross selector as its plotNodeSelector, so its nodes attach under the
        // cross node.
        foreach (var auxiliary in auxiliaries)
        {
            package = auxiliary.Apply(
                package: package,
                owner: producer,
                plotAnnotation: plotAnnotation,
                plotNodeSelector: crossNodeSelector,
                plotStyle: style
                );
        }

        // Item1 holds the shapes whose predicate is true, meaning those on the Back layer. Only
        // its length is used below, as the offset for front-layer z-orders.
        var partitions = auxiliaryShapes.Partition(x => x.RenderPosition.Layer == RenderLayer.Back);
        // Only Length is read from this array, so the order of the back shapes inside it does not
        // matter.
        var backLayerShapes = partitions.Item1;

        //We must make sure that auxiliary shapes are rendered in the order they are defined.
        package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(200, PropertyOrigin.Default), new SpecificRenderLayerAuxiliaryShapeSelector(RenderLayer.Back));
        package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(5000, PropertyOrigin.Default), new SpecificRenderLayerAuxiliaryShapeSelector(RenderLayer.Front));
        
        // Worked example for the z-orders below, with 3 shapes and indices 0 to 2. Back shapes get
        // 200+(0-3)*2=194, 196 and 198. Front shapes, with one back shape present, get
        // 1+5000+(0-3)*2=4995, 4997 and 4999. Each index step adds 2.
        var length = auxiliaryShapes.Length;
        // ArrayPool may hand back an array longer than requested, so every use below is limited to
        // the first auxiliaryShapes.Length slots.
        var nodes = ArrayPool<SyntaxNode>.Shared.Rent(auxiliaryShapes.Length);

        // The try/finally makes sure the rented array is cleared and returned even if node
        // creation or injection throws.
        try
        {
            // Shapes are processed in array order. Each node is stored at the same index it has in
            // auxiliaryShapes, so the injected order matches the definition order.
            for (int i = 0; i < auxiliaryShapes.Length; i++)
            {
                var shape = auxiliaryShapes[i];
                // The current package is passed in, so each shape sees the z-order properties
                // already set for the shapes before it.
                var shapeNode = shape.CreateNode(package, producer, plotAnnotation.ChartDirection);
                // Nodes are collected here and injected together after the loop, not one by one.
                nodes[i] = shapeNode;
                // The layer test matches the Partition predicate above, so the shapes routed here
                // are exactly those counted in backLayerShapes.
                if (shape.RenderPosition.Layer == RenderLayer.Back)
                {
                    // A back shape's value is offset by (Index - length)*2 from the 200 base given
                    // to the whole back layer. For example, index 1 of 4 shapes gives 200-6=194.
                    int zOrder = 200 + (shape.RenderPosition.Index - length) * 2;
                    package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(zOrder, PropertyOrigin.Default), new ExactNodeSelector(shapeNode));
                }
                else
                {
                    // The front value adds the back-shape count to the 5000 base. For example, 2
                    // back shapes, 5 shapes and index 4 give 2+5000-2=5000.
                    int zOrder = backLayerShapes.Length + 5000 + (shape.RenderPosition.Index - length) * 2;
                    package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(zOrder, PropertyOrigin.Default), new ExactNodeSelector(shapeNode));
                }
            }
            package = package.InjectNodes(nodes.AsSpan(0, auxiliaryShapes.Length), crossNodeSelector, InjectionMode.Append);
        }
        finally
        {
            // ArrayPool does not clear arrays on Return by default. Clearing the used span drops
            // the node references so the pooled array does not keep them alive.
            nodes.AsSpan(0, auxiliaryShapes.Length).Clear();
            // The rented array must not be used after this call.
            ArrayPool<SyntaxNode>.Shared.Return(nodes);
        }
        package = package.BumpStackIndex(auxiliaryShapes.Length * 2);
        // The stack index was bumped by twice the shape count just before this, the same factor of
        // 2 that separates neighbouring shape z-orders.
        return package;
    }

    /// <summary>
    /// Makes two passes over the same placement entries. The first appends value axis labels and
    /// the second appends axis title labels, both under the value axis with the given key.
    /// </summary>
    public static ISyntaxPackage InjectAxisLabelNodes(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        PlotConfiguration plotConfiguration,
        ValueAxisSettings axis,
        StaticPlotStyle labelSettings
        )
    {

        // The label settings style supplies the placements, including its defaults. The same entry
        // list is reused by both loops.
        var labelNodes = labelSettings.LabelPlacementWithDefaults().GetWithExcludeSelectors();
        foreach (var customization in labelNodes)
        {
            // A fresh text flow child is created per entry and per pass.
            var syntaxNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
            // The placement value is passed to the value axis label annotation unchanged.
            var valueAxisLabelPlacement = customization.Value;
            // The label reads from SpecialDataPointer.ValueAxis for this axis key. Whether its
            // number format comes from the data is taken from the plot configuration.
            var annotatedNode = new SyntaxNode(
                                    new ValueAxisLabelAnnotation(
                                        Producer: owner,
                                        DataPointer: SpecialDataPointer.ValueAxis,
                                        ValueAxisKey: axis.Key,
                                        LabelPlacement: valueAxisLabelPlacement,
                                        NumberFormatFromData: plotConfiguration.ValueAxisNumberFormatFromData),
                                syntaxNode);
            // As with the other labels, the entry's selector and IsVisibleSelector must both
            // match.
            var labelSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
            // The parent is the value axis for this key. The fake child is the node being
            // injected.
            var injectionSelector = new FakeChildSelector(fakeChild: annotatedNode, childSelector: labelSelector, new ValueAxisSelector(axis.Key));
            package = package.InjectNode(annotatedNode, injectionSelector, InjectionMode.Append);
        }

        // Second pass: title labels for the same axis and the same placements.
        foreach (var customization in labelNodes)
        {
            // Titles get their own text flow nodes, which are not shared with the value labels
            // above.
            var syntaxNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
            // The title text comes from a ConcreteDataPointer holding
            // ChartConstants.DefaultAxisTitleLabelText, not from the data.
            var annotatedNode = new SyntaxNode(
                                    new AxisTitleLabelAnnotation(owner, new ConcreteDataPointer(ChartConstants.DefaultAxisTitleLabelText), customization.Value),
                                    syntaxNode);
            // The title uses the same visibility-checked selector form as the value labels.
            var labelSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
            // Titles are appended under the same ValueAxisSelector parent as the value labels,
            // after them.
            var injectionSelector = new FakeChildSelector(fakeChild: annotatedNode, childSelector: labelSelector, new ValueAxisSelector(axis.Key));
            package = package.InjectNode(annotatedNode, injectionSelector, InjectionMode.Append);
        }
        // Returns the package with both label kinds injected for every placement entry.
        return package;
    }
    #endregion

    #region Forest
    /// <summary>
    /// The node is returned, not injected. Through the ref parameter, the package gains a fill
    /// property aimed at this node by an ExactNodeSelector, and the caller is responsible for
    /// placing the node.
    /// </summary>
    public static SyntaxNode CreateBarSeriesNode(ref ISyntaxPackage package, ISyntaxNodeProducer producer, GeneratedSeries series)
    {
        // The series annotation carries the series key, producer and data pointer.
        var seriesAnnotation = new PlotSeriesAnnotation(series.Key, producer, series.DataPointer);
        // A bar series has a single graphics child.
        var toAnnotate = new SyntaxNode(new PlotSeriesGraphicsAnnotation(producer));
        // The series node wraps the graphics node as its child.
        var annotatedNodes = new SyntaxNode(seriesAnnotation, toAnnotate);

        // The fill is set on the series node, not on its graphics child.
        var annotatedNodesSelector = new ExactNodeSelector(annotatedNodes);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, annotatedNodesSelector, new NotificationTrace(producer, "Failed to get the color referenced"));

        // The returned node is the same instance the fill selector refers to, so the caller must
        // inject this exact instance.
        return annotatedNodes;
    }

    /// <summary>
    /// Appends one category axis node at the root, then sets its z-order, line thickness, colours
    /// and tickmarks according to the configuration.
    /// </summary>
    public static ISyntaxPackage InjectCategoryAxisNodes(
        ISyntaxPackage package,
        ISyntaxNodeProducer producer,
        ICategoryAxisConfiguration categoryAxisConfiguration,
        ChartDirection chartDirection
        )
    {
        //adds a child node with the CategoryAxisAnnotation to the plot
        var categoryAxisAnnotation = new CategoryAxisAnnotation(producer, categoryAxisConfiguration, chartDirection);
        // The annotation holds the producer, the configuration and the chart direction.
        var syntaxNode = new SyntaxNode(categoryAxisAnnotation);
        // Every property below is aimed at this one node through an exact selector.
        var categoryAxisSelector = new ExactNodeSelector(syntaxNode);
        package = package.InjectNode(syntaxNode, new RootSelector(), InjectionMode.Append);
        package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2004, PropertyOrigin.Default), categoryAxisSelector);

        // A hidden axis keeps its node but gets a line thickness of 0. Its tickmark position is
        // also forced to None further down.
        if (categoryAxisConfiguration.Show == false)
        {
            package = package.SetProperty<LineThicknessProperty, double>(0d, categoryAxisSelector);
        }

        // The label colour is set only in Manual mode. In other modes ForegroundProperty is left
        // unset here, and origin Modifier marks where the value came from.
        if (categoryAxisConfiguration.LabelColor.Mode == SettingMode.Manual)
        {
            var value = new ColorPropertyValue(categoryAxisConfiguration.LabelColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<ForegroundProperty, Color>(value, categoryAxisSelector, new NotificationTrace(producer, "Could not resolve color"));
        }

        // Manual sets the fill from the configured colour. LinkToLabel binds the fill to this
        // node's own ForegroundProperty. Any other mode leaves the fill unset.
        switch (categoryAxisConfiguration.LineColor.Mode)
        {
            // The configured line colour is wrapped with origin Modifier so it can be resolved
            // later.
            case LinkedColorMode.Manual:
                // Resolution failures are reported under this producer with the message given in
                // the trace.
                var lineColorValue = new ColorPropertyValue(categoryAxisConfiguration.LineColor.Value, PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, Color>(lineColorValue, categoryAxisSelector, new NotificationTrace(producer, "Could not resolve color"));
                // Without this break, Manual mode would continue into the LinkToLabel binding.
                break;
            // Binding to ForegroundProperty makes the line colour follow whatever label colour the
            // node ends up with, including the manual one set above.
            case LinkedColorMode.LinkToLabel:
                package = package.SetProperty<FillProperty, Color>(new PropertyValueBinding<Color, ForegroundProperty>(), categoryAxisSelector);
                // Ends the LinkToLabel case.
                break;
        }

        // Tickmarks use the configured position only while the axis is shown. For example,
        // Show=false with any configured position gives TickmarkPosition.None.
        var tickmarkPosition = categoryAxisConfiguration.Show ? categoryAxisConfiguration.TickmarkPosition : TickmarkPosition.None;
        package = package.SetProperty<TickmarkPositionProperty, TickmarkPosition>(tickmarkPosition, categoryAxisSelector, PropertyOrigin.Modifier);

        // Returns the package with the axis node and its properties.
        return package;
    }

    /// <summary>
    /// Injects category labels for each placement, then an axis title for each placement. Nothing
    /// happens when no category dimension is given.
    /// </summary>
    public static ISyntaxPackage InjectCategoryLabelNodes(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        ICategoryAxisSettings? categoryAxis,
        ISyntaxNodeSelector plotNodeSelector,
        StaticPlotStyle labelSettings,
        DataDimensionKey? categoryDimension,
        DimensionDirection seriesDirection
        )
    {
        // A null dimension means there is no category data to point at, so the package is returned
        // untouched.
        if (categoryDimension is null)
        {
            // Returns early without any label or title nodes.
            return package;
        }
        // Yields three level nodes (day, month, year) for a date axis, or one category node
        // otherwise.
        var nodes = GetCategoryLabelNodes(categoryAxis, owner, categoryDimension.Value, seriesDirection);
        // Date axis labels are placed under CategoryAxisAnnotation nodes, while other category
        // labels go under the plot node selector.
        var labelNodeSelector = categoryAxis is DateCategoryAxisSettings ? new AnnotationTypeSelector<CategoryAxisAnnotation>() : plotNodeSelector;
        // The placement entries are computed once and reused by both loops.
        var labelNodes = labelSettings.LabelPlacementWithDefaults().GetWithExcludeSelectors();
        // Each label node is injected once per placement. For example, a date axis with 2
        // placements makes 6 injections of the same 3 node instances.
        foreach (var customization in labelNodes)
        {
            // The same SyntaxNode instances are reused across placement entries rather than
            // rebuilt for each one.
            foreach (var syntaxNode in nodes)
            {
                // The placement selector must match together with IsVisibleSelector.
                var labelSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
                // The chosen parent selector decides whether the labels go under the plot or under
                // the category axis.
                var injectionSelector = new FakeChildSelector(fakeChild: syntaxNode, childSelector: labelSelector, labelNodeSelector);
                package = package.InjectNode(syntaxNode, injectionSelector, InjectionMode.Append);
            }
        }
        // Titles are built fresh for every placement entry and go under the category axis node,
        // whatever the axis kind.
        foreach (var customization in labelNodes)
        {
            // The title text is ChartConstants.DefaultAxisTitleLabelText, held in a concrete data
            // pointer.
            var value = new AxisTitleLabelAnnotation(owner, new ConcreteDataPointer(ChartConstants.DefaultAxisTitleLabelText), customization.Value);
            // Each title gets its own text flow node.
            var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
            // The title node has the text flow node as its only child.
            var annotatedNode = SyntaxNode.Create(value, [textFlowNode]);
            // The same visibility-checked placement selector form is used as for the category
            // labels.
            var labelSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
            // The parent is matched by annotation type, so the title goes under
            // CategoryAxisAnnotation nodes.
            var injectionSelector = new FakeChildSelector(fakeChild: annotatedNode, childSelector: labelSelector, new AnnotationTypeSelector<CategoryAxisAnnotation>());
            package = package.InjectNode(annotatedNode, injectionSelector, InjectionMode.Append);
        }
        return package;
    }

    /// <summary>
    /// Appends one chart title label beneath pie plot nodes, with a text flow child and the default
    /// chart title text.
    /// </summary>
    public static ISyntaxPackage InjectDonutChartTitleLabelNode(ISyntaxPackage package, PlotDefinitionProducer producer)
    {

        // The title text comes from ChartConstants.DefaultChartTitleText through a concrete data
        // pointer.
        var value = new ChartTitleLabelAnnotation(producer, new ConcreteDataPointer(ChartConstants.DefaultChartTitleText));
        // The title's text flow child.
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(producer));
        // Builds the title node with the text flow node as its child.
        var toAnnotate = SyntaxNode.Create(value, [textFlowNode]);
        // The title is placed only where a ChartTitleLabelAnnotation node would be visible.
        var selector = AllSelector.Create([new AnnotationTypeSelector<ChartTitleLabelAnnotation>(), new IsVisibleSelector()]);
        // Pie plot nodes are matched by annotation type, so any PiePlotSyntaxAnnotation node can
        // receive the title.
        var parentSelector = new FakeChildSelector(fakeChild: toAnnotate, childSelector: selector, new AnnotationTypeSelector<PiePlotSyntaxAnnotation>());
        // Returns the package with the title appended.
        return package.InjectNode(toAnnotate, parentSelector, InjectionMode.Append);
    }

    /// <summary>
    /// Same shape as the bar series node, but the child carries marker graphics instead of series
    /// graphics. The node is returned for the caller to inject.
    /// </summary>
    public static SyntaxNode CreateDumbbellSeriesNode(ref ISyntaxPackage package, ISyntaxNodeProducer producer, GeneratedSeries series)
    {
        // Carries the series key, producer and data pointer.
        var seriesAnnotation = new PlotSeriesAnnotation(series.Key, producer, series.DataPointer);
        // A dumbbell series draws markers rather than series graphics.
        var toAnnotate = new SyntaxNode(new PlotMarkerGraphicsAnnotation(producer));
        // The series node wraps the marker child.
        var annotatedNodes = new SyntaxNode(seriesAnnotation, toAnnotate);
        // The exact selector aims the fill at this series node only.
        var seriesNodeSelector = new ExactNodeSelector(annotatedNodes);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, seriesNodeSelector, new NotificationTrace(producer, "Failed to get the color referenced"));
        // The caller must inject this exact instance for the fill to apply to it.
        return annotatedNodes;
    }

    /// <summary>
    /// Builds a waterfall series node whose annotation also records whether the series sits above
    /// the sum line. The fill is set through the ref package and the node is returned uninjected.
    /// </summary>
    public static SyntaxNode CreateWaterfallBarSeriesNode(ref ISyntaxPackage package, ISyntaxNodeProducer owner, GeneratedSeries series)
    {
        // Defaults to false when the settings are not waterfall settings, including when Settings
        // is null, since the type pattern does not match null.
        var aboveSumLine = false;
        // Only WaterfallPlotSeriesSettings supply the flag.
        if (series.Settings is WaterfallPlotSeriesSettings plotSettings)
        {
            // Copies the configured flag into the annotation built below.
            aboveSumLine = plotSettings.AboveSumLine;
        }
        // The waterfall annotation takes the flag in addition to the usual key, owner and data
        // pointer.
        var seriesAnnotation = new WaterfallPlotSeriesAnnotation(series.Key, owner, series.DataPointer, aboveSumLine);
        // Like a bar series, a waterfall series has one series graphics child.
        var toAnnotate = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));
        // The series node wraps the graphics child.
        var annotatedNodes = new SyntaxNode(seriesAnnotation, toAnnotate);
        // The exact selector aims the fill at this node.
        var seriesNodeSelector = new ExactNodeSelector(annotatedNodes);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, seriesNodeSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
        // Returns the node for the caller to inject.
        return annotatedNodes;
    }

    /// <summary>
    /// Builds a childless full-series node with no fill and no package change.
    /// </summary>
    public static SyntaxNode CreateFullSeriesNode(ISyntaxNodeProducer owner, GeneratedSeries series)
    {
        // The node is returned without being injected or styled.
        return new SyntaxNode(new FullSeriesAnnotation(series.Key, owner, series.DataPointer));
    }

    /// <summary>
    /// Builds the same full-series node as CreateFullSeriesNode and appends it under the cross node
    /// selector.
    /// </summary>
    public static ISyntaxPackage InjectFullSeriesNode(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector crossNodeSelector, GeneratedSeries series)
    {
        // A new instance is created, so repeated calls append separate nodes.
        var syntaxNode = new SyntaxNode(new FullSeriesAnnotation(series.Key, owner, series.DataPointer));
        // Appends the node under the nodes matched by crossNodeSelector.
        return package.InjectNode(syntaxNode, crossNodeSelector, InjectionMode.Append);
    }

    /// <summary>
    /// Appends a gridline node and then an origo line node at the root in a single call.
    /// </summary>
    public static ISyntaxPackage InjectGridlineNodes(ISyntaxPackage package, PlotDefinitionProducer owner, ChartDirection chartDirection)
    {
        // Gridlines
        var gridlineNode = new SyntaxNode(
            new GridlineAnnotation(owner, chartDirection)
            );

        // Both nodes carry the chart direction and the owner.
        var origoLineNode = new SyntaxNode(
                        new OrigoLineAnnotation(owner, chartDirection)
                        );
        package = package.InjectNodes([gridlineNode, origoLineNode], new RootSelector(), InjectionMode.Append);
        // Returns the package with both nodes appended.
        return package;
    }

    /// <summary>
    /// Builds a line series node with a series graphics child followed by a marker child, sets its
    /// fill through the ref package, and returns it uninjected.
    /// </summary>
    public static SyntaxNode CreateLineSeriesNode(ISyntaxNodeProducer owner, ref ISyntaxPackage package, GeneratedSeries series)
    {
        // Carries the series key, owner and data pointer.
        var seriesAnnotation = new PlotSeriesAnnotation(series.Key, owner, series.DataPointer);
        // The children are listed in order: series graphics first, then markers.
        var annotatedNodes = new SyntaxNode(
            seriesAnnotation,
            [
                new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner)),
                new SyntaxNode(new PlotMarkerGraphicsAnnotation(owner))
            ]);
        // The fill is set on the parent, not on each child.
        var annotatedNodesSelector = new ExactNodeSelector(annotatedNodes);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, annotatedNodesSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
        // The caller must inject this exact instance.
        return annotatedNodes;
    }

    /// <summary>
    /// Same node structure as CreateLineSeriesNode, but the node is appended under plotNodeSelector
    /// here and the updated package is returned.
    /// </summary>
    public static ISyntaxPackage InjectLineSeriesNode(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector, GeneratedSeries series)
    {
        // Carries the series key, owner and data pointer.
        var seriesAnnotation = new PlotSeriesAnnotation(series.Key, owner, series.DataPointer);
        // Series graphics come first, then markers.
        var annotatedNodes = new SyntaxNode(
            seriesAnnotation,
            [
                new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner)),
                new SyntaxNode(new PlotMarkerGraphicsAnnotation(owner))
            ]);
        // The selector built here is used for the fill after injection.
        var annotatedNodesSelector = new ExactNodeSelector(annotatedNodes);
        package = package.InjectNode(annotatedNodes, plotNodeSelector, InjectionMode.Append);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, annotatedNodesSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
        // Returns the package with the node injected and its fill set.
        return package;
    }

    /// <summary>
    /// Like InjectLineSeriesNode, but adds a radar fill child ahead of the series graphics and
    /// marker children.
    /// </summary>
    public static ISyntaxPackage InjectRadarSeriesNode(ISyntaxPackage package, ISyntaxNodeProducer owner, ISyntaxNodeSelector plotNodeSelector, GeneratedSeries series)
    {
        // Carries the series key, owner and data pointer.
        var seriesAnnotation = new PlotSeriesAnnotation(series.Key, owner, series.DataPointer);

        // Children are listed in order: radar fill, series graphics, then markers.
        var annotatedNodes = new SyntaxNode(
            seriesAnnotation,
            [
                new SyntaxNode(new RadarFillGraphicsAnnotation(owner)),
                new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner)),
                new SyntaxNode(new PlotMarkerGraphicsAnnotation(owner))
            ]);
        // The fill is set on the parent series node.
        var annotatedNodesSelector = new ExactNodeSelector(annotatedNodes);
        package = package.InjectNode(annotatedNodes, plotNodeSelector, InjectionMode.Append);
        package = package.SetProperty<FillProperty, Color>(series.ColorKeyBrush, annotatedNodesSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
        // Returns the package with the radar series injected and its fill set.
        return package;
    }

    /// <summary>
    /// Appends category labels beneath the category nodes. Manual radar placements each get their
    /// own label, and one default label covers the category nodes those placements do not select.
    /// </summary>
    public static ISyntaxPackage InjectRadarCategoryLabelNodes(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        ISyntaxNodeSelector categoryNodeSelector,
        DataDimensionKey? categoryDimension,
        DimensionDirection seriesDirection,
        StaticCustomizationStack<ILabelPlacement> labelPlacements
        )
    {
        // A null dimension leaves the package unchanged, the same as for non-radar category
        // labels.
        if (categoryDimension is null)
        {
            // Returns without injecting any labels.
            return package;
        }

        // One data pointer is shared by every label built below.
        PartialDataPointer dataPointer = new(categoryDimension.Value, seriesDirection);

        // Only LabelPlacementManualRadar entries are kept. Materialising them lets the list be
        // enumerated again below for the emptiness check and for the exclusion selector.
        var labelPlacementCustomizations = labelPlacements.GetWithExcludeSelectors().Where(x => x.Value is LabelPlacementManualRadar).ToImmutableArray();
        // One label per kept entry.
        foreach (var customization in labelPlacementCustomizations)
        {
            // Each label carries its entry's placement and a new CategoryAxisLevel.
            var value = new CategoryLabelAnnotation(owner, dataPointer, CategoryAxisLevel.Create(), customization.Value);

            // Each label gets its own text flow child.
            var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
            // The label node wraps its text flow node.
            var annotatedNode = SyntaxNode.Create(value, [textFlowNode]);

            // Unlike the other label injections in this class, the child selector here is the
            // entry's selector alone, with no IsVisibleSelector.
            var selector = new FakeChildSelector(fakeChild: annotatedNode, childSelector: customization.Selector, categoryNodeSelector);
            package = package.InjectNode(annotatedNode, selector, InjectionMode.Append);
        }

        // The default label has a null placement.
        var defaultValue = new CategoryLabelAnnotation(owner, dataPointer, CategoryAxisLevel.Create(), labelPlacement: null);

        // The default label's text flow child.
        var defaultTextFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
        // The default label node wraps that text flow node.
        var defaultAnnotatedNode = SyntaxNode.Create(defaultValue, [defaultTextFlowNode]);

        // With no manual radar entries, the default goes under every category node. Otherwise it
        // goes only where none of their selectors match. For example, entries with selectors A and
        // B leave the default where neither A nor B matches.
        ISyntaxNodeSelector defaultCategoryNodeSelector = labelPlacementCustomizations.IsEmpty ? categoryNodeSelector : new FakeChildSelector(
            fakeChild: defaultAnnotatedNode,
            childSelector: new NotSelector(AnySelector.Create(labelPlacementCustomizations.Select(x => x.Selector).ToImmutableArray())),
            categoryNodeSelector
            );

        package = package.InjectNode(defaultAnnotatedNode, defaultCategoryNodeSelector, InjectionMode.Append);

        // Returns the package with the manual and default radar labels.
        return package;
    }
    /// <summary>
    /// Appends a single value axis label under the radar's value axis, colours its text flow child,
    /// and gives the label a z-order of -5.
    /// </summary>
    public static ISyntaxPackage InjectRadarValueAxisLabelNode(
        ISyntaxPackage package,
        PlotDefinitionProducer owner,
        ValueAxisSettings axis,
        PlotConfiguration plotConfiguration
        )
    {
        // The text flow child is kept in a variable so the foreground colour can be aimed at it
        // directly.
        var syntaxNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));
        // Radar value axis labels always sit outside the axis, at every tick.
        var labelPlacement = AxisLabelPlacementOutside.All;

        // Reads SpecialDataPointer.ValueAxis for this axis. The number format source comes from
        // the plot configuration.
        var annotatedNode = new SyntaxNode(
                                new ValueAxisLabelAnnotation(
                                    Producer: owner,
                                    DataPointer: SpecialDataPointer.ValueAxis,
                                    ValueAxisKey: axis.Key,
                                    LabelPlacement: labelPlacement,
                                    NumberFormatFromData: plotConfiguration.ValueAxisNumberFormatFromData),
                            syntaxNode);
        package = package.InjectNode(annotatedNode, new ValueAxisSelector(axis.Key), InjectionMode.Append);
        // The foreground is set on the text flow child, while the z-order is set on the label node
        // itself.
        return package
            .SetProperty<ForegroundProperty, Color>(new RadarScaleLabelColorValue(), new ExactNodeSelector(syntaxNode))
            .SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(-5, PropertyOrigin.Default), new ExactNodeSelector(annotatedNode))
            ;
    }

    /// <summary>
    /// Creates one pie slice node per series, sets each one's fill, then appends all of them at
    /// once under plotNodeSelector.
    /// </summary>
    public static ISyntaxPackage InjectPieSeriesNodes(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        ISyntaxNodeSelector plotNodeSelector,
        ImmutableArray<GeneratedSeries> series
        )
    {
        // The rented array may be longer than requested, so only the first series.Length slots are
        // used.
        var nodes = ArrayPool<SyntaxNode>.Shared.Rent(series.Length);
        // The finally block clears and returns the array even if injection throws.
        try
        {
            // Slices keep the order of the series array.
            for (int i = 0; i < series.Length; i++)
            {
                // Reads the current series.
                var item = series[i];
                // Explosion is false unless the settings are PiePlotSeriesSettings with Exploded
                // set.
                var exploded = item.Settings is PiePlotSeriesSettings plotSettings && plotSettings.Exploded;
                // The slice annotation records whether the slice is exploded.
                var seriesAnnotation = new PiePlotSeriesAnnotation(item.Key, owner, item.DataPointer, exploded: exploded);
                // Each slice has one series graphics child.
                var toAnnotate = new SyntaxNode(new PlotSeriesGraphicsAnnotation(owner));
                // The slice node wraps its graphics child.
                var annotatedNodes = new SyntaxNode(seriesAnnotation, toAnnotate);
                // Stored at the series' own index for the batch injection.
                nodes[i] = annotatedNodes;
                // The exact selector aims the fill at this slice only.
                var annotatedNodesSelector = new ExactNodeSelector(annotatedNodes);
                package = package.SetProperty<FillProperty, Color>(item.ColorKeyBrush, annotatedNodesSelector, new NotificationTrace(owner, "Failed to get the color referenced"));
            }
            // The finally block runs after InjectNodes completes, so the span is still valid
            // during injection.
            return package.InjectNodes(nodes.AsSpan(0, series.Length), plotNodeSelector, InjectionMode.Append);
        }
        finally
        {
            // Releases the node references before returning the array, because Return does not
            // clear it by default.
            nodes.AsSpan(0, series.Length).Clear();
            // The array must not be used after it is returned.
            ArrayPool<SyntaxNode>.Shared.Return(nodes);
        }
    }

    #endregion

    #region Styling helpers
    /// <summary>
    /// Writes each value to the descendants of the nodes matched by target and producer together,
    /// rather than to those nodes themselves, with origin StaticFormatting.
    /// </summary>
    static ISyntaxPackage ApplyDescendantsStaticStyling<TProperty, TValue>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<TValue> stack)
    where TProperty : ISyntaxProperty<TValue>
    {
        // Customizations are applied in stack order.
        foreach (var customization in stack.Customizations)
        {
            // Descendant scope is what lets label-level properties reach the label nodes nested
            // below the series or plot nodes.
            var selector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
            package = package.SetProperty<TProperty, TValue>(customization.Value, selector, PropertyOrigin.StaticFormatting);
        }
        // Returns the package after all customizations are applied.
        return package;
    }

    /// <summary>
    /// Wraps each IFontSizeValue in a FontSizePropertyValue and writes it to descendants. No origin
    /// argument is passed, unlike the plain helpers.
    /// </summary>
    static ISyntaxPackage ApplyFontSizeStaticStyling<TProperty>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<IFontSizeValue> stack)
        where TProperty : ISyntaxProperty<double>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Descendants of the matched producer nodes.
            var selector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
            package = package.SetProperty<TProperty, double>(new FontSizePropertyValue(customization.Value), selector);
        }
        // Returns the package after all font sizes are applied.
        return package;
    }

    /// <summary>
    /// Same descendant pattern, wrapping each IFontStyleValue in a FontStylePropertyValue.
    /// </summary>
    static ISyntaxPackage ApplyFontStyleStaticStyling<TProperty>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<IFontStyleValue> stack)
        where TProperty : ISyntaxProperty<FontStyle>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Descendants of the matched producer nodes.
            var selector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
            package = package.SetProperty<TProperty, FontStyle>(new FontStylePropertyValue(customization.Value), selector);
        }
        // Returns the package after all font styles are applied.
        return package;
    }

    /// <summary>
    /// Same descendant pattern, wrapping each IFontUnderlineValue for a bool property.
    /// </summary>
    static ISyntaxPackage ApplyFontUnderlineStaticStyling<TProperty>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<IFontUnderlineValue> stack)
        where TProperty : ISyntaxProperty<bool>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Descendants of the matched producer nodes.
            var selector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
            package = package.SetProperty<TProperty, bool>(new FontUnderlinePropertyValue(customization.Value), selector);
        }
        // Returns the package after all underline values are applied.
        return package;
    }

    /// <summary>
    /// Same descendant pattern, wrapping each IFontWeightValue in a FontWeightPropertyValue.
    /// </summary>
    static ISyntaxPackage ApplyFontWeightStaticStyling<TProperty>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<IFontWeightValue> stack)
        where TProperty : ISyntaxProperty<FontWeight>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Descendants of the matched producer nodes.
            var selector = new DescendantsOfSelector(new AllSelector(producerSelector, customization.Target.GetSelector()));
            package = package.SetProperty<TProperty, FontWeight>(new FontWeightPropertyValue(customization.Value), selector);
        }
        // Returns the package after all font weights are applied.
        return package;
    }

    /// <summary>
    /// Applies colour pointers to the matched nodes themselves, with origin StaticFormatting and a
    /// trace that reports colours that cannot be resolved.
    /// </summary>
    static ISyntaxPackage ApplyStaticColorStyling<TProperty>(ISyntaxPackage package, ISyntaxNodeProducer producer, ProducerSelector producerSelector, StaticCustomizationStack<IColorPointer> stack)
        where TProperty : ISyntaxProperty<Color>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Typed as the interface so the AllSelector on the next line can be assigned back to
            // it.
            ISyntaxNodeSelector selector = customization.Target.GetSelector();
            // Restricts the target to this producer's nodes.
            selector = new AllSelector(producerSelector, selector);
            // The pointer is wrapped so it can be resolved later, with origin StaticFormatting.
            var value = new ColorPropertyValue(customization.Value, PropertyOrigin.StaticFormatting);
            // A new trace is built per customization, naming the producer.
            var notification = new NotificationTrace(producer, "Failed to get the color referenced");
            package = package.SetProperty<TProperty, Color>(value, selector, notification);
        }
        // Returns the package after all colours are applied.
        return package;
    }

    /// <summary>
    /// Writes raw values to the matched nodes themselves, not their descendants, with origin
    /// StaticFormatting.
    /// </summary>
    static ISyntaxPackage ApplyStaticStyling<TProperty, TValue>(ISyntaxPackage package, ProducerSelector producerSelector, StaticCustomizationStack<TValue> stack)
        where TProperty : ISyntaxProperty<TValue>
    {
        // Each entry is applied in turn.
        foreach (var customization in stack.Customizations)
        {
            // Typed as the interface so it can be reassigned to an AllSelector.
            ISyntaxNodeSelector selector = customization.Target.GetSelector();
            // Restricts the target to this producer's nodes.
            selector = new AllSelector(producerSelector, selector);
            package = package.SetProperty<TProperty, TValue>(customization.Value, selector, PropertyOrigin.StaticFormatting);
        }
        // Returns the package after all values are applied.
        return package;
    }
    #endregion

    #region Utils

    /// <summary>
    /// Returns three level nodes for a date axis and one plain category node otherwise. All of them
    /// point at the same partial data pointer.
    /// </summary>
    private static SyntaxNode[] GetCategoryLabelNodes(ICategoryAxisSettings? categoryAxis, PlotDefinitionProducer owner, DataDimensionKey categoryDimension, DimensionDirection seriesDirection)
    {
        // A partial pointer built from the category dimension and the series direction.
        var dataPointer = new PartialDataPointer(categoryDimension, seriesDirection);

        // One text flow node instance is shared as the child of every node this method returns.
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner));

        // Date axes get one label node per date level.
        if (categoryAxis is DateCategoryAxisSettings)
        {
            // Day level label.
            var dayAnnotation = new CategoryLabelAnnotation(owner, dataPointer, DateAxisLevel.Day);
            // Shares the text flow node.
            var dayLabelNode = SyntaxNode.Create(dayAnnotation, [textFlowNode]);

            // Month level label.
            var monthAnnotation = new CategoryLabelAnnotation(owner, dataPointer, DateAxisLevel.Month);
            // Shares the text flow node.
            var monthLabelNode = SyntaxNode.Create(monthAnnotation, [textFlowNode]);

            // Year level label.
            var yearAnnotation = new CategoryLabelAnnotation(owner, dataPointer, DateAxisLevel.Year);
            // Shares the text flow node.
            var yearLabelNode = SyntaxNode.Create(yearAnnotation, [textFlowNode]);
            // The day, month, year order is the order used when injecting them.
            return [dayLabelNode, monthLabelNode, yearLabelNode];
        }

        // Non-date axes get a single level created by CategoryAxisLevel.Create().
        var categoryValue = new CategoryLabelAnnotation(owner, dataPointer, CategoryAxisLevel.Create());
        // Shares the same text flow node instance.
        var categoryAnnotatedNode = SyntaxNode.Create(categoryValue, [textFlowNode]);

        // A one-element array.
        return [categoryAnnotatedNode];
    }


    // This method adds series label nodes for each label placement and label type,
    // followed by positive and negative total label nodes below the plot node.
    private static ISyntaxPackage InjectLabelNodes(
        ISyntaxPackage package,
        PlotDefinitionProducer producer,
        IPlotDefinition plotDefinition,
        StaticPlotStyle style,
        IEnumerable<SeriesLabelType> labelTypes
        )
    {
        // The cast only types the selector as the interface that the series label overloads
        // accept.
        var plotSelector = (ISyntaxNodeSelector)(new ProducerSelector(producer));
        // The placement entries are computed once and reused by both loops.
        var labelNodes = style.LabelPlacementWithDefaults().GetWithExcludeSelectors() ;

        // All series labels for every placement are injected before any total labels.
        foreach (var customization in labelNodes)
        {
            package = InjectSeriesLabelNodes(package, producer, plotDefinition, plotSelector, customization, labelTypes);
        }

        // Adds a positive and a negative total label per placement entry.
        foreach (var customization in labelNodes)
        {
            // One text flow node is shared as the child of both the positive and the negative
            // total nodes of this entry.
            var syntaxNode = new SyntaxNode(new TextFlowSyntaxAnnotation(producer));

            // Totals go under this producer's nodes that carry an IPlotSyntaxAnnotation.
            var selector = new AllSelector(plotSelector, new AnnotationTypeSelector<IPlotSyntaxAnnotation>());
            // The positive total reads SpecialDataPointer.MaximumValue.
            var totalPositiveSyntaxNode = new SyntaxNode(new TotalLabelSyntaxAnnotation(SpecialDataPointer.MaximumValue, customization.Value, producer, TotalLabelType.Positive), syntaxNode);
            // Both totals share this visibility-checked placement selector.
            var innerSelector = new AllSelector(customization.Selector, new IsVisibleSelector());
            // Here the FakeChildSelector is given no parent selector; the parent restriction comes
            // from the outer AllSelector instead.
            var labelSelectorPositive = new AllSelector(selector, new FakeChildSelector(fakeChild: totalPositiveSyntaxNode, childSelector: innerSelector));
            package = package.InjectNode(totalPositiveSyntaxNode, labelSelectorPositive, InjectionMode.Append);
            //totalNegative
            var totalNegativeSyntaxNode = new SyntaxNode(new TotalLabelSyntaxAnnotation(SpecialDataPointer.MinimumValue, customization.Value, producer, TotalLabelType.Negative), syntaxNode);
            // Mirrors the positive case, using the negative node as the fake child.
            var labelSelectorNegative = new AllSelector(selector, new FakeChildSelector(totalNegativeSyntaxNode, innerSelector));
            package = package.InjectNode(totalNegativeSyntaxNode, labelSelectorNegative, InjectionMode.Append);
        }
        // Returns the package with the series labels and both kinds of totals.
        return package;
    }


    /// <summary>
    /// Injects one label per label type for a single placement entry. An empty labelTypes sequence
    /// injects nothing.
    /// </summary>
    private static ISyntaxPackage InjectSeriesLabelNodes(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        IPlotDefinition plotDefinition,
        ISyntaxNodeSelector plotSelector,
        SelectorCustomization<ILabelPlacement> customization,
        IEnumerable<SeriesLabelType> labelTypes
        )
    {
        // Types are processed in enumeration order.
        foreach (var labelType in labelTypes)
        {
            package = InjectSeriesLabelNodes(package, owner, plotDefinition, plotSelector, customization, labelType);
        }
        // Returns the package after all label types are processed.
        return package;
    }

    /// <summary>
    /// Picks the parent node type from the placement and label type combination, then appends one
    /// label node. Combinations the switch does not route return the package unchanged.
    /// </summary>
    private static ISyntaxPackage InjectSeriesLabelNodes(
        ISyntaxPackage package,
        ISyntaxNodeProducer owner,
        IPlotDefinition plotDefinition,
        ISyntaxNodeSelector plotSelector,
        SelectorCustomization<ILabelPlacement> customization,
        SeriesLabelType labelType
        )
    {
        // The node is built before the switch. When a case returns early, the node is never used.
        var syntaxNode = new SyntaxNode(new SeriesLabelAnnotation(
                                            owner,
                                            InheritDataPointer.Instance,
                                            customization.Value,
                                            Type: labelType),
                                        new SyntaxNode(new TextFlowSyntaxAnnotation(owner)));

        // Set by every case that does not return.
        ISyntaxNodeSelector parentSelector;
        // Cases are tested top to bottom by type, so a placement matching several case types takes
        // the first one.
        switch (customization.Value)
        {
            // Inside placement puts non-Full labels on the series graphics and skips Full labels.
            case LabelPlacementInside:
                // Full labels are not placed inside.
                if (labelType is SeriesLabelType.Full)
                {
                    // Returns without injecting a label.
                    return package;
                }
                // Non-Full labels go under the series graphics nodes.
                parentSelector = new AllSelector(
                    plotSelector,
                    new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>());
                // Ends the Inside case.
                break;
            // Checks run in order: Full, then inside, then ScatterPoint. For example, an outside
            // manual placement with ScatterPoint goes under ScatterDataPointAnnotation.
            case LabelPlacementManual manual:
                if (labelType is SeriesLabelType.Full)
                {
                    // Full labels attach to the full-series node.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<FullSeriesAnnotation>());
                }
                else if (!manual.IsOutside)
                {
                    // Manual placements that are not outside attach to the series graphics.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>());
                }
                else if (labelType is SeriesLabelType.ScatterPoint)
                {
                    // Outside scatter labels attach to each data point.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<ScatterDataPointAnnotation>());
                }
                else
                {
                    // Any series annotation except the full-series one.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
                        new NotSelector(new AnnotationTypeSelector<FullSeriesAnnotation>()));
                }
                // Ends the Manual case.
                break;
            // Same routing as Inside.
            case LabelPlacementManualInner:
                // Full labels are skipped.
                if (labelType is SeriesLabelType.Full)
                {
                    // Returns without injecting a label.
                    return package;
                }
                // Non-Full labels go under the series graphics nodes.
                parentSelector = new AllSelector(
                    plotSelector,
                    new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>());
                // Ends the ManualInner case.
                break;
            // Stacked area definitions take precedence over the label type, so even Full labels go
            // under the series graphics there.
            case LabelPlacementManualRelative:
                if (plotDefinition is StackedAreaPlotDefinition or Stacked100AreaPlotDefinition)
                {
                    // Both stacked area kinds use the series graphics as parent.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>());
                }
                else if (labelType is SeriesLabelType.Full)
                {
                    // Full labels attach to the full-series node.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<FullSeriesAnnotation>());
                }
                else if (labelType is SeriesLabelType.ScatterPoint)
                {
                    // Scatter labels attach to each data point.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<ScatterDataPointAnnotation>());
                }
                else
                {
                    // Any series annotation except the full-series one.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
                        new NotSelector(new AnnotationTypeSelector<FullSeriesAnnotation>()));
                }
                // Ends the ManualRelative case.
                break;
            // Every label type, including Full, goes under the series graphics.
            case LabelPlacementManualInnerRadial:
                // The series graphics nodes are the parent.
                parentSelector = new AllSelector(
                    plotSelector,
                    new AnnotationTypeSelector<PlotSeriesGraphicsAnnotation>());
                // Ends the ManualInnerRadial case.
                break;
            // These three placements accept only Full labels.
            case LabelPlacementSeriesOutside:
            // Falls through to the shared handling.
            case LabelPlacementManualPlotPosition:
            // Falls through to the shared handling.
            case LabelPlacementManualClosestDatapointRelative:
                // Non-Full labels are skipped for these placements.
                if (labelType is not SeriesLabelType.Full)
                {
                    // Returns without injecting a label.
                    return package;
                }
                // Full labels attach to the full-series node.
                parentSelector = new AllSelector(
                    plotSelector,
                    new AnnotationTypeSelector<FullSeriesAnnotation>());
                // Ends the shared case.
                break;
            // Only ScatterPoint and Full labels are placed. Other types are skipped.
            case LabelPlacementSeriesAutomatic:
                if (labelType is SeriesLabelType.ScatterPoint)
                {
                    // Scatter labels attach to each data point.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<ScatterDataPointAnnotation>());
                }
                else if (labelType is SeriesLabelType.Full)
                {
                    // Full labels attach to the full-series node.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<FullSeriesAnnotation>());
                }
                else
                {
                    // Every other type is skipped.
                    return package;
                }
                // Ends the Automatic case.
                break;
            // Outside has no Full check, so a Full label goes under the series annotations that
            // are not full-series nodes.
            case LabelPlacementOutside:
                if (labelType is SeriesLabelType.ScatterPoint)
                {
                    // Scatter labels attach to each data point.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<ScatterDataPointAnnotation>());
                }
                else
                {
                    // Any series annotation except the full-series one.
                    parentSelector = new AllSelector(
                        plotSelector,
                        new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
                        new NotSelector(new AnnotationTypeSelector<FullSeriesAnnotation>()));
                }
                // Ends the Outside case.
                break;
            // Point and radial or radar placements all share one parent for every label type.
            case LabelPlacementPointOuter:
            // Falls through to the shared handling.
            case LabelPlacementPointInner:
            // Falls through to the shared handling.
            case LabelPlacementPointCenter:
            // Falls through to the shared handling.
            case LabelPlacementManualOuterRadial:
            // Falls through to the shared handling.
            case LabelPlacementManualRadar:
                // Any series annotation except the full-series one.
                parentSelector = new AllSelector(
                    plotSelector,
                    new AnnotationTypeSelector<IPlotSeriesAnnotation>(),
                    new NotSelector(new AnnotationTypeSelector<FullSeriesAnnotation>()));
                // Ends the shared case.
                break;
            // Placement types not listed above produce no series label.
            default:
                // Returns without injecting a label.
                return package;
        }

        package = package.InjectNode(
                node: syntaxNode,
                selector: new AllSelector(
                        parentSelector,
                        new FakeChildSelector(
                            fakeChild: syntaxNode,
                            childSelector: new AllSelector(
                                customization.Selector,
                                new IsVisibleSelector()
                                ),
                            null
                        )
                    ),
                InjectionMode.Append
                );
        // Returns the package with the label appended under the chosen parent.
        return package;
    }
    #endregion
}
