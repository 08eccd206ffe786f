/*
 * Finds an auxiliary shape's type by its key: the result inspector looks the shape up, and the
 * shape's ShapeType is returned, or null when the inspector finds no shape for that key.
 */
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.Services
{
    public sealed class AuxiliaryShapeTypeResolver : IAuxiliaryShapeTypeResolver
    {
        private readonly IResultInspector _resultInspector;

        public AuxiliaryShapeTypeResolver(IResultInspector resultInspector)
        {
            _resultInspector = resultInspector;
        }

        public AuxiliaryShapeType? ResolveType(AuxiliaryShapeKey key)
        {
            IAuxiliaryShape? auxiliaryShape = _resultInspector.FindAuxiliaryShape(key);
            return auxiliaryShape?.ShapeType;
        }
    }
}
