namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// A defined name and whether it belongs to the workbook or one sheet.
    /// </summary>
    public sealed record NamedRangeDefinition(string Name, Scope Scope) : IAddressDefinition;
}
