namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// A colour a colour picker shows as a swatch.
    /// </summary>
    public interface IColorPickerSwatch
    {
    }
}
