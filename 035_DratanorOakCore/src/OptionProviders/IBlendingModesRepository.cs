/*
 * Resolves blending mode definitions by Key as an external reference resolver, and lists the modes
 * through Modes.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

public interface IBlendingModesRepository : ISyntaxExternalReferenceResolver<Key, BlendingModeDefinition>
{
    IEnumerable<BlendingModeDefinition> Modes { get; }
}
