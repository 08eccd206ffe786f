/*
 * Positional record carrying the target, plot definition key and new size mode; as a record it has
 * value equality and supports with-copies.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;

namespace Dratanor.Oak.Core.Commands.AuxiliaryShapes;

public sealed record SetAuxiliaryShapeSizeModeCommand(
    IStaticCustomizationTarget Target,
    PlotDefinitionKey PlotDefinitionKey,
    IAuxiliaryShapeSizeMode SizeMode);
