/*
 * Choice between no border, a normal border and a thick border.
 */
namespace Dratanor.Elements.Primitives
{
    public enum BorderThicknessMode
    {
        None,
        Normal,
        Thick,
    }
}
