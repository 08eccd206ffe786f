/*
 * Matches parts of one value axis: labels match on their own axis key, axis titles on their direct
 * parent axis's key, and the axis node itself only when its resolved line thickness is above a
 * small tolerance; every other node is rejected.
 */
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.SyntaxStructure.Annotations;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class ValueAxisVisibleSelector : ISyntaxNodeSelector
{
    readonly ValueAxisKey _key;

    public ValueAxisVisibleSelector(ValueAxisKey key)
    {
        _key = key;

    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        switch (path.Current.Annotation)
        {
            case ValueAxisLabelAnnotation { } labelAnnotation:
                return labelAnnotation.ValueAxisKey == _key;
            case AxisTitleLabelAnnotation _:
                // A title counts only when its direct parent is the matching ValueAxisAnnotation;
                // a path with no parent yields false through the null-conditional.
                return path.Parent?.Current.Annotation is ValueAxisAnnotation { } parentAnnotation && parentAnnotation.ValueAxisKey == _key;
            case ValueAxisAnnotation { } valueAxisAnnotation:
                if (valueAxisAnnotation.ValueAxisKey == _key)
                {
                    // Thickness must exceed 0.001, so 0 or 0.0005 is rejected while 1.0 passes; a
                    // key mismatch breaks out to the final false.
                    return propertyResolver.ResolveValue<double, LineThicknessProperty>(path) > 0.001;
                }
                break;
        }
        return false;
    }
}
