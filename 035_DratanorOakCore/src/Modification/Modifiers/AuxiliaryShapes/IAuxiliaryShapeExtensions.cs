/*
 * Overload that builds the RenderPosition from a layer and an index, then calls the shape's own
 * WithRenderPosition.
 */
namespace Dratanor.Oak.Core.Modification.Modifiers.AuxiliaryShapes;

public static class IAuxiliaryShapeExtensions
{
    public static IAuxiliaryShape WithRenderPosition(this IAuxiliaryShape shape, RenderLayer layer, int index)
    {
        return shape.WithRenderPosition(new RenderPosition(layer, index));
    }
}
