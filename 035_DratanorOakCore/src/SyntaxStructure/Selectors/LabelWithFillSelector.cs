/*
 * Accepts a standard label node whose resolved fill does not come out as a none color pointer.
 */
using Grunt.Chromatics;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed record LabelWithFillSelector
    : ISyntaxNodeSelector
{
    public bool Accepts(
        ISyntaxNodePath path,
        ISyntaxAmbientContext ambientContext,
        ISyntaxPropertyResolver propertyResolver
    )
    {
        if (path.Current.Annotation is not IStandardLabelAnnotation)
            return false;

        // The fill container is resolved first because the fill value needs it to become a color
        // pointer. The value itself is taken from every property origin.
        var fillContainer = propertyResolver.Properties.ResolveContainer<Color, FillProperty>(path, ambientContext, propertyResolver.Calculations);
        var fillValuePointer = propertyResolver.ResolvePropertyValue<Color, FillProperty>(path, PropertyOrigin.Everything).PropertyValue.ExtractColorPointer(fillContainer, ambientContext);

        return fillValuePointer is not NoneColorPointer;
    }
}
