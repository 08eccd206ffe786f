/*
 * Exposes the color schemes of the injected loader, which must not be null. ColorSchemes calls
 * Load on every read; nothing is cached here.
 */
using Dratanor.Oak.Core.DocumentManagers;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.Environment;

public class ColorEnvironment : IColorEnvironment
{
    private readonly IColorSchemeLoader _colorSchemeLoader;

    public ColorEnvironment(IColorSchemeLoader colorSchemeLoader)
    {
        _colorSchemeLoader = colorSchemeLoader ?? throw new ArgumentNullException(nameof(colorSchemeLoader));
    }

    public IEnumerable<IResourceColorScheme> ColorSchemes => _colorSchemeLoader.Load();
}
