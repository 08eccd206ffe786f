/*
 * Searches a directory for remote-resource metadata matching a term, and loads one resource by
 * identifier.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Services;

public interface ILocalRemoteResourceLocator
{
    Task<ImmutableArray<RemoteResourceMetaData>> Find(string directoryPath, string searchTerm);
    Task<RemoteResource> Get(RemoteResourceIdentifier identifier);
}
