/*
 * Resolves icon definitions by IconKey, and lists icons through Icons.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IIconRepository : ISyntaxExternalReferenceResolver<IconKey, IconDefinition>
{
    IEnumerable<IconDefinition> Icons { get; }
}
