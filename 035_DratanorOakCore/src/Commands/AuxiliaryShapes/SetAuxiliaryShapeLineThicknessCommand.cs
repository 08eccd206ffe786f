/*
 * Immutable message for setting an auxiliary shape's line thickness, carrying the thickness as a
 * double plus the target and plot definition key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class SetAuxiliaryShapeLineThicknessCommand
{
    public SetAuxiliaryShapeLineThicknessCommand(double thickness, IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
    {
        // The thickness is stored without any range check, so zero or negative values reach the
        // handler as given.
        Thickness = thickness;
        Target = target;
        PlotDefinitionKey = plotDefinitionKey;
    }

    public PlotDefinitionKey PlotDefinitionKey { get; }

    public IStaticCustomizationTarget Target { get; }

    public double Thickness { get; }
}
