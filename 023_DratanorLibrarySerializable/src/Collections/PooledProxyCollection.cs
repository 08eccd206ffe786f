namespace Dratanor.Library.Serializable.Collections;

/// <summary>
/// A proxy collection whose proxies are containers: a removed container is detached and kept,
/// and the next inserted source item is attached to it instead of a new one being made.
/// </summary>
public sealed class PooledProxyCollection<TSource, TProxy> : ProxyCollection<TSource, TProxy>
    where TProxy : IPooledContainer<TSource>
{
    private readonly Stack<TProxy> _pool = new();

    public PooledProxyCollection(IReadOnlyObservableCollection<TSource> source, Func<TProxy> containerFactory)
        : base(source, item => Attach(containerFactory(), item))
    {
    }

    private static TProxy Attach(TProxy container, TSource item)
    {
        container.Attach(item);
        return container;
    }

    protected override TProxy CreateProxy(TSource item)
        => _pool.Count > 0 ? Attach(_pool.Pop(), item) : base.CreateProxy(item);

    protected override void ReleaseProxy(TProxy proxy)
    {
        proxy.Detach();
        _pool.Push(proxy);
    }
}
