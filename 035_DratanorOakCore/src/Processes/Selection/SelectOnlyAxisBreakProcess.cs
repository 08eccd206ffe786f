/*
 * Produces a plot selection that holds only one axis break annotation for a fixed plot definition.
 * Resolve never reads its input, so the incoming plot selection is neither kept nor merged; each
 * call builds a new selection from the two stored values.
 */
using Dratanor.Oak.Core.Behavior;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SelectionSystem;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Processes.Selection;

public class SelectOnlyAxisBreakProcess : IProcess<PlotSelectionResult, PlotSelection>
{
    private readonly AxisBreakAnnotation _axisBreakAnnotation;
    private readonly PlotDefinitionKey _plotDefinitionKey;

    public SelectOnlyAxisBreakProcess(
        PlotDefinitionKey plotDefinitionKey,
        AxisBreakAnnotation axisBreakAnnotation)
    {
        _plotDefinitionKey = plotDefinitionKey;
        _axisBreakAnnotation = axisBreakAnnotation;
    }

    public PlotSelection Resolve(PlotSelectionResult input)
    {
        IAxisBreakSelection selection = new AxisBreakSelection(_axisBreakAnnotation);
        return PlotSelection.Create(_plotDefinitionKey, selection);
    }
}
