/*
 * A picker color that carries a label, and a source that lists such special colors.
 */
namespace Dratanor.Oak.UI.Controls
{
    public interface IColorPickerSpecialColor : IColorPickerColor
    {
        string Label { get; }
    }

    public interface ISpecialColorSource
    {
        System.Collections.Generic.IEnumerable<IColorPickerSpecialColor> SpecialColors { get; }
    }
}
