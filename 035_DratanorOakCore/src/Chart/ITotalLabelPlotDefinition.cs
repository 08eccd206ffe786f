using Dratanor.Oak.Core.Commands.TotalLabels;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.LabelPlacement.Options;
using Dratanor.Oak.Core.SyntaxStructure.Compound;

namespace Dratanor.Oak.Core.Chart;

public interface ITotalLabelPlotDefinition : IPlotDefinition
{
    /// <summary>
    /// Where the total label of each stack or cluster is placed.
    /// </summary>
    ILabelPlacement TotalLabelPlacement { get; }
    ITotalLabelPlotDefinition WithTotalLabelPlacement(ILabelPlacement labelPlacement);
}
