/*
 * Matches a connector auxiliary node by three keys fixed at construction. The node's annotation
 * must be a ConnectorAuxiliaryAnnotation, and its auxiliary key, from-key and to-key must each
 * equal the stored key by Equals. Any other annotation type is rejected before the keys are
 * compared.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;
namespace Dratanor.Oak.Core.Modification.Contexts
{
    public sealed class SingleConnectorAuxiliarySelector : ISyntaxNodeSelector
    {
        public SingleConnectorAuxiliarySelector(ModifierAuxiliaryKey auxiliaryKey, DataPointKey fromKey, DataPointKey toKey)
        {
            AuxiliaryKey = auxiliaryKey;
            FromKey = fromKey;
            ToKey = toKey;
        }
        public ModifierAuxiliaryKey AuxiliaryKey { get; }
        public DataPointKey FromKey { get; }
        public DataPointKey ToKey { get; }
        public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
        {
            if (path.Current.Annotation is not ConnectorAuxiliaryAnnotation annotation)
                return false;
            // All three keys must match, so two connectors between the same pair of points that
            // carry different auxiliary keys are told apart here.
            return annotation.AuxiliaryKey.Equals(AuxiliaryKey) && annotation.FromKey.Equals(FromKey) && annotation.ToKey.Equals(ToKey);
        }
    }
}
