namespace Dratanor.Oak.UI.Controls
{
    /// <summary>
    /// One entry of a colour picker collection: a single swatch or a swatch with its variations.
    /// </summary>
    public interface IColorPickerScheme
    {
    }
}
