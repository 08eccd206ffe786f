/*
 * Searches remote resources by term, loads one by identifier, and sends a score data point for an
 * identifier.
 */
using System.Collections.Immutable;
using Dratanor.Library.Net;

namespace Dratanor.Oak.Core.Services;

public interface IRemoteResourceLocator
{
    Task<ImmutableArray<RemoteResourceMetaData>> Find(string searchTerm);
    Task<RemoteResource> Get(RemoteResourceIdentifier identifier);
    Task Score(string dataPoint, RemoteResourceIdentifier identifier);
}
