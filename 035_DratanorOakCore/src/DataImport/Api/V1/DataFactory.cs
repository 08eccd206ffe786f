using Dratanor.Data.Api.V1;
using Dratanor.Data.Extensions;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DataImport.Api.V1;

/// <summary>
/// Turns the rows of the V1 API (a JSON file or URL, or a page object sent through the API) into external data, stamped
/// with the time it was read, as the other importers stamp theirs.
/// </summary>
public sealed class DataFactory : IDataFactory
{
    private readonly IDataConverter _dataConverter;

    public DataFactory(IDataConverter dataConverter)
    {
        _dataConverter = dataConverter ?? throw new ArgumentNullException(nameof(dataConverter));
    }

    public ExternalData CreateExternalData(ApiData data)
        => new ExternalData(_dataConverter.ConvertToRawData(data).ToDenseDataStorage(), DateTime.UtcNow);
}
