/*
 * Replaces the import definition of a JSON data service: Resolve hands the definition stored at
 * construction to WithDefinition and returns whatever service that call produces.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Primitives.Json;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class ChangeJsonImportDefinitionProcess : IProcess<JsonDataService, JsonDataService>
{
    private readonly IJsonImportDefinition _importDefinition;

    public ChangeJsonImportDefinitionProcess(IJsonImportDefinition importDefinition)
    {
        _importDefinition = importDefinition;
    }

    public JsonDataService Resolve(JsonDataService input)
    {
        return input.WithDefinition(_importDefinition);
    }
}
