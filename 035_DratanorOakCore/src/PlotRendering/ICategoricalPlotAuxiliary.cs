namespace Dratanor.Oak.Core.PlotRendering;

using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

/// <summary>
/// Represents an auxiliary subannotation placed on a <see cref="IPlotSyntaxAnnotation"/>,
/// for example an <see cref="ICagrAuxiliary"/>, error bars, best-case/worst-case range, trend line,
/// or a line extending a line at an exposed edge.
/// </summary>
/// <remarks>
/// <para>
/// Auxiliaries are lines positioned relative to a specific category index, 
/// which is what allows them to be placed, extended or moved during Set.
/// </para>
/// </remarks>
public interface ICategoricalPlotAuxiliary : IPlotAuxiliary
{
    /// <summary>
    /// The category indices at the auxiliary's two ends.
    /// </summary>
    int FromCategoryIndex { get; }
    int ToCategoryIndex { get; }
}
