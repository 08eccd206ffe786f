/*
 * Decorates another default color scheme resolver and replaces only the multi-color default with a
 * fixed custom scheme resource. Single-color defaults are delegated to the wrapped resolver.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

[Obsolete("Temporary fix that should be removed as soon as we've implemented sufficient configuration too support custom default color schemes")]
public sealed class ZalvaroDefaultColorSchemeResolver : IDefaultColorSchemeResolver
{
    private readonly IDefaultColorSchemeResolver _inner;

    public ZalvaroDefaultColorSchemeResolver(IDefaultColorSchemeResolver inner)
    {
        _inner = inner;
    }

    public IColorSchemePointer GetDefaultMultiColorScheme(Project project)
    {
        // The project argument is ignored, so every project receives the same custom scheme
        // pointer made from this constant key.
        return new CustomColorSchemePointer(ResourceItemKey.Create(Guid.Parse("B16A2DA8-5349-4848-AEE4-A7E5D501E5E6")));
    }

    public SingleColorSchemePointer GetDefaultSingleColorScheme(Project project)
    {
        // This will keep the single color scheme default-behavior
        return _inner.GetDefaultSingleColorScheme(project);
    }
}
