using Dratanor.Library.Serializable.References;
using Dratanor.Oak.Core.SyntaxStructure;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Content;

/// <summary>
/// Looks up flag definitions by Key or by any search object, serving as reference resolver for both
/// forms; GetKey maps a search object to its Key, and GetAllFlags returns every flag.
/// </summary>
public interface IFlagRepository : ISyntaxExternalReferenceResolver<Key, FlagDefinition>, ISyntaxExternalReferenceResolver<object, FlagDefinition>
{
    IImmutableDictionary<Key, FlagDefinition> GetAllFlags();

    FlagDefinition GetFlag(Key flagKey);

    FlagDefinition GetFlag(object searchElement);

    Key GetKey(object searchElement);
}
