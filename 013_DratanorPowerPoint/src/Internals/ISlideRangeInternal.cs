namespace Dratanor.PowerPoint.Internals
{
    /// <summary>
    /// A slide range as its presentation keeps track of it, to dispose it with itself.
    /// </summary>
    internal interface ISlideRangeInternal : ISlideRange
    {
    }
}
