/*
 * Decorates another default color scheme resolver and replaces only the multi-color default with a
 * fixed custom scheme resource. Single-color defaults pass through to the wrapped resolver
 * unchanged.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

[Obsolete("Temporary fix that should be removed as soon as we've implemented sufficient configuration too support custom default color schemes")]
public sealed class DorbeNorNorwayDefaultColorSchemeResolver : IDefaultColorSchemeResolver
{
    private readonly IDefaultColorSchemeResolver _inner;

    public DorbeNorNorwayDefaultColorSchemeResolver(IDefaultColorSchemeResolver inner)
    {
        _inner = inner;
    }

    public IColorSchemePointer GetDefaultMultiColorScheme(Project project)
    {
        // The project argument is not read, so every project gets the same custom scheme pointer
        // built from this constant key.
        return new CustomColorSchemePointer(ResourceItemKey.Create(Guid.Parse("AE5D506E-6F02-474A-8E46-C0288B2AAB03")));
    }

    public SingleColorSchemePointer GetDefaultSingleColorScheme(Project project)
    {
        // This will keep the single color scheme default-behavior
        return _inner.GetDefaultSingleColorScheme(project);
    }
}
