using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;

namespace Dratanor.Oak.Core.DocumentModel;

/// <summary>
/// A page object that shows data: embedded, and optionally read from a data service.
/// </summary>
public interface IDataDrivenPageObject : IModifiablePageObject
{
    EmbeddedOverridableData Data { get; }

    DataServiceKey DataSourceKey { get; }

    IDataDrivenPageObject WithData(EmbeddedOverridableData data);

    IDataDrivenPageObject WithDataSourceKey(DataServiceKey dataSourceKey);
}
