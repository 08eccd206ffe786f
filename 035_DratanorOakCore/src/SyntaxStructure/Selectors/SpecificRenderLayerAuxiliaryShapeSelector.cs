/*
 * Matches auxiliary shape nodes drawn on one render layer, comparing the layer of the annotation's
 * render position with the layer given at construction; any other annotation is rejected.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

using Modification.Modifiers.AuxiliaryShapes;
using SyntaxStructure.Annotations.AuxiliaryShapes;

public class SpecificRenderLayerAuxiliaryShapeSelector : ISyntaxNodeSelector
{
    private RenderLayer _layer;

    public SpecificRenderLayerAuxiliaryShapeSelector(RenderLayer Layer)
    {
        _layer = Layer;
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if (path.Current.Annotation is not IAuxiliaryShapeSyntaxAnnotation shapeSyntaxAnnotation)
        {
            return false;
        }

        return shapeSyntaxAnnotation.RenderPosition.Layer == _layer;
    }
}
