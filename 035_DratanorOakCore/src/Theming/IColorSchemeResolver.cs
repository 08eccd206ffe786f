/*
 * Validates a color scheme pointer and resolves it into a color scheme.
 */
namespace Dratanor.Oak.Core.Theming;

public interface IColorSchemeResolver
{
    IColorScheme Resolve(IColorSchemePointer pointer);
    bool Validate(IColorSchemePointer pointer);
}
