/*
 * Accepts a path when the annotation on its current node is of type T.
 */
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AnnotationTypeSelector<T> : ISyntaxNodeSelector
    {
        public AnnotationTypeSelector()
        {
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            // A null annotation fails the type test and is rejected.
            return path.Current.Annotation is T;
        }
    }
}
