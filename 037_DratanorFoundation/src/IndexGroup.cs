namespace Dratanor.Foundation
{
    /// <summary>
    /// A run of Count consecutive indices starting at Position.
    /// </summary>
    public readonly record struct IndexGroup(int Position, int Count);
}
