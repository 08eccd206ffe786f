/*
 * Factory whose Create returns a color scheme resolver.
 */
namespace Dratanor.Oak.Core.Theming;

public interface IColorSchemeResolverFactory
{
    IColorSchemeResolver Create();
}
