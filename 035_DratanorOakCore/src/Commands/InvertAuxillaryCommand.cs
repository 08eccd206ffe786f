/*
 * Command record carrying the modifier auxiliary key to invert.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
namespace Dratanor.Oak.Core.Commands;

public sealed record InvertAuxillaryCommand(ModifierAuxiliaryKey AuxiliaryKey);
