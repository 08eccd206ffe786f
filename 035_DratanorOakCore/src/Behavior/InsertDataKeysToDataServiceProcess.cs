/*
 * Appends data dimension keys to a data service's data by chaining two processes.
 * InsertDataKeysToDataProcess builds extended data from input.Data, and
 * InjectNewDataIntoDataServiceProcess then places it into the matching service.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Behavior
{
    public sealed class InsertDataKeysToDataServiceProcess : IProcess<IDataService, IDataService>
    {
        private readonly ImmutableArray<DataDimensionKey> _dataKeys;
        private readonly DimensionDirection _direction;

        public InsertDataKeysToDataServiceProcess(ImmutableArray<DataDimensionKey> dataKeys, DimensionDirection direction)
        {
            _dataKeys = dataKeys;
            _direction = direction;
        }

        public IDataService Resolve(IDataService input)
        {
            // Either step can throw. For example, an Excel service holding EmbeddedData passes the
            // insert but fails the inject.
            return new InjectNewDataIntoDataServiceProcess(new InsertDataKeysToDataProcess(_dataKeys, _direction).Resolve(input.Data)).Resolve(input);
        }
    }
}
