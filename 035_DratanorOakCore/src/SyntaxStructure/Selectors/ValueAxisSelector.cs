/*
 * Matches the value-axis node itself, not its labels, when its annotation's ValueAxisKey equals
 * the key supplied at construction.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ValueAxisSelector : ISyntaxNodeSelector
{
    /// <summary>
    /// Fixed at construction and compared with == on each call.
    /// </summary>
    readonly ValueAxisKey _key;

    public ValueAxisSelector(ValueAxisKey key)
    {
        _key = key;

    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        return path.Current.Annotation is ValueAxisAnnotation { } valueAxisAnnotation && valueAxisAnnotation.ValueAxisKey == _key;
    }
}
