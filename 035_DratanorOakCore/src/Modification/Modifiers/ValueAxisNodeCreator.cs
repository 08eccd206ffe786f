/*
 * Builds the value-axis part of a plot's syntax tree by threading an ISyntaxPackage through a
 * series of calls, each of which returns the package that later steps must use.
 * CreateValueAxisNodeLegacy does the whole job in one pass: it warns about an inverted manual
 * range, injects the axis at the root, styles it, and adds a label node, an optional gridline node
 * and an optional clipping node under the plot node. CreateValueAxisNode is the key-based path. It
 * creates the axis with its axis-break children but adds no labels, gridlines or clipping. Callers
 * add clipping separately through InjectAxisClippingNodes, choosing the parent node with their own
 * selector. Z-order offsets place gridlines below the axis and the clipping node above it.
 */
using System;
using Dratanor.Elements.Primitives;
using Grunt.Chromatics;
using Grunt.Interchange;
using Dratanor.Oak.Core.Chart;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers.Generation1.Settings;
using Dratanor.Oak.Core.NotificationSystem;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.SyntaxStructure.Selectors;
using Dratanor.Oak.Core.SyntaxStructure.Values;
using Dratanor.Dynamic.Settings;

namespace Dratanor.Oak.Core.Modification.Modifiers;

/// <summary>
/// Stateless helpers; every method takes the current package and returns a new reference, so a
/// caller that ignores a return value loses that step's injections and properties.
/// </summary>
public static class ValueAxisNodeCreator
{
    /// <summary>
    /// Legacy -- Use the <see cref="CreateValueAxisNode(ISyntaxPackage,
    /// PlotDefinitionProducer, PlotConfiguration, ValueAxisSettings, ValueAxisSettings)"/> overload instead with the key based style system
    /// </summary>
    public static ISyntaxPackage CreateValueAxisNodeLegacy(ISyntaxPackage package,
                                                     PlotDefinitionProducer plotOwner,
                                                     PlotConfiguration plotConfiguration,
                                                     SyntaxNode plotNode,
                                                     ValueAxisSettings valueAxisSettings)
    {
        // The range check only reads the settings, and its warning never stops the axis from being
        // built.
        var minValue = valueAxisSettings.MinValue;
        var maxValue = valueAxisSettings.MaxValue;
        // Only a fully manual range is checked; if either end is automatic, no comparison is made,
        // since the automatic value is not known here.
        if (minValue.Mode == AxisValueMode.Manual && maxValue.Mode == AxisValueMode.Manual)
        {
            // When the plot producer sits under a ModifierContextOwner, the warning also carries
            // that modifier's key; otherwise a plot-level notification with only the plot
            // definition key is raised instead.
            if (minValue.Value > maxValue.Value && plotOwner.Parent is ModifierContextOwner parentModifierOwner)
                package = package.SetNotification(new MinMaxSettingsNotification(parentModifierOwner.ModifierKey,
                                                                                            plotOwner.PlotDefinitionKey,
                                                                                            "Minimum axis value is higher than maximum axis value",
                                                                                            NotificationSeverity.Warning));
            else if (minValue.Value > maxValue.Value)
                package = package.SetNotification(new MinMaxPlotSettingsNotification(plotOwner.PlotDefinitionKey,
                                                                                            "Minimum axis value is higher than maximum axis value",
                                                                                            NotificationSeverity.Warning));
        }

        // A hidden axis still keeps any range warning set above, but no axis, label, gridline or
        // clipping node is added.
        if (!valueAxisSettings.ShowAxis)
            return package;

        // The plot node's annotation must implement IPlotSyntaxAnnotation or this cast throws
        // InvalidCastException; it supplies both the axis key and the chart direction used for
        // gridlines.
        var plotAnnotation = (IPlotSyntaxAnnotation) plotNode.Annotation;

        // The axis node is appended at the root of the package, not under the plot node, while the
        // clipping node further down is placed under the plot node.
        var axisNode = GenerateAxisNode(plotOwner, plotConfiguration, valueAxisSettings, plotAnnotation);
        package = package.InjectNode(axisNode, new RootSelector(), InjectionMode.Append);
        // Properties are targeted at this exact node instance. Its z-order is StackIndex + 2008,
        // so with StackIndex 10 the axis gets 2018, above gridlines at 2012 and below the clipping
        // node at 2019.
        ExactNodeSelector relativePostionSetter = new ExactNodeSelector(axisNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex + 2008, relativePostionSetter);
        // In this legacy path a manual label color is set on the axis node itself; the key-based
        // overload sets it on the node's descendants instead.
        if (valueAxisSettings.LabelColor.Mode == SettingMode.Manual)
        {
            var labelColorPropertyValue = new ColorPropertyValue(valueAxisSettings.LabelColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<ForegroundProperty, Color>(labelColorPropertyValue,
                                                                   relativePostionSetter,
                                                                   new NotificationTrace(plotOwner, "Failed to get the color referenced"));
        }
        // Only Manual and LinkToLabel change the line fill; any other mode leaves FillProperty
        // unset, so the fill comes from whatever default the package resolves.
        switch (valueAxisSettings.LineColor.Mode)
        {
            case LinkedColorMode.Manual:
                var fillPropertyValue = new ColorPropertyValue(valueAxisSettings.LineColor.Value, PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, Color>(fillPropertyValue,
                                                                   relativePostionSetter,
                                                                   new NotificationTrace(plotOwner, "Failed to get the color referenced"));
                break;
            // The fill is bound to the node's ForegroundProperty, so the axis line follows the
            // label color, including a manual label color set just above.
            case LinkedColorMode.LinkToLabel:
                package = package.SetProperty<FillProperty, Color>(new PropertyValueBinding<Color, ForegroundProperty>(), relativePostionSetter);
                break;
        }
        package = package.SetProperty<PositionProperty, Position>(valueAxisSettings.Position, relativePostionSetter);
        package = package.SetProperty<TickmarkPositionProperty, TickmarkPosition>(valueAxisSettings.TickPosition, relativePostionSetter);

        package = AddValueAxisLabelNode(package, plotOwner, valueAxisSettings, plotConfiguration);
        package = AddGridlineNodeLegacy(package, plotOwner, valueAxisSettings, plotAnnotation.ChartDirection);

        package = package.SetProperty<LineThicknessProperty, double>(0.1, relativePostionSetter);
        // The 0.1 thickness set just before is a fallback; a manual value overrides it only
        // because it is applied afterwards, so these two calls must stay in this order.
        if (valueAxisSettings.LineThickness.Mode == SettingMode.Manual)
            package = package.SetProperty<LineThicknessProperty, double>(valueAxisSettings.LineThickness.Value, relativePostionSetter);

        // The label and gridline nodes are already added at this point, so turning clipping off
        // only skips the clipping node.
        if (valueAxisSettings.Clipping == ClippingVisibility.None)
            return package;
        // Unlike the axis, the clipping node is appended as a child of the plot node.
        var plotNodeSelector = new ExactNodeSelector(plotNode);
        // The Markers flag is passed to the annotation as a boolean; guideline visibility is
        // handled separately through the thickness below.
        var clippingAxisNode = new SyntaxNode(new ClippingAxisSyntaxAnnotation(plotOwner, valueAxisSettings.Key, valueAxisSettings.Clipping.HasFlag(ClippingVisibility.Markers)));
        var clippingAxisNodeSelector = new ExactNodeSelector(clippingAxisNode);
        package = package.InjectNode(clippingAxisNode, plotNodeSelector, InjectionMode.Append);
        // Clipping colors and line type use PropertyOrigin.Default, while user-picked axis colors
        // use PropertyOrigin.Modifier.
        var clippingAxisLineColorPropertyValue = new ColorPropertyValue(valueAxisSettings.ClippingSettings.LineColor, PropertyOrigin.Default);
        package = package.SetProperty<FillProperty, Color>(clippingAxisLineColorPropertyValue, clippingAxisNodeSelector, new NotificationTrace(plotOwner, "Could not resolve the color"));
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex + 2009, clippingAxisNodeSelector);
        package = package.SetProperty<LineProperty, Dratanor.Elements.Primitives.Line>(new LineKeyValue(valueAxisSettings.ClippingSettings.LineTypeKey, PropertyOrigin.Default), clippingAxisNodeSelector);
        // Without the Guidlines flag the thickness is 0, so with Clipping set to Markers alone the
        // node exists but draws no visible guideline.
        var linethickness = valueAxisSettings.Clipping.HasFlag(ClippingVisibility.Guidlines) ? valueAxisSettings.ClippingSettings.LineThickness : 0;
        package = package.SetProperty<LineThicknessProperty, double>(linethickness, clippingAxisNodeSelector);

        return package;
    }

    /// <summary>
    /// The key-based overload takes two settings objects: valueAxisSettings drives styling and
    /// position, while logicalValueAxisSettings supplies the logical axis key and the axis breaks.
    /// Its z-order is a RelativeZOrderValue of 2008 rather than a sum computed from StackIndex. It
    /// adds no label, gridline or clipping nodes.
    /// </summary>
    public static ISyntaxPackage CreateValueAxisNode(ISyntaxPackage package,
                                                     PlotDefinitionProducer producer,
                                                     PlotConfiguration plotConfiguration,
                                                     ValueAxisSettings valueAxisSettings,
                                                     ValueAxisSettings logicalValueAxisSettings)
    {

        var minValue = valueAxisSettings.MinValue;
        var maxValue = valueAxisSettings.MaxValue;

        if (minValue.Mode == AxisValueMode.Manual && maxValue.Mode == AxisValueMode.Manual)
        {
            if (minValue.Value > maxValue.Value && producer.Parent is ModifierContextOwner parentModifierOwner)
                package = package.SetNotification(new MinMaxSettingsNotification(parentModifierOwner.ModifierKey,
                                                                                  producer.PlotDefinitionKey,
                                                                                  "Minimum axis value is higher than maximum axis value",
                                                                                  NotificationSeverity.Warning));
            else if (minValue.Value > maxValue.Value)
                package = package.SetNotification(new MinMaxPlotSettingsNotification(producer.PlotDefinitionKey,
                                                                                     "Minimum axis value is higher than maximum axis value",
                                                                                     NotificationSeverity.Warning));
        }

        // The annotation receives both keys, the visual key first and the logical key second.
        var valueAxisNode = new SyntaxNode(new ValueAxisAnnotation(producer,
                                                                   valueAxisSettings.Key,
                                                                   logicalValueAxisSettings.Key,
                                                                   plotConfiguration.ValueAxisNumberFormatFromData,
                                                                   valueAxisSettings.Position));
        package = package.InjectNode(valueAxisNode, new RootSelector(), InjectionMode.Append);
        ExactNodeSelector nodeSelector = new ExactNodeSelector(valueAxisNode);

        // Each configured break gets its own child node under the axis node, appended in
        // enumeration order and tagged with the logical axis key and that break's key.
        if (!logicalValueAxisSettings.AxisBreakSetting.AxisBreaks.IsEmpty)
        {
            foreach (var axisBreak in logicalValueAxisSettings.AxisBreakSetting.AxisBreaks)
            {
                var breakNode = new SyntaxNode(new AxisBreakAnnotation(producer,
                                                                       logicalValueAxisSettings.Key,
                                                                       axisBreak.AxisBreakKey));

                package = package.InjectNode(breakNode, nodeSelector, InjectionMode.Append);

            }
        }

        // Here the label color targets every descendant of the axis node, including the break
        // nodes just injected, but not the axis node itself.
        if (valueAxisSettings.LabelColor.Mode == SettingMode.Manual)
        {
            var labelColorPropertyValue = new ColorPropertyValue(valueAxisSettings.LabelColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<ForegroundProperty, Color>(labelColorPropertyValue,
                                          new DescendantsOfSelector(nodeSelector),
                                          new NotificationTrace(producer, "Failed to get the color referenced"));
        }

        // Same fill rules as the legacy path: Manual sets a color, LinkToLabel binds fill to the
        // axis node's own foreground, and other modes set nothing.
        switch (valueAxisSettings.LineColor.Mode)
        {
            case LinkedColorMode.Manual:
                var fillPropertyValue = new ColorPropertyValue(valueAxisSettings.LineColor.Value, PropertyOrigin.Modifier);
                package = package.SetProperty<FillProperty, Color>(fillPropertyValue,
                                                                   nodeSelector,
                                                                   new NotificationTrace(producer, "Failed to get the color referenced"));
                break;
            case LinkedColorMode.LinkToLabel:
                package = package.SetProperty<FillProperty, Color>(new PropertyValueBinding<Color, ForegroundProperty>(), nodeSelector);
                // The z-order, position and tick position are set after the fill, all on the exact
                // axis node.
                break;
        }

        package = package.SetProperty<ZOrderProperty, int>(new RelativeZOrderValue(2008, PropertyOrigin.Default), nodeSelector);
        package = package.SetProperty<PositionProperty, Position>(valueAxisSettings.Position, nodeSelector);
        package = package.SetProperty<TickmarkPositionProperty, TickmarkPosition>(valueAxisSettings.TickPosition, nodeSelector);

        // The returned package has the range warning, the axis node and its break children, but no
        // clipping; callers add clipping with InjectAxisClippingNodes.
        return package;
    }

    /// <summary>
    /// Shares the clipping logic of the legacy path, but the caller chooses the parent through
    /// nodeSelector, and any ISyntaxNodeProducer can own the node. If Clipping is None, the package
    /// is returned unchanged.
    /// </summary>
    public static ISyntaxPackage InjectAxisClippingNodes(ISyntaxPackage package,
                                                         ISyntaxNodeProducer owner,
                                                         ISyntaxNodeSelector nodeSelector,
                                                         ValueAxisSettings valueAxisSettings)
    {

        // None means no clipping node is injected at all, not an empty one.
        if (valueAxisSettings.Clipping == ClippingVisibility.None)
            return package;

        // The annotation gets the visual axis key and whether markers are clipped.
        var clippingAxisNode = new SyntaxNode(new ClippingAxisSyntaxAnnotation(owner, valueAxisSettings.Key, valueAxisSettings.Clipping.HasFlag(ClippingVisibility.Markers)));
        // Because the node is appended under every node that nodeSelector matches, a broad
        // selector could yield more than one placement, while this exact selector styles only this
        // node instance.
        var clippingAxisNodeSelector = new ExactNodeSelector(clippingAxisNode);
        package = package.InjectNode(clippingAxisNode, nodeSelector, InjectionMode.Append);
        var clippingAxisLineColorPropertyValue = new ColorPropertyValue(valueAxisSettings.ClippingSettings.LineColor, PropertyOrigin.Default);
        package = package.SetProperty<FillProperty, Color>(clippingAxisLineColorPropertyValue, clippingAxisNodeSelector, new NotificationTrace(owner, "Could not resolve the color"));
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex + 2009, clippingAxisNodeSelector);
        package = package.SetProperty<LineProperty, Dratanor.Elements.Primitives.Line>(new LineKeyValue(valueAxisSettings.ClippingSettings.LineTypeKey, PropertyOrigin.Default), clippingAxisNodeSelector);
        // Guidelines are shown only with the Guidlines flag; otherwise the thickness is 0, as in
        // the legacy path.
        var linethickness = valueAxisSettings.Clipping.HasFlag(ClippingVisibility.Guidlines) ? valueAxisSettings.ClippingSettings.LineThickness : 0;
        package = package.SetProperty<LineThicknessProperty, double>(linethickness, clippingAxisNodeSelector);

        return package;
    }

    /// <summary>
    /// Used only by the legacy path. The gridline node is appended at the root once ShowGridlines
    /// is true, with no other styling than z-order and thickness.
    /// </summary>
    [Obsolete("Use the static style system")]
    private static ISyntaxPackage AddGridlineNodeLegacy(ISyntaxPackage package,
                                                  ISyntaxNodeProducer owner,
                                                  ValueAxisSettings valueAxisSettings,
                                                  ChartDirection chartDirection)
    {
        // With gridlines off, no node is added and the package passes through unchanged.
        if (!valueAxisSettings.ShowGridlines)
            return package;

        // The chart direction from the plot annotation is handed to the gridline annotation.
        var gridlineNode = new SyntaxNode(new GridlineAnnotation(owner, chartDirection));
        package = package.InjectNode(gridlineNode, new RootSelector(), InjectionMode.Append);

        // At StackIndex + 2002 the gridlines sit six steps below the legacy axis at + 2008, and
        // their thickness is fixed at 0.1 with no setting to override it.
        var gridlineSelector = new ExactNodeSelector(gridlineNode);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex + 2002, gridlineSelector);
        package = package.SetProperty<LineThicknessProperty, double>(0.1, gridlineSelector);
        return package;
    }

    /// <summary>
    /// Adds the axis label node under the axis with the given key, so the axis node must already be
    /// in the package, as it is when the legacy path calls this after injecting it. The label
    /// z-order is StackIndex itself, and a manual label color and the number format settings are
    /// applied to the label's descendants with Modifier origin.
    /// </summary>
    private static ISyntaxPackage AddValueAxisLabelNode(ISyntaxPackage package,
                                                        ISyntaxNodeProducer owner,
                                                        ValueAxisSettings valueAxisSettings,
                                                        PlotConfiguration plotConfiguration)
    {
        // The text flow node inherits its data pointer and becomes the child that holds the label
        // text.
        var textFlowNode = new SyntaxNode(new TextFlowSyntaxAnnotation(owner, InheritDataPointer.Instance));
        // The placement receives the inverse of ShowMajorLabels, so ShowMajorLabels = false passes
        // true.
        AxisLabelPlacementOutside labelPlacement = new AxisLabelPlacementOutside(!valueAxisSettings.ShowMajorLabels);

        // The label reads from the value-axis data pointer and gets the number-format-from-data
        // flag from the plot configuration.
        var labelNode = new SyntaxNode(new ValueAxisLabelAnnotation(owner, SpecialDataPointer.ValueAxis, valueAxisSettings.Key, labelPlacement, plotConfiguration.ValueAxisNumberFormatFromData),
                                       textFlowNode);
        package = package.InjectNode(labelNode, new ValueAxisSelector(valueAxisSettings.Key), InjectionMode.Append);
        // Label properties are targeted by axis key, not by the exact node injected above.
        var labelNodeSelector = new ValueAxisLabelSelector(valueAxisSettings.Key);
        package = package.SetProperty<ZOrderProperty, int>(package.StackIndex, labelNodeSelector);

        // The color goes to the label's descendants, such as the text flow node, so the label text
        // takes it.
        if (valueAxisSettings.LabelColor.Mode == SettingMode.Manual)
        {
            var colorPropertyValue = new ColorPropertyValue(valueAxisSettings.LabelColor.Value, PropertyOrigin.Modifier);
            package = package.SetProperty<ForegroundProperty, Color>(colorPropertyValue,
                                                                   new DescendantsOfSelector(labelNodeSelector),
                                                                   new NotificationTrace(owner, "Failed to get the color referenced"));
        }

        package = valueAxisSettings.NumberFormatSettings.Apply(new DescendantsOfSelector(labelNodeSelector), package, PropertyOrigin.Modifier);

        // The returned package now holds the label subtree with its z-order, optional color and
        // number formatting.
        return package;
    }

    /// <summary>
    /// Builds the legacy axis node without injecting it; the logical axis key comes from the plot
    /// annotation's value-axis configuration rather than from a second settings object.
    /// </summary>
    private static SyntaxNode GenerateAxisNode(PlotDefinitionProducer producer,
                                               PlotConfiguration plotConfiguration,
                                               ValueAxisSettings valueAxisSettings,
                                               IPlotSyntaxAnnotation plotGroupAnnotation)
        =>
            new SyntaxNode(new ValueAxisAnnotation(producer,
                                                   valueAxisSettings.Key,
                                                   plotGroupAnnotation.ValueAxisConfiguration.ValueAxisKey,
                                                   plotConfiguration.ValueAxisNumberFormatFromData,
                                                   valueAxisSettings.Position));
}
