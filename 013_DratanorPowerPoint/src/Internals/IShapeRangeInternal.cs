namespace Dratanor.PowerPoint.Internals
{
    /// <summary>
    /// A shape range as its owner keeps track of it, to dispose it with itself.
    /// </summary>
    internal interface IShapeRangeInternal : IShapeRange
    {
    }
}
