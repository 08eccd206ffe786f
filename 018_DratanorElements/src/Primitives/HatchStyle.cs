namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the direction of hatching
    /// </summary>
    public enum HatchStyle
    {
        Horizontal,
        Vertical,
        ForwardDiagonal,
        BackwardDiagonal,
    }
}
