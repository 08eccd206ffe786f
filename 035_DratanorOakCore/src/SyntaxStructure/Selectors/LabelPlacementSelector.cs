/*
 * Accepts a node whose own annotation is a standard label annotation whose placement is data-equal
 * to the one given. Placements are compared with IsDataEqual, not by reference.
 */
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class LabelPlacementSelector : ISyntaxNodeSelector
{
    public LabelPlacementSelector(ILabelPlacement labelPlacement)
    {
        LabelPlacement = labelPlacement;
    }

    public ILabelPlacement LabelPlacement { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var annotation = path.Current.Annotation as IStandardLabelAnnotation;

        return annotation != null && annotation.LabelPlacement.IsDataEqual(LabelPlacement);
    }
}
