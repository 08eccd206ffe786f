/*
 * Accepts a node whose data value names a known flag definition, as judged by the ambient
 * context's external-reference check. A missing or empty value is rejected.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Content;

namespace Dratanor.Oak.Core.SyntaxStructure.Selectors;

public sealed class FlagMatchedSelector : ISyntaxNodeSelector
{
    private object? GetKey(Text value)
    {
        if (value.IsEmpty)
            return null;

        // Text holding only a single number run is keyed by that number cast to int. Any other
        // text is keyed by its plain-text form, so the two kinds of key are different object
        // types.
        if (value.IsSingleInline<NumberRun>(out var n))
            return (int)n.Number.Value;
        else
            return value.ToPlainText();
    }

    public bool Accepts(ISyntaxNodePath path, ISyntaxAmbientContext ambientContext, ISyntaxPropertyResolver propertyResolver)
    {
        var value = DataPointer.GetData(path, ambientContext);

        if (value == null)
            return false;

        var key = GetKey(value);

        if (key == null)
            return false;

        return ambientContext.ValidateExternalReference<object, FlagDefinition>(key);
    }
}
