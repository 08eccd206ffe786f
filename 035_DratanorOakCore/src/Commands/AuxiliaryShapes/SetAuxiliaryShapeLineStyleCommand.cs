/*
 * Immutable message for changing an auxiliary shape's line dash style; it is addressed by plot
 * definition key, not by page object key.
 */
using Dratanor.Elements.Primitives;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeLineStyleCommand
{
    public SetAuxiliaryShapeLineStyleCommand(
        Line dashStyle,
        IStaticCustomizationTarget target,
        PlotDefinitionKey plotDefinitionKey)
    {
        DashStyle = dashStyle;
        Target = target;
        PlotDefinitionKey = plotDefinitionKey;
    }

    /// <summary>
    /// Holds the dash style as a Line value, which the handler passes unchanged to the dash-style
    /// process.
    /// </summary>
    public Line DashStyle { get; }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public IStaticCustomizationTarget Target { get; }
}
