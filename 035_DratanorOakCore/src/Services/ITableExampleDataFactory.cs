/*
 * Builds example table data with a given column and row count, either embedded or behind a data
 * service.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.Services;

public interface ITableExampleDataFactory
{
    IDataService CreateDataService(int columnCount, int rowCount);
    EmbeddedData CreateData(int columnCount, int rowCount);
}
