/*
 * Resolves decimal symbol definitions by Key, and lists the available symbols through Symbols.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IDecimalSymbolRepository : ISyntaxExternalReferenceResolver<Key, DecimalSymbolDefinition>
{
    IEnumerable<DecimalSymbolDefinition> Symbols { get; }
}
