/*
 * Carries the plot definition key and the customization target to send to the back.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public record SendAuxiliaryShapeToBackCommand(
    PlotDefinitionKey PlotDefinitionKey,
    IStaticCustomizationTarget Target);
