/*
 * Accepts a node whose annotation is a TotalLabelSyntaxAnnotation with the TotalLabelType given at
 * construction; every other annotation type, and every other total-label type, is rejected.
 */
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class TotalLabelTypeSelector : ISyntaxNodeSelector
    {
        public TotalLabelTypeSelector(TotalLabelType type)
        {
            Type = type;
        }
        public TotalLabelType Type { get; }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is TotalLabelSyntaxAnnotation annotation && annotation.Type == Type;
        }
    }
}
