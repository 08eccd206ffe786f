/*
 * Extends another color scheme loader by placing a fixed set of built-in custom schemes ahead of
 * whatever the wrapped loader returns. LoadCustom builds each scheme from hard-coded hex colors
 * and a fixed Guid key. Load streams those schemes first and then the inner loader's, both lazily.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Content;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;
using Grunt.Chromatics;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class DorbeNorNorwayColorSchemeLoader : IColorSchemeLoader
{
    /// <summary>
    /// The wrapped loader. Load enumerates it only after every custom scheme has been yielded.
    /// </summary>
    private readonly IColorSchemeLoader _inner;

    public DorbeNorNorwayColorSchemeLoader(IColorSchemeLoader inner)
    {
        _inner = inner;
    }

    /// <summary>
    /// Key of the first scheme that LoadCustom yields. As a static value it is available without
    /// creating or enumerating a loader.
    /// </summary>
    public static readonly Guid DefaultSchemeId = Guid.Parse("AE5D506E-6F02-474A-8E46-C0288B2AAB03");

    /// <summary>
    /// An iterator: each enumeration reruns it, builds new CustomColorScheme instances and parses
    /// every color again. Each braced block scopes its own guid, displayName and colors, so those
    /// names can repeat.
    /// </summary>
    static IEnumerable<IResourceColorScheme> LoadCustom()
    {
        {
            const string displayName = "DorbeNor Data Visualization Color Scheme";
            // The capacity must equal the number of colors added, because MoveToImmutable throws
            // InvalidOperationException when Count differs from Capacity. Adding or removing a
            // color here means changing the 10 as well.
            var colors = ImmutableArray.CreateBuilder<Color>(10);
            colors.Add(Color.FromString("#e0301e"));
            colors.Add(Color.FromString("#eb8c00"));
            colors.Add(Color.FromString("#d04a02"));
            colors.Add(Color.FromString("#ffb600"));
            colors.Add(Color.FromString("#d93954"));
            colors.Add(Color.FromString("#111111"));
            colors.Add(Color.FromString("#2d2d2d"));
            colors.Add(Color.FromString("#464646"));
            colors.Add(Color.FromString("#7d7d7d"));
            colors.Add(Color.FromString("#dedede"));
            yield return new CustomColorScheme(ResourceItemKey.Create(DefaultSchemeId), displayName, colors.MoveToImmutable()); ;
        }

        {
            // Keys come from fixed Guid literals, so each scheme keeps the same ResourceItemKey
            // across runs and across loader instances.
            var guid = Guid.Parse("8CA4BB17-7A3E-4B6C-B083-62532AFC291D");
            const string displayName = "DorbeNor Dark Orange Color Scheme";

            var colors = ImmutableArray.Create(
                Color.FromString("#571f01"),
                Color.FromString("#933401"),
                Color.FromString("#fd6412"),
                Color.FromString("#feb791"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }
        {
            var guid = Guid.Parse("73EC2D75-8E8C-48B9-A9ED-97A73D1F84AB");
            const string displayName = "DorbeNor Yellow Color Scheme";
            var colors = ImmutableArray.Create(
                Color.FromString("#855f00"),
                Color.FromString("#c28a00"),
                Color.FromString("#ffc83d"),
                Color.FromString("#ffecbd"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }

        {
            var guid = Guid.Parse("1F1C5E31-0D31-459F-A9A6-E918C5485B47");
            const string displayName = "DorbeNor Rose Color Scheme";
            var colors = ImmutableArray.Create(
                Color.FromString("#6e2a35"),
                Color.FromString("#a43e50"),
                Color.FromString("#e27588"),
                Color.FromString("#f1bac3"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }

        {
            var guid = Guid.Parse("4BDB8C41-D1B4-4674-9444-60DF156E9369");
            const string displayName = "DorbeNor Red Color Scheme";
            var colors = ImmutableArray.Create(
                Color.FromString("#741910"),
                Color.FromString("#aa2417"),
                Color.FromString("#e86153"),
                Color.FromString("#f7c8c4"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }

        {
            var guid = Guid.Parse("0C71F261-A768-4862-88E1-CB3C4B6AC022");
            const string displayName = "DorbeNor Tangerine Color Scheme";
            var colors = ImmutableArray.Create(
                Color.FromString("#714300"),
                Color.FromString("#ae6800"),
                Color.FromString("#ffa929"),
                Color.FromString("#ffdca9"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }

        {
            var guid = Guid.Parse("2089E8A0-B9CB-44DF-BEED-89047FE62D9D");
            const string displayName = "DorbeNor Purple Color Scheme";
            // Schemes differ in length: this one has five colors, the earlier ones four or ten.
            var colors = ImmutableArray.Create(
                Color.FromString("#4b06b2"),
                Color.FromString("#6a1ce2"),
                Color.FromString("#9013fe"),
                Color.FromString("#b15afe"),
                Color.FromString("#deb8ff"));
            yield return new CustomColorScheme(ResourceItemKey.Create(guid), displayName, colors);
        }
    }

    /// <summary>
    /// Yield order puts every custom scheme before any inner scheme. No check removes duplicate
    /// keys between the two sources.
    /// </summary>
    public IEnumerable<IResourceColorScheme> Load()
    {
        foreach (var value in LoadCustom())
        {
            yield return value;
        }

        // The inner loader is not touched until the custom schemes are exhausted, so a consumer
        // that stops early never enumerates it.
        foreach (var value in _inner.Load())
        {
            yield return value;
        }
    }
}
