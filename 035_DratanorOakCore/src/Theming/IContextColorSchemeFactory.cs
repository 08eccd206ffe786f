/*
 * Factory whose Create returns a color scheme resolver, the same shape as
 * IColorSchemeResolverFactory.
 */
namespace Dratanor.Oak.Core.Theming;

public interface IContextColorSchemeFactory
{
    IColorSchemeResolver Create();
}
