/*
 * Makes a copy of a rectangle-style auxiliary shape; textboxes use it too. The copy keeps the
 * source's ShapeType, content and size mode. Its position goes through
 * AuxiliaryShapePositionCloner, and it is keyed by the cloner's key. The copy sits one render
 * index above the source in the same layer.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses.AuxiliaryShapes;

public sealed class RectangleAuxiliaryShapeCloner(AuxiliaryShapeKey newKey) : IAuxiliaryShapeCloner {
    public IAuxiliaryShape Clone(IAuxiliaryShape source, ImmutableArray<IAuxiliaryShape> plotDefAuxShapes) {
        // The cast throws for shapes of other classes, so IsMatching must be checked first.
        var shape = (RectangleAuxiliaryShape)source;
        var duplicatedPosition = AuxiliaryShapePositionCloner.DuplicatePosition(shape.Position);
        var duplicatedKey = newKey;
        // The type is copied rather than fixed, so a textbox stays a textbox.
        var duplicatedType = shape.ShapeType;
        var duplicatedContent = shape.Content;
        var duplicatedSize = shape.SizeMode;
        var renderPosition = source.RenderPosition;
        // The index is raised by one within the source's layer; shifting the shapes around it is
        // up to the caller.
        renderPosition.Index = source.RenderPosition.Index + 1;

        return new RectangleAuxiliaryShape(
            duplicatedPosition,
            duplicatedKey,
            duplicatedType,
            duplicatedContent,
            duplicatedSize,
            renderPosition
        );
    }

    public bool IsMatching(IAuxiliaryShape source) => source is RectangleAuxiliaryShape;
}
