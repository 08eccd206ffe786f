/*
 * Points a data-driven page object at another data source by setting its data source key to the
 * data service key given at construction.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Processes.PageObjectProcesses;

public sealed class SetDataServiceProcess : IProcess<IDataDrivenPageObject, IDataDrivenPageObject>
{
    private readonly DataServiceKey _dataServiceKey;

    public SetDataServiceProcess(DataServiceKey dataServiceKey)
    {
        _dataServiceKey = dataServiceKey;
    }

    public IDataDrivenPageObject Resolve(IDataDrivenPageObject input)
    {
        return input.WithDataSourceKey(_dataServiceKey);
    }
}
