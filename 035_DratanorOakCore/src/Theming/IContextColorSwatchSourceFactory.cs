/*
 * Creates a color swatch source for a given window.
 */
namespace Dratanor.Oak.Core.Theming
{
    public interface IContextColorSwatchSourceFactory
    {
        IColorSwatchSource Create(IWindow window);
    }
}
