/*
 * Creates JSON data services for the generic factory interface by forwarding to
 * JsonDataService.Create, which starts each service with empty editor data.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Primitives.Json;

namespace Dratanor.Data.DataServices;

public sealed class JsonDataServiceFactory : IDataServiceFactory<JsonDataService, IJsonImportDefinition>
{
    public JsonDataService Create(
        DataServiceKey dataServiceKey,
        IJsonImportDefinition definition,
        CompositeData compositeData) =>
        JsonDataService.Create(dataServiceKey, definition, compositeData);
}
