namespace Dratanor.Office
{
    /// <summary>
    /// The text columns of a text frame.
    /// </summary>
    public interface ITextColumn2
    {
        int Number { get; set; }

        float Spacing { get; set; }
    }
}
