/*
 * A single shared data service with no content: its key is always default, WithKey ignores the new
 * key and returns the same instance, and any two EmptyDataService values count as data-equal.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Library.Meta;
using Dratanor.Serialization.Composites;

namespace Dratanor.Data.DataServices;

public sealed class EmptyDataService : IDataService
{
    private EmptyDataService()
    {
    }

    public static EmptyDataService Instance { get; } = new();

    public IData Data => EmptyData.Instance;
    public DataServiceKey Key => default;

    public DataServiceMetaData MetaData => new("Empty", AbstractIcons.Null);

    public IDataService WithKey(DataServiceKey key) => this;

    #region Data Equatable Implementation

    public bool IsDataEqual(IDataService? other) => other is EmptyDataService;

    #endregion Data Equatable Implementation
}
