/*
 * Makes a copy of an arrow auxiliary shape. The copy keeps the source's caps and is keyed by the
 * key given to the cloner. Its endpoints go through AuxiliaryShapePositionCloner, so absolute
 * endpoints shift while other endpoint kinds are reused unchanged. The copy sits one render index
 * above the source, in the same layer.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.PlotRendering.Modules;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class ArrowAuxiliaryShapeCloner(AuxiliaryShapeKey newKey) : IAuxiliaryShapeCloner {
    public IAuxiliaryShape Clone(IAuxiliaryShape source, ImmutableArray<IAuxiliaryShape> plotDefAuxShapes) {
        // The cast throws for any other shape type, so callers check IsMatching first.
        var shape = (ArrowAuxiliaryShape)source;
        var duplicatedFrom = AuxiliaryShapePositionCloner.DuplicatePosition(shape.From);
        var duplicatedTo = AuxiliaryShapePositionCloner.DuplicatePosition(shape.To);
        var duplicatedStartCap = shape.StartCap;
        var duplicatedEndCap = shape.EndCap;
        var duplicatedKey = newKey;
        var renderPosition = source.RenderPosition;
        // The copy takes the source's layer and the index directly above it; the caller decides
        // how to resolve clashes with shapes already at that index.
        renderPosition.Index = source.RenderPosition.Index + 1;

        return new ArrowAuxiliaryShape(
            duplicatedFrom,
            duplicatedTo,
            duplicatedStartCap,
            duplicatedEndCap,
            duplicatedKey,
            renderPosition
        );
    }

    public bool IsMatching(IAuxiliaryShape source) => source is ArrowAuxiliaryShape;
}
