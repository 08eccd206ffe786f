namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies what units a row or column has
    /// </summary>
    public enum GridUnitType
    {
        Auto,
        Pixel,
        Star
    }
}
