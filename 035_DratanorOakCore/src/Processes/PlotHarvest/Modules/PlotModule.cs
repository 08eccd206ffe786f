/*
 * Turns value-axis settings and value-axis nodes of the syntax tree into axis definitions, styles
 * and renderable visuals. Value-axis nodes directly under the tree root are filtered by their
 * logical key. Each one is built into a visual from its resolved style, number label template,
 * title and breaks. The axes are then sorted into a primary and a secondary slot by the side of
 * the plot they sit on. Definitions are built separately, from configuration alone, choosing a
 * linear or funnel axis by axis type.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.Primitives;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Grunt.Chromatics;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Dratanor.Oak.Core.Processes.PlotHarvest.Modules
{
    /// <summary>
    /// Groups one plot's categories, series, auxiliaries, auxiliary shapes and clipping under a
    /// primary index; the generated equality compares each ImmutableArray by its underlying array
    /// reference, not by contents.
    /// </summary>
    public record struct PlotPart(
        int PrimaryIndex,
        ImmutableArray<Category> Categories,
        ImmutableArray<CategoricalSpaceSeries> Series,
        ImmutableArray<IPlotAuxiliary> Auxiliaries,
        ImmutableArray<IPlotAuxiliaryShape> AuxiliaryShapes,
        ClippingAxisStyle Clipping);

    /// <summary>
    /// Builds value-axis definitions, styles and visuals from the syntax tree.
    /// </summary>
    public static class ValueAxisModule
    {
        public static IValueAxisDefinition CreateValueAxisDefinition(ValueAxisConfiguration axisConfiguration)
        {
            // Only SyncResolutionAndSettings turns on minor-gridline coercion; other
            // synchronization modes are still forwarded as AxisSynchronization but leave this
            // false.
            var synchronizeMinorGridlines = axisConfiguration.AxisSynchronization == AxisSynchronization.SyncResolutionAndSettings;

            // Funnel axes take only min, max and major values, so overflow, breaks and
            // synchronization settings are dropped for them; any axis type not listed throws
            // rather than falling back.
            return axisConfiguration.AxisType switch
            {
                AxisType.Normal => new LinearValueAxisDefinition(
                    axisConfiguration.MinValue,
                    axisConfiguration.MaxValue,
                    axisConfiguration.MajorValue,
                    synchronizeMinorGridlines,
                    axisConfiguration.AllowOverflow,
                    axisConfiguration.AxisBreaks,
                    axisConfiguration.AxisSynchronization),
                AxisType.Percent => new LinearValueAxisDefinition(
                    axisConfiguration.MinValue,
                    axisConfiguration.MaxValue,
                    axisConfiguration.MajorValue,
                    coerceResolutionAcrossVectors: false,  // Percent never syncs
                    axisConfiguration.AllowOverflow,
                    axisConfiguration.AxisBreaks,
                    axisConfiguration.AxisSynchronization),
                AxisType.Funnel => new FunnelAxisDefinition(
                    axisConfiguration.MinValue,
                    axisConfiguration.MaxValue,
                    axisConfiguration.MajorValue),
                _ => throw new InvalidOperationException($"Unknown axis type: {axisConfiguration.AxisType}")
            };
        }

        /// <summary>
        /// Every property is resolved against the same node path, so values come from that node or
        /// whatever the package resolves for it; the stroke colour is read from FillProperty.
        /// </summary>
        public static ValueAxisStyle CreateValueAxisStyle(ISyntaxNodePath nodePath, ISyntaxPackageResult package)
        {
            var lineThickness = package.ResolveValue<double, LineThicknessProperty>(nodePath);
            var zOrder = package.ResolveValue<int, ZOrderProperty>(nodePath);
            var stroke = package.ResolveValue<Color, FillProperty>(nodePath);
            var position = package.ResolveValue<Position, PositionProperty>(nodePath);
            var tickmarkPosition = package.ResolveValue<TickmarkPosition, TickmarkPositionProperty>(nodePath);
            var valueAxisStyle = new ValueAxisStyle(stroke, position, tickmarkPosition, zOrder, lineThickness);
            return valueAxisStyle;
        }

        /// <summary>
        /// Reads the primary and secondary value axes from the syntax tree and builds one visual
        /// per axis, each with its own axis breaks.
        /// </summary>
        public static (IValueAxisVisual? Primary, IValueAxisVisual? Secondary) HarvestValueAxisPair(
            IPlotSyntaxAnnotation plotAnnotation,
            ISyntaxPackageResult package, SyntaxTreeRenderer renderer) =>
                HarvestValueAxisPair(plotAnnotation.ValueAxisConfiguration.ValueAxisKey, package, renderer);

        public static (IValueAxisVisual? Primary, IValueAxisVisual? Secondary) HarvestValueAxisPair(ValueAxisKey valueAxisKey,
            ISyntaxPackageResult package, SyntaxTreeRenderer renderer)
        {
            // Only direct children of the root node are searched, so a value-axis node nested
            // deeper is never matched even if its key agrees.
            return ResolveAxisPair(
                new SyntaxNodePath(package.SyntaxTree.RootNode)
                    .GetDirectDescendents<ValueAxisAnnotation>()
                    .Where(x => x.Annotation.LogicalValueAxisKey == valueAxisKey),
                package, renderer);
        }

        public static (IValueAxisVisual? Primary, IValueAxisVisual? Secondary) ResolveAxisPair(
            IEnumerable<SyntaxNodePath<ValueAxisAnnotation>> valueAxes,
            ISyntaxPackageResult package, SyntaxTreeRenderer renderer)
        {
            // The projection is lazy, so each of the two lookups below runs CreateValueAxis again
            // over the sequence until it reaches its first match.
            var axes = valueAxes.Select(x => CreateValueAxis(x, package, renderer));
            // Left or Top makes an axis primary and Right or Bottom makes it secondary; for two
            // Left axes only the first is kept, any other position is ignored, and a slot with no
            // match is null.
            var primaryAxis = axes.Where(x => x.Style.Position is Position.Left or Position.Top).FirstOrDefault();
            var secondaryAxis = axes.Where(x => x.Style.Position is Position.Right or Position.Bottom).FirstOrDefault();
            return (primaryAxis, secondaryAxis);
        }

        /// <summary>
        /// The node supplies the style, the label template, the title and the breaks, and its
        /// annotation's producer together with its path identifies the visual.
        /// </summary>
        private static ValueAxisVisual CreateValueAxis(
            SyntaxNodePath<ValueAxisAnnotation> nodePath,
            ISyntaxPackageResult package, SyntaxTreeRenderer renderer)
        {
            var annotation = nodePath.Annotation;
            var valueAxisStyle = CreateValueAxisStyle(nodePath, package);
            var labelTemplate = GetValueLabelTemplate(nodePath, renderer, package);
            var identifier = new SyntaxNodeIdentifier(annotation.Producer, nodePath);
            var axisTitle = AxisTitleModule.HarvestAxisTitle(nodePath, SyntaxPropertyResolver.From(package), renderer);
            // Breaks come only from direct children of the axis node and keep their tree order.
            var axisBreaks = nodePath
                .GetDirectDescendents<AxisBreakAnnotation>()
                .Select(x => new AxisBreakVisual(x))
                .ToImmutableArray();
            var axisVisual = new ValueAxisVisual(identifier, valueAxisStyle, labelTemplate, axisTitle, axisBreaks);
            return axisVisual;
        }

        private static ChartLabelNumberTemplate GetValueLabelTemplate(
            SyntaxNodePath<ValueAxisAnnotation> nodePath,
            SyntaxTreeRenderer renderer, ISyntaxPackageResult package)
        {
            // Only the first label child is used; further label annotations under the same axis
            // are ignored.
            var annotation = nodePath
                .GetDirectDescendents<ValueAxisLabelAnnotation>()
                .FirstOrDefault();

            if (annotation is null)
            {
                // An axis with no label annotation still gets a template, the Empty one, so
                // callers never receive null here.
                return ChartLabelNumberTemplate.Empty;
            }

            return ChartLabelNumberTemplate.Create(annotation,
                SyntaxPropertyResolver.From(package),
                package.AmbientContext,
                package.Properties,
                package.Calculations,
                renderer);
        }
    }
}
