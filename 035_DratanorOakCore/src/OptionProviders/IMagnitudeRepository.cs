/*
 * Resolves magnitude definitions by Key, and lists them through Magnitudes.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IMagnitudeRepository : ISyntaxExternalReferenceResolver<Key, MagnitudeDefinition>
{
    IEnumerable<MagnitudeDefinition> Magnitudes { get; }
}
