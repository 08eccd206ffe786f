namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// A number with a hint of how it is meant; without a hint it is a length.
    /// </summary>
    public readonly record struct DoubleT(double Value, DoubleTypeHint TypeHint = DoubleTypeHint.Length);
}
