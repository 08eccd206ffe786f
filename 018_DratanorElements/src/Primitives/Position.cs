namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Defines the orientation to dock a user interface element
    /// </summary>
    public enum Position
    {
        Left,
        Up,
        Right,
        Down,
        // Top and Bottom are the names most callers use for Up and Down.
        Top = Up,
        Bottom = Down,
        // Above and Below are the names the value axes and their editors use for Up and Down.
        Above = Up,
        Below = Down,
        // A position property's default: the side follows the element's direction.
        DirectionBased
    }
}
