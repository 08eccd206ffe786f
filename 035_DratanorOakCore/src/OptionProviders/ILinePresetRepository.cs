/*
 * Resolves line preset definitions by Key, and lists the presets through Lines.
 */
namespace Dratanor.Oak.Core.OptionProviders;

using System.Collections.Generic;
using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;

public interface ILinePresetRepository : ISyntaxExternalReferenceResolver<Key, LinePresetDefinition>
{
    IEnumerable<LinePresetDefinition> Lines { get; }
}
