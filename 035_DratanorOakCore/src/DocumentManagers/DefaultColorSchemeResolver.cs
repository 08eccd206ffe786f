/*
 * Supplies fixed defaults that ignore the project: a new PageColorSchemePointer for multi-color
 * use and a single RGB (70, 70, 70) color pointer.
 */
using Dratanor.Oak.Core.Theming;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.DocumentManagers;

public sealed class DefaultColorSchemeResolver : IDefaultColorSchemeResolver
{
    public IColorSchemePointer GetDefaultMultiColorScheme(Project project)
    {
        return new PageColorSchemePointer();
    }

    public SingleColorSchemePointer GetDefaultSingleColorScheme(Project project)
    {
        return new SingleColorSchemePointer(ColorPointer.FromRgb(70, 70, 70));
    }
}
