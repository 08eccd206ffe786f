/*
 * Converts API data into the ExternalData model.
 */
using Dratanor.Data.Api.V1;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataImport.Api.V1;

public interface IDataFactory
{
    ExternalData CreateExternalData(ApiData data);
}
