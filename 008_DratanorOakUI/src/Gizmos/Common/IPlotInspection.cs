/*
 * Answers geometry questions about one plot on a page, each keyed by a plot definition, a page
 * object and a project result. It gives transform matrices by int key, interaction points for a
 * syntax node path within given plot bounds, an optional origin value with its clipping location,
 * and arrangement data.
 */
using System.Collections.Immutable;
using System.Windows;
using System.Windows.Media;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Elements;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.UI.Gizmos.Common
{
    public interface IPlotInspection
    {
        ImmutableDictionary<int, Matrix> CreateChartTransform(PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, ProjectResult projectResult);
        
        ImmutableArray<InteractionPoint> FindInteractionPoints(ProjectResult projectResult, PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey, ISyntaxNodePath nodePath, Rect plotBounds);
        
        (double Value, ClippingLocation ClippingLocation)? GetOrigo(int vectorIndex, PlotDefinitionKey plotDefinitionKey, PageObjectKey pageObjectKey, ProjectResult projectResult);

        PlotInfo GetPlotInfo(ProjectResult projectResult, PageObjectKey pageObjectKey, PlotDefinitionKey plotDefinitionKey);

        /// <summary>
        /// Gathers page object bounds, the plot control and two sets of arrange data; as a record
        /// it compares by value.
        /// </summary>
        public sealed record PlotInfo(
            Library.Geometry.Rectangle PageObjectBounds,
            IPlotControl PlotControl,
            PlotControlArrangeData PlotControlArrangeData,
            TableElement.ArrangeData ArrangeData);
    }
}
