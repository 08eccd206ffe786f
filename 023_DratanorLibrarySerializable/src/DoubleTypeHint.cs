namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// How a DoubleT value is meant: an absolute length in points, a multiple of a reference
    /// (1.5 times the line spacing) or a percentage (120 for 120 percent). Older names of each
    /// meaning stand beside it.
    /// </summary>
    public enum DoubleTypeHint
    {
        Length = 0,
        Points = Length,
        Relative = 1,
        Multiplier = Relative,
        Proportion = Relative,
        Percentage = 2,
        Percent = Percentage
    }
}
