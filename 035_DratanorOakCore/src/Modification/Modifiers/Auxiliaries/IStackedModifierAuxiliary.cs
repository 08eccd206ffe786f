/*
 * Auxiliary spanning two structure dimension keys, a from category and a to category, with no
 * series keys of its own.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.Auxiliaries;

using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Exceptions;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

public interface IStackedModifierAuxiliary : IModifierAuxiliary
{
    StructureDimensionKey FromCategory { get; }
    StructureDimensionKey ToCategory { get; }
}
