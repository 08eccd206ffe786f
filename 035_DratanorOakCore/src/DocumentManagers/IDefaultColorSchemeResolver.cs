/*
 * Resolves a project's default color schemes, one multi-color and one single-color pointer.
 */
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Theming;

namespace Dratanor.Oak.Core.DocumentManagers;

public interface IDefaultColorSchemeResolver
{
    IColorSchemePointer GetDefaultMultiColorScheme(Project project);
    SingleColorSchemePointer GetDefaultSingleColorScheme(Project project);
}
