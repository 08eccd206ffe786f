/*
 * A data service tied to an external source that can return its external data, compare source
 * definitions and give a copy holding new external data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.DataServices;

public interface IConnectedDataService : IDataService, IDataEquatable<IDataService> {
  ExternalData GetExternalData();
  bool IsSourceDefinitionEqual(IConnectedDataService other);
  IConnectedDataService WithExternalData(ExternalData externalData);
}
