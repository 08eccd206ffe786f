/*
 * Fetches the JSON that a URL definition describes into the ApiData payload that DataConverter
 * turns into raw data; the fetch can be cancelled.
 */
using System.Threading;
using System.Threading.Tasks;
using Dratanor.Data.Api.V1;
using Dratanor.Data.Primitives.Json;

namespace Dratanor.Data.Readers.Json;

public interface IJsonUrlReader {
  Task<ApiData> ReadDataFromUrl(JsonUrlImportDefinition definition, CancellationToken cancellationToken);
}
