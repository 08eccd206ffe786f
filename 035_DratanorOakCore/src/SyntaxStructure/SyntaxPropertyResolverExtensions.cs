/*
 * Reads a node's DataProperty as Text and, for number access, returns the Number only when that
 * text is a single number run.
 */
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Data.NumberFormatting;
using Dratanor.Oak.Core.SyntaxStructure.Properties;

namespace Dratanor.Oak.Core.SyntaxStructure;

public static class SyntaxPropertyResolverExtensions {
    public static Number? GetDataValueAsNumber(this ISyntaxPropertyResolver properties, ISyntaxNodePath path) {
        var data = GetDataValue(properties, path);

        // Any other content gives null.
        return data.IsSingleInline(out NumberRun? number) ? number.Number : null;
    }

    public static Text GetDataValue(this ISyntaxPropertyResolver properties, ISyntaxNodePath path) {
        return properties.ResolveValue<Text, DataProperty>(path);
    }
}
