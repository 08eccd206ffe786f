/*
 * Maps an AuxiliaryShapeKey to its AuxiliaryShapeType; the nullable return allows for no type.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Services;

public interface IAuxiliaryShapeTypeResolver
{
    AuxiliaryShapeType? ResolveType(AuxiliaryShapeKey key);
}
