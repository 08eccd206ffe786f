/*
 * Accepts a node whose own annotation implements the standard label interface and whose label
 * placement matches the placement given at construction.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Enums;
using Dratanor.Oak.Core.Filtering;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Plotting;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using SyntaxAnnotation = Dratanor.Oak.Core.SyntaxStructure.Annotations.SyntaxAnnotation;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class LabelPlacementSelector : ISyntaxNodeSelector
    {
        public LabelPlacementSelector(ILabelPlacement labelPlacement)
        {
            LabelPlacement = labelPlacement;
        }

        public ILabelPlacement LabelPlacement { get; }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // The comparison goes through IsDataEqual on the node's placement, with the configured
            // placement as argument, rather than through reference equality.
            return path.Current.Annotation is IStandardLabelAnnotation standardLabelAnnotation &&
                standardLabelAnnotation.LabelPlacement.IsDataEqual(LabelPlacement);
        }
    }
}
