/*
 * A color picker scheme that exposes exactly one swatch.
 */
namespace Dratanor.Oak.UI.Controls
{
    public interface ISingleColorScheme : IColorPickerScheme
    {
        IColorPickerSwatch Swatch { get; }
    }
}
