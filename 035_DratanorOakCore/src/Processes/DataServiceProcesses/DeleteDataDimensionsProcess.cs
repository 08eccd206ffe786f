/*
 * Deletes a fixed set of rows or columns, named by keys, from the data held by a data service.
 * Resolve matches the service's concrete type and hands it to one of five same-shaped overloads.
 * Each overload calls WithRemovedColumns or WithRemovedRows on the service's data and rebuilds the
 * service with WithData. The keys and the direction are fixed at construction, so every Resolve
 * call removes the same dimensions.
 */
using System.Collections.Immutable;
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Tables;

namespace Dratanor.Oak.Core.Processes.DataServiceProcesses;

public sealed class DeleteDataDimensionsProcess :
    IProcess<IDataService, IDataService>
{
    private ImmutableArray<DataDimensionKey> _key_;
    /// <summary>
    /// Only DimensionDirection.Column selects columns; any other value makes every overload remove
    /// rows.
    /// </summary>
    private DimensionDirection _direction_;

    public DeleteDataDimensionsProcess(ImmutableArray<DataDimensionKey> dimensionKey,
        DimensionDirection direction)
    {
        _key_ = dimensionKey;
        _direction_ = direction;
    }

    /// <summary>
    /// The overloads differ only in types: embedded and static services hold EmbeddedData, while
    /// Excel, random and SQL services hold CompositeData.
    /// </summary>
    private EmbeddedDataService RemoveDataKeyCore(EmbeddedDataService service)
    {
        EmbeddedData data = service.Data;

        EmbeddedData result;

        {
            result = _direction_ == DimensionDirection.Column
                ? data.WithRemovedColumns(_key_)
                : data.WithRemovedRows(_key_);
        }

        return service.WithData(result);
    }

    private ExcelDataService RemoveDataKeyCore(ExcelDataService service)
    {
        CompositeData data = service.Data;

        CompositeData result;

        {
            result = _direction_ == DimensionDirection.Column
                ? data.WithRemovedColumns(_key_)
                : data.WithRemovedRows(_key_);
        }

        return service.WithData(result);
    }

    private RandomDataService RemoveDataKeyCore(RandomDataService service)
    {
        CompositeData data = service.Data;

        CompositeData result;

        {
            result = _direction_ == DimensionDirection.Column
                ? data.WithRemovedColumns(_key_)
                : data.WithRemovedRows(_key_);
        }

        return service.WithData(result);
    }

    private StaticDataService RemoveDataKeyCore(StaticDataService service)
    {
        EmbeddedData data = service.Data;

        EmbeddedData result;

        {
            result = _direction_ == DimensionDirection.Column
                ? data.WithRemovedColumns(_key_)
                : data.WithRemovedRows(_key_);
        }

        return service.WithData(result);
    }

    private SqlDataService RemoveDataKeyCore(SqlDataService service)
    {
        CompositeData data = service.Data;

        CompositeData result;

        {
            result = _direction_ == DimensionDirection.Column
                ? data.WithRemovedColumns(_key_)
                : data.WithRemovedRows(_key_);
        }

        return service.WithData(result);
    }

    /// <summary>
    /// The result is the input itself for an EmptyDataService, and otherwise the service returned
    /// by WithData.
    /// </summary>
    public IDataService Resolve(IDataService input)
    {
        switch (input)
        {
            case ExcelDataService service:
                input = RemoveDataKeyCore(service);
                break;
            case EmbeddedDataService service:
                input = RemoveDataKeyCore(service);
                break;
            case RandomDataService service:
                input = RemoveDataKeyCore(service);
                break;
            case StaticDataService service:
                input = RemoveDataKeyCore(service);
                break;
            case SqlDataService service:
                input = RemoveDataKeyCore(service);
                break;
            // An empty service has no data to trim, so it is returned as given rather than
            // throwing.
            case EmptyDataService:
                break;
            default:
                // Any service type not listed above throws instead of passing through unchanged.
                throw new NotSupportedException($"Unsupported service type: [{input.GetType()}]");
        }

        return input;
    }
}
