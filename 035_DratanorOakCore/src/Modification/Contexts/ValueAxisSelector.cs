/*
 * Accepts the value-axis node itself, not its labels, when its ValueAxisAnnotation carries the
 * ValueAxisKey given at construction. The key is compared with ==, and nodes with any other
 * annotation fail.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ValueAxisSelector : ISyntaxNodeSelector
    {
        private readonly ValueAxisKey _key;
        public ValueAxisSelector(ValueAxisKey key)
        {
            _key = key;
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is ValueAxisAnnotation annotation && annotation.ValueAxisKey == _key;
        }
    }
}
