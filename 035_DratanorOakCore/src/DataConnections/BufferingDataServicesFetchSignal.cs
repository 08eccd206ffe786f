/*
 * Holds back data service keys from a core fetch signal while the auto-fetch gateway is closed and
 * releases them when it opens; while the gateway stays open, each key passes straight through.
 */
using System.Collections.Immutable;
using System.Reactive.Linq;
using Dratanor.Data.DataServices;

namespace Dratanor.Oak.Core.DataConnections;

public sealed class BufferingDataServicesFetchSignal : IDataServicesFetchSignal
{
    private readonly IAutoFetchGateway _autoFetchGateway;
    private readonly IDataServicesFetchSignal _coreSignal;

    public BufferingDataServicesFetchSignal(IAutoFetchGateway autoFetchGateway, IDataServicesFetchSignal coreSignal)
    {
        _autoFetchGateway = autoFetchGateway;
        _coreSignal = coreSignal;
    }

    public IObservable<DataServiceKey> Signal()
    {
        // The Empty sentinel lets CombineLatest emit on the first gate value before any real key
        // arrives; the final Where removes it.
        var initialized = _coreSignal.Signal().StartWith(DataServiceKey.Empty);
        // Scan keeps (buffer, open): closed-to-open releases the gathered buffer; open-to-closed
        // clears it; while closed each key is added; while open the buffer is just the current
        // key. Example: A, B, A while closed give {A, B}, each emitted once on opening.
        return _autoFetchGateway.OpenChanged()
            .DistinctUntilChanged()
            .CombineLatest(initialized, (v, dataServiceKey) => (dataServiceKey, v))
            .Scan((Buffer: ImmutableHashSet<DataServiceKey>.Empty, IsOpen: false), (prev, curr) =>
                (curr.v != prev.IsOpen ? curr.v ? prev.Buffer : ImmutableHashSet<DataServiceKey>.Empty : curr.v
                        ? ImmutableHashSet.Create(curr.dataServiceKey)
                        : prev.Buffer.Add(curr.dataServiceKey),
                    curr.v))
            .Where(x => x.IsOpen)
            .SelectMany(x => x.Buffer)
            .Where(x => !x.Equals(DataServiceKey.Empty));
    }
}
