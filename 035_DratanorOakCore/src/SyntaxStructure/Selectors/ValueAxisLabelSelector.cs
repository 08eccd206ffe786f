/*
 * Matches value-axis label nodes whose own ValueAxisKey equals the key given at construction;
 * ancestors are not inspected.
 */
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ValueAxisLabelSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// The axis whose labels are selected; compared with == on each call.
    /// </summary>
    readonly ValueAxisKey _key;

    public ValueAxisLabelSelector(ValueAxisKey key)
    {
        _key = key;

    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is ValueAxisLabelAnnotation valueAxisLabelAnnotation && valueAxisLabelAnnotation.ValueAxisKey == _key;
    }
}
