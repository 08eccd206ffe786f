namespace Dratanor.Library.Serializable
{
    /// <summary>
    /// The part of a text to select: Length characters from Start.
    /// </summary>
    public readonly record struct TextSelection(int Start, int Length);
}
