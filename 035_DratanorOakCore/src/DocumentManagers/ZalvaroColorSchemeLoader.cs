/*
 * Wraps another color scheme loader and puts four fixed color schemes ahead of the schemes it
 * returns. LoadCustom lazily yields a twelve-color scheme keyed by DefaultSchemeId, then blue,
 * green and brown four-color schemes, each with its own fixed key. Load streams those first and
 * then everything from the inner loader, with no filtering of duplicates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using Grunt.Chromatics;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class ZalvaroColorSchemeLoader : IColorSchemeLoader
{
    /// <summary>
    /// Key of the twelve-color scheme that LoadCustom yields first.
    /// </summary>
    public static readonly Guid DefaultSchemeId = Guid.Parse("B16A2DA8-5349-4848-AEE4-A7E5D501E5E6");

    private readonly IColorSchemeLoader _inner;

    public ZalvaroColorSchemeLoader(IColorSchemeLoader inner)
    {
        _inner = inner;
    }

    /// <summary>
    /// As an iterator, this creates new scheme objects on every enumeration.
    /// </summary>
    private static IEnumerable<IResourceColorScheme> LoadCustom()
    {
        // The twelve colors are the blue, green and brown sets below, in that order.
        // MoveToImmutable requires the count to equal this capacity, so adding or removing a color
        // without changing 12 throws InvalidOperationException.
        var items = ImmutableArray.CreateBuilder<Color>(12);
        items.Add(Color.FromRgb(122, 205, 220));
        items.Add(Color.FromRgb(0, 63, 74));
        items.Add(Color.FromRgb(210, 245, 249));
        items.Add(Color.FromRgb(1, 145, 165));
        items.Add(Color.FromRgb(198, 231, 193));
        items.Add(Color.FromRgb(43, 65, 46));
        items.Add(Color.FromRgb(106, 160, 114));
        items.Add(Color.FromRgb(232, 243, 225));
        items.Add(Color.FromRgb(149, 120, 81));
        items.Add(Color.FromRgb(246, 229, 200));
        items.Add(Color.FromRgb(79, 59, 34));
        items.Add(Color.FromRgb(199, 170, 127));
        yield return new CustomColorScheme(ResourceItemKey.Create(DefaultSchemeId), "Zalvaro Color Scheme", items.MoveToImmutable());

        var blue = ImmutableArray.CreateBuilder<Color>(4);
        blue.Add(Color.FromRgb(122, 205, 220));
        blue.Add(Color.FromRgb(0, 63, 74));
        blue.Add(Color.FromRgb(210, 245, 249));
        blue.Add(Color.FromRgb(1, 145, 165));
        yield return new CustomColorScheme(ResourceItemKey.Create(Guid.Parse("3D9294F7-8C02-4FB3-B8C5-F224B1D69725")), "Zalvaro Blue Color Scheme", blue.MoveToImmutable());

        var green = ImmutableArray.CreateBuilder<Color>(4);
        green.Add(Color.FromRgb(198, 231, 193));
        green.Add(Color.FromRgb(43, 65, 46));
        green.Add(Color.FromRgb(106, 160, 114));
        green.Add(Color.FromRgb(232, 243, 225));
        yield return new CustomColorScheme(ResourceItemKey.Create(Guid.Parse("E4EF86D5-85AB-4B4F-93C9-90CA632B846F")), "Zalvaro Green Color Scheme", green.MoveToImmutable());

        var brown = ImmutableArray.CreateBuilder<Color>(4);
        brown.Add(Color.FromRgb(149, 120, 81));
        brown.Add(Color.FromRgb(246, 229, 200));
        brown.Add(Color.FromRgb(79, 59, 34));
        brown.Add(Color.FromRgb(199, 170, 127));
        yield return new CustomColorScheme(ResourceItemKey.Create(Guid.Parse("50683C48-67D5-4B76-8656-5D5C1669E64E")), "Zalvaro Brown Color Scheme", brown.MoveToImmutable());
    }

    /// <summary>
    /// Built-in schemes come first, so the twelve-color scheme sits at position 0. The inner loader
    /// is reached only after enumeration passes the four custom schemes.
    /// </summary>
    public IEnumerable<IResourceColorScheme> Load()
    {
        foreach (var scheme in LoadCustom())
            yield return scheme;

        foreach (var scheme in _inner.Load())
            yield return scheme;
    }
}
