/*
 * Matches one specific connector auxiliary: a node whose annotation is a
 * ConnectorAuxiliaryAnnotation with the same auxiliary key and the same from and to data-point
 * keys given at construction.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class SingleConnectorAuxiliarySelector : ISyntaxNodeSelector
{
    public  SingleConnectorAuxiliarySelector(ModifierAuxiliaryKey auxiliaryKey, DataPointKey fromKey, DataPointKey toKey)
    {
        this.AuxiliaryKey = auxiliaryKey;
        this.FromKey = fromKey;
        this.ToKey = toKey;
    }

    public ModifierAuxiliaryKey AuxiliaryKey { get; }
    public DataPointKey FromKey { get; }
    public DataPointKey ToKey { get; }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        if(path.Current.Annotation is not ConnectorAuxiliaryAnnotation a)
        {
            return false;
        }

        // All three keys use Equals and must agree, so a connector with the right auxiliary key
        // but linking other data points is rejected, as is one running in the reverse direction
        // unless both endpoints are equal.
        return a.AuxiliaryKey.Equals(AuxiliaryKey) && a.FromKey.Equals(FromKey) && a.ToKey.Equals(ToKey);
    }
}
