namespace Dratanor.PowerPoint
{
    /// <summary>
    /// The type of tick mark.
    /// </summary>
    public enum TickMark
    {
        /// <summary>
        /// Values are not in order, and None is a large negative number.
        /// </summary>
        TickMarkCross = 4,
        TickMarkInside = 2,
        TickMarkNone = -4142,
        TickMarkOutside = 3,
    }
}
