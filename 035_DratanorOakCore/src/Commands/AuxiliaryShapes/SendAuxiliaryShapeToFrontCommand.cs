namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;

/// <summary>
///     Command that sends the targeted auxiliary shapes to the front.
/// </summary>
public record SendAuxiliaryShapeToFrontCommand(PlotDefinitionKey PlotDefinitionKey, IStaticCustomizationTarget Target);
