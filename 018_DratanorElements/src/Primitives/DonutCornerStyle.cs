namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the corner style of a donut shape with an outline
    /// </summary>
    public enum DonutCornerStyle
    {
        Flat,
        Rounded,
    }
}
