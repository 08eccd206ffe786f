/*
 * Extends modifier auxiliaries with source and target category dimension keys.
 */
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Modification.Modifiers;

public interface IStackedModifierAuxiliary : IModifierAuxiliary
{
    StructureDimensionKey FromCategory { get; }
    StructureDimensionKey ToCategory { get; }
}
