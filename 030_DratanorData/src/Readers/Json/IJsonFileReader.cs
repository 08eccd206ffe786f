/*
 * Reads the JSON file that a definition describes into the ApiData payload that DataConverter
 * turns into raw data; the read can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;

namespace Dratanor.Data.Readers.Json;

public interface IJsonFileReader {
  Task<ApiData> ReadDataFromFile(JsonFileImportDefinition definition, CancellationToken cancellationToken);
}
