/*
 * Helpers that read a node's DataProperty as text content and, when that content is a number run,
 * extract its number.
 */
using Dratanor.Elements;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Data.Infrastructure.Primitives;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Modification.Contexts
{
    public static class SyntaxPropertyResolverExtensions
    {
        public static Number? GetDataValueAsNumber(this ISyntaxPropertyResolver properties, ISyntaxNodePath path)
        {
            // Content that is not a NumberRun gives null instead of throwing.
            return GetDataValue(properties, path).As<NumberRun>().PipeNullable(x => x.Number);
        }

        public static ITextContent GetDataValue(this ISyntaxPropertyResolver properties, ISyntaxNodePath path)
        {
            return properties.ResolveValue<ITextContent, DataProperty>(path);
        }
    }
}
