/*
 * Contract for turning a request payload into raw content-cell data.
 */
using Dratanor.Data.Infrastructure;

namespace Dratanor.Data.Api.V1;

public interface IDataConverter {
  RawData<ContentCell> ConvertToRawData(ApiData input);
}
