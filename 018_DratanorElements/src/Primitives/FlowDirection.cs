namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the direction that text and other userinterface elements flow within any parent element that controls
    /// their layout
    /// </summary>
    public enum FlowDirection
    {
        LeftToRight,
        RightToLeft
    }
}
