/*
 * Accepts a node whose annotation is an auxiliary annotation carrying the selector's auxiliary
 * key.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class AuxiliarySelector : ISyntaxNodeSelector
    {
        private readonly ModifierAuxiliaryKey _key;

        public AuxiliarySelector(ModifierAuxiliaryKey key)
        {
            _key = key;
        }

        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            IAuxiliarySyntaxAnnotation annotation = path.Current.Annotation as IAuxiliarySyntaxAnnotation;
            // An annotation that is null or does not implement IAuxiliarySyntaxAnnotation is
            // rejected before any key comparison.
            return annotation != null && annotation.AuxiliaryKey == _key;
        }
    }
}
