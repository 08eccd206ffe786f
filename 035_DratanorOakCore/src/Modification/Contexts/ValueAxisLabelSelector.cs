/*
 * Accepts a value-axis label node whose ValueAxisKey equals the key passed to the constructor,
 * compared with ==. Nodes carrying any other annotation, including the value axis itself, are
 * rejected.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class ValueAxisLabelSelector : ISyntaxNodeSelector
    {
        private readonly ValueAxisKey _key;
        public ValueAxisLabelSelector(ValueAxisKey key)
        {
            _key = key;
        }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            return path.Current.Annotation is ValueAxisLabelAnnotation annotation && annotation.ValueAxisKey == _key;
        }
    }
}
