/*
 * Holds one harvested plot node with its syntax path, its grid cell position and span, and an
 * optional category key.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.PlotHarvest;
public record PlotHarvesterPlotNode(
    SyntaxNodePath<IPlotSyntaxAnnotation> NodePath,
    int ColumnIndex,
    int RowIndex,
    int ColumnSpan,
    int RowSpan,
    StructureDimensionKey? CategoryKey);
