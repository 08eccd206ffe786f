using System;
using System.Collections.Immutable;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Dratanor.Elements.Results;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.PlotRendering.Mapping;
using Dratanor.Oak.Core.PlotRendering.Plots;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    /// <summary>
    /// Reads one plot's layout out of a project result: the element of the page object that lays the
    /// plot out, the plot's arranged vectors and, from their plot spaces, the value axes' transforms and
    /// origins and the points where the plot's data points end. Every lookup gives null (or nothing)
    /// when the page object or the plot is not in the result.
    /// </summary>
    public sealed class PlotInspection : IPlotInspection
    {
        private readonly IResultInspection _resultInspection;

        public PlotInspection(IResultInspection resultInspection)
        {
            _resultInspection = resultInspection ?? throw new ArgumentNullException(nameof(resultInspection));
        }

        public ImmutableDictionary<int, Matrix> CreateChartTransform(PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, ProjectResult projectResult)
        {
            var transforms = ImmutableDictionary.CreateBuilder<int, Matrix>();
            foreach (var package in FindVectorPackages(projectResult, pageObjectKey, plotDefinitionKey))
            {
                if (package.Space is not ICategoricalPlotSpace space) continue;
                // A value v lies at origo + v * resolution along the growth direction, as the space
                // places it; the value runs along Y in a space with a vertical value axis, else along X.
                // A break in the axis is no linear map and is left out.
                var resolution = space.ValueAxis.Resolution;
                transforms[package.PlotVector.PrimaryIndex] = space is IVerticalValueAxisPlotSpace
                    ? new Matrix(1, 0, 0, resolution * space.GrowthDirection.Y, 0, space.Origo.Y)
                    : new Matrix(resolution * space.GrowthDirection.X, 0, 0, 1, space.Origo.X, 0);
            }

            return transforms.ToImmutable();
        }

        public ImmutableArray<InteractionPoint> FindInteractionPoints(ProjectResult projectResult, PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ISyntaxNodePath nodePath, Rect plotBounds)
        {
            // The node path's vector (its cell's row or column in a table) limits the points to that
            // vector; a path outside any vector takes them all.
            var vectorIndex = nodePath.GetPlotVectorIndex();
            return FindVectorPackages(projectResult, pageObjectKey, plotDefinitionKey)
                   .Where(x => vectorIndex == null || x.PlotVector.PrimaryIndex == vectorIndex)
                   .SelectMany(x => x.ArrangeMap.OfType<ISeriesMapElement>())
                   .Select(x => new InteractionPoint(x.BarPoint.CategoryKey, x.BarPoint.SeriesKey, GetValueEnd(x)))
                   .Where(x => plotBounds.Contains(x.Position.X, x.Position.Y))
                   .ToImmutableArray();
        }

        public (double Value, ClippingLocation ClippingLocation)? GetOrigo(int vectorIndex, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, ProjectResult projectResult)
        {
            var package = FindVectorPackages(projectResult, pageObjectKey, plotDefinitionKey)
                .FirstOrDefault(x => x.PlotVector.PrimaryIndex == vectorIndex);
            if (package?.Space is not ICategoricalPlotSpace space) return null;

            // Zero on the vector's value axis; an axis that starts above zero (or ends below it)
            // pins it to that end and says so.
            var (position, clippingLocation) = space.ValueClippedPosition(0);
            return (position, clippingLocation);
        }

        public IPlotInspection.PlotInfo GetPlotInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
        {
            var renderResult = _resultInspection.FindRenderResult(projectResult, pageObjectKey);
            if (renderResult == null) return null;

            return FindPlotInfo(renderResult, renderResult.ArrangeResult.ActualBounds, plotDefinitionKey);
        }

        private ImmutableArray<PlotVectorArrangePackage> FindVectorPackages(ProjectResult projectResult, PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey)
            => GetPlotInfo(projectResult, pageObjectKey, plotDefinitionKey)?.PlotControlArrangeData.VectorPackages ?? ImmutableArray<PlotVectorArrangePackage>.Empty;

        /// <summary>
        /// Depth-first through the page object's render results: the first element that holds the
        /// plot's control and arranged it.
        /// </summary>
        private static IPlotInspection.PlotInfo FindPlotInfo(RenderResult renderResult, Library.Geometry.Rectangle pageObjectBounds, PlotDefinitionKey plotDefinitionKey)
        {
            var arrangeResult = renderResult.ArrangeResult;
            if (arrangeResult.Data is TableElement.ArrangeData arrangeData && arrangeResult.Element is IPlotContainingElement element)
            {
                var plotControl = element.Plots.FirstOrDefault(x => x.Plot?.PlotDefinitionKey == plotDefinitionKey);
                if (plotControl != null && arrangeData.PlotData.GetPlotControlData<PlotControlArrangeData>(plotControl) is { } plotControlArrangeData)
                    return new IPlotInspection.PlotInfo(pageObjectBounds, plotControl, plotControlArrangeData, arrangeData);
            }

            foreach (var childResult in renderResult.ChildResults)
            {
                var plotInfo = FindPlotInfo(childResult, pageObjectBounds, plotDefinitionKey);
                if (plotInfo != null) return plotInfo;
            }

            return null;
        }

        /// <summary>
        /// The middle of the bar's end away from its axis: the top of a column, the right end of a
        /// bar, the other end for a negative value.
        /// </summary>
        private static Library.Geometry.Point GetValueEnd(ISeriesMapElement bar)
        {
            var bounds = bar.BarPoint.Bounds;
            var negative = bar.BarPoint.Value < 0;
            return bar.ChartDirection == ChartDirection.Horizontal
                ? new Library.Geometry.Point(bounds.CenterX, negative ? bounds.Bottom : bounds.Top)
                : new Library.Geometry.Point(negative ? bounds.Left : bounds.Right, bounds.CenterY);
        }
    }
}
