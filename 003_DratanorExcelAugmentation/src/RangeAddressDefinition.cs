namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A block of cells on the sheet of the given name.
    /// </summary>
    public sealed record RangeAddressDefinition(string Worksheet, RangeDefinition RangeDefinition) : IAddressDefinition;
}
