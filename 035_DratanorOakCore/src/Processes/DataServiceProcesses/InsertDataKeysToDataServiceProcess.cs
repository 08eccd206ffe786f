/*
 * Appends dimension keys to a data service's data. It runs the data-level insertion on the
 * service's current data, then builds a second process per call that injects that result back into
 * the same input service.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes.DataProcesses;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class InsertDataKeysToDataServiceProcess : IProcess<IDataService, IDataService>
{
    private readonly InsertDataKeysToDataProcess _dataProcess;

    public InsertDataKeysToDataServiceProcess(ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
    {
        _dataProcess = new InsertDataKeysToDataProcess(dataKeys, direction);
    }

    public IDataService Resolve(IDataService input)
    {
        var process = new InjectNewDataIntoDataServiceProcess(_dataProcess.Resolve(input.Data));
        return process.Resolve(input);
    }
}
