/*
 * Helpers for auxiliary-shape selections: they find shapes linked by arrows and turn a selection
 * into the customization target that styling acts on. An arrow attaches to another shape through a
 * relative interaction point that carries that shape's key. GetConnectedKeys follows this link
 * from an arrow to one endpoint, or from a textbox or rectangle back to every arrow touching it.
 * CustomizationTargetFromSelection maps each selection kind to a target, recursing through
 * composites and skipping kinds it does not handle.
 */
using System.Collections.Immutable;
using System.Linq;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Styling.Targets;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations.AuxiliaryShapes;

namespace Dratanor.Oak.Core.SelectionSystem.Modules;

public static class AuxiliaryShapeSelectionModule
{
    /// <summary>
    /// True when either end of the arrow is attached to the shape with this key.
    /// </summary>
    public static bool ArrowIsConnectedToKey(ArrowAuxiliaryShape arrow, AuxiliaryShapeKey key)
    {
        if (arrow.From is AuxiliaryShapeRelativeInteractionPoint { Key: var from } && from == key)
            return true;

        return arrow.To is AuxiliaryShapeRelativeInteractionPoint { Key: var to } && to == key;
    }

    public static ImmutableArray<AuxiliaryShapeKey> GetConnectedKeys(
        AuxiliaryShapeKey key, ImmutableArray<IAuxiliaryShape>? auxShapes)
    {
        if (!auxShapes.HasValue)
            return ImmutableArray<AuxiliaryShapeKey>.Empty;

        // When keys repeat, only the first shape with the key is considered.
        var shape = auxShapes.Value.FirstOrDefault(x => x.Key == key);
        if (shape is null)
            return ImmutableArray<AuxiliaryShapeKey>.Empty;

        switch (shape.ShapeType)
        {
            case AuxiliaryShapeType.Arrow:
                var arrow = (ArrowAuxiliaryShape)shape;
                // The From end takes precedence, so an arrow from A to B yields only A, and the To
                // end is returned only when From is not attached to a shape.
                if (arrow.From is AuxiliaryShapeRelativeInteractionPoint { Key: var from })
                    return ImmutableArray.Create(from);
                if (arrow.To is AuxiliaryShapeRelativeInteractionPoint { Key: var to })
                    return ImmutableArray.Create(to);
                // An arrow with neither end attached falls through to the empty result.
                break;

            case AuxiliaryShapeType.Textbox:
            case AuxiliaryShapeType.Rectangle:
                // Returns the keys of the arrows, not of the shapes at their other ends; shape
                // types other than these give an empty array.
                return auxShapes
                    .OfType<ArrowAuxiliaryShape>()
                    .Where(x => ArrowIsConnectedToKey(x, shape.Key))
                    .Select(x => x.Key)
                    .ToImmutableArray();
        }

        return ImmutableArray<AuxiliaryShapeKey>.Empty;
    }

    public static IStaticCustomizationTarget? CustomizationTargetFromSelection(IAuxiliaryShapeSelection selection)
    {
        // An unhandled selection kind maps to null, and inside a composite such nulls are dropped
        // before composing.
        return selection switch
        {
            SingleAuxiliaryShapeSelection single => new SingleAuxiliaryShapeCustomizationTarget(single.Key),
            ConnectedAuxiliaryShapeSelection connected => ComposeConnectedAuxiliaryShapeCustomizationTarget(connected),
            AllAuxiliaryShapesOfTypeSelection all => new AllAuxiliaryShapesOfTypeCustomizationTarget(all.Type),
            CompositeAuxiliaryShapeSelection composite => StaticCustomizationTarget.Compose(
                composite.Selections.Select(CustomizationTargetFromSelection).ExceptNulls()),
            AllAuxiliaryShapesSelection => new AllAuxiliaryShapesCustomizationTarget(),
            MultiAuxiliaryShapeSelection multi => StaticCustomizationTarget.Compose(multi.Keys
                .Select(x => new SingleAuxiliaryShapeCustomizationTarget(x))),
            _ => null
        };
    }

    private static IStaticCustomizationTarget ComposeConnectedAuxiliaryShapeCustomizationTarget(
        ConnectedAuxiliaryShapeSelection selection)
    {
        var singleTarget = new SingleAuxiliaryShapeCustomizationTarget(selection.Key);
        // With nothing connected, the selected shape's own target is returned unwrapped.
        if (selection.ConnectedKeys.IsEmpty)
            return singleTarget;

        // The selected shape's target goes first, followed by one target per connected key in the
        // order given.
        var composite = selection.ConnectedKeys
            .Select(IStaticCustomizationTarget (x) => new SingleAuxiliaryShapeCustomizationTarget(x))
            .Prepend<IStaticCustomizationTarget>(singleTarget);

        return new CompositeCustomizationTarget(composite.ToImmutableArray());
    }
}
