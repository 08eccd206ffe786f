/*
 * Carries the customization target to remove, which may be one shape, shapes of a type, all shapes
 * or a composite, and the plot definition key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed class RemoveAuxiliaryShapeCommand(IStaticCustomizationTarget target, PlotDefinitionKey plotDefinitionKey)
{
    public PlotDefinitionKey PlotDefinitionKey { get; } = plotDefinitionKey;
    public IStaticCustomizationTarget Target { get; } = target;
}
