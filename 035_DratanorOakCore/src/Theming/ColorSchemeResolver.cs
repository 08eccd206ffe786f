using Dratanor.Oak.Core.Resources;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Theming;

/// <summary>
/// Turns colour scheme pointers into schemes: the page's theme colours, a single colour, or a
/// scheme among the project's resources.
/// </summary>
public sealed class ColorSchemeResolver : IColorSchemeResolver, ISyntaxExternalReferenceResolver<IColorSchemePointer, IColorScheme>
{
    private readonly ResourceCollection _resources;
    private readonly IThemeColorCollection _themeColors;

    public ColorSchemeResolver(ResourceCollection resources, IThemeColorCollection themeColors)
    {
        _resources = resources ?? throw new ArgumentNullException(nameof(resources));
        _themeColors = themeColors ?? throw new ArgumentNullException(nameof(themeColors));
    }

    /// <summary>
    /// Throws when the pointer names a resource the project does not hold; Validate tells first.
    /// </summary>
    public IColorScheme Resolve(IColorSchemePointer pointer) => pointer switch
    {
        PageColorSchemePointer => new PageColorScheme(_themeColors),
        SingleColorSchemePointer single => new SingleColorScheme(single.ColorPointer),
        IResourceColorSchemePointer resource when _resources.FindItem<IResourceColorScheme>(resource.Key) is { HasValue: true } found => found.Value,
        _ => throw new KeyNotFoundException($"No colour scheme for {pointer}"),
    };

    public bool Validate(IColorSchemePointer pointer) => pointer switch
    {
        PageColorSchemePointer or SingleColorSchemePointer => true,
        IResourceColorSchemePointer resource => _resources.FindItem<IResourceColorScheme>(resource.Key).HasValue,
        _ => false,
    };

    public IColorScheme ResolveReference(IColorSchemePointer key) => Resolve(key);

    public bool ValidateReference(IColorSchemePointer key) => Validate(key);
}
