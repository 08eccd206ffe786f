namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Where data sits in a workbook: at an address on a sheet, or under a defined name.
    /// </summary>
    public interface IAddressDefinition
    {
    }
}
