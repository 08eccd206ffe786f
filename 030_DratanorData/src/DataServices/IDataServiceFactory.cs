/*
 * Builds a service of the requested type from a key, a definition specific to that type, and
 * composite data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.DataServices;

public interface IDataServiceFactory<TDataService, TDataServiceDefinition> where TDataService : IDataService {
  TDataService Create(DataServiceKey dataServiceKey, TDataServiceDefinition definition, CompositeData compositeData);
}
