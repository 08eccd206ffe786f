/*
 * Resolves thousand separator definitions by Key, and lists them through Separators.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IThousandSeparatorRepository : ISyntaxExternalReferenceResolver<Key, ThousandSeparatorDefinition>
{
    IEnumerable<ThousandSeparatorDefinition> Separators { get; }
}
