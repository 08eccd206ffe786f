namespace Dratanor.Elements.Primitives
{
    /// <summary>
    /// Specifies the trimming option to use when text overflows its containing block
    /// </summary>
    public enum TextTrimming
    {
        None,
        CharacterClipping,
        WordClipping,
        CharacterEllipsis,
        WordEllipsis
    }
}
