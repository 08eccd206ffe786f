/*
 * Checks the search ranking of Keywords and two collections that mirror an
 * ImmutableObservableCollection. ProxyCollection wraps each item in a proxy made by a factory.
 * PooledProxyCollection attaches items to containers it reuses after their items are removed.
 */
using System.Collections.Immutable;
using Dratanor.Library.Serializable.Collections;
using Dratanor.Oak.UI.ViewModels;
using Xunit;

namespace Dratanor.Tests.UI;

public class QuickFindAndCollectionTests
{
    [Fact]
    public void SearchRanksTheNameAboveItsPrefixAboveContainedTextAboveKeywords()
    {
        var keywords = new Keywords("Bar chart", ImmutableArray.Create("Column"));

        // Scores run from 4 for the whole name down to 0 for no match; "colu" is only a prefix of
        // the keyword Column, so it scores 1.
        Assert.Equal(4, keywords.GetDistance("bar chart"));
        Assert.Equal(3, keywords.GetDistance("bar"));
        Assert.Equal(2, keywords.GetDistance("chart"));
        Assert.Equal(1, keywords.GetDistance("colu"));
        Assert.Equal(0, keywords.GetDistance("pie"));
    }

    private sealed class Proxy
    {
        public Proxy(string source) => Source = source;
        public string Source { get; }
    }

    [Fact]
    public void AProxyListFollowsNewContentsAndKeepsTheProxiesOfItemsThatStay()
    {
        var source = new ImmutableObservableCollection<string>();
        source.UpdateItems(new[] { "a", "b", "c" });
        var proxies = new ProxyCollection<string, Proxy>(source, s => new Proxy(s));
        var b = proxies[1];

        // a is dropped and b moves from index 1 to 2, yet the proxy made for b is kept rather than
        // rebuilt.
        source.UpdateItems(new[] { "c", "d", "b" });

        Assert.Equal(new[] { "c", "d", "b" }, proxies.Select(p => p.Source));
        Assert.Same(b, proxies[2]);
    }

    private sealed class Container : IPooledContainer<string>
    {
        public string Value { get; private set; }
        public void Attach(string value) => Value = value;
        public void Detach() => Value = null;
    }

    [Fact]
    public void APooledListReusesTheContainerOfARemovedItem()
    {
        var source = new ImmutableObservableCollection<string>();
        source.AddRange(new[] { "a", "b" });
        var created = 0;
        var pooled = new PooledProxyCollection<string, Container>(source, () => { created++; return new Container(); });
        var first = pooled[0];

        // Removing a detaches its container, and adding x then reuses that container instead of
        // calling the factory, so only two are ever created and the first ends up at index 1
        // holding x.
        source.UpdateItems(new[] { "b" });
        source.UpdateItems(new[] { "b", "x" });

        Assert.Equal(2, created);
        Assert.Same(first, pooled[1]);
        Assert.Equal("x", first.Value);
    }
}
