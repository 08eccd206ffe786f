/*
 * Clones only the shape whose key equals the given key and whose type the factory supports. It
 * hands the actual copy to the factory cloner for that shape's type, always with the fixed new
 * key.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class KeyBasedAuxiliaryShapeCloner(AuxiliaryShapeKey key, AuxiliaryShapeKey newKey) : IAuxiliaryShapeCloner {
    public IAuxiliaryShape Clone(IAuxiliaryShape source, ImmutableArray<IAuxiliaryShape> plotDefAuxShapes) =>
        AuxiliaryShapeClonerFactory.GetCloner(source.ShapeType, newKey).Clone(source, plotDefAuxShapes);

    public bool IsMatching(IAuxiliaryShape source) =>
        source.Key == key && AuxiliaryShapeClonerFactory.IsSupported(source.ShapeType);
}
