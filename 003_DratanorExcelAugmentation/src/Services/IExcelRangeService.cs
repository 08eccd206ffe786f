namespace Dratanor.Excel.Augmentation.Services
{
    /// <summary>
    /// Lets the user pick a range in a workbook, starting from a hint.
    /// </summary>
    public interface IExcelRangeService
    {
        RangeSelection SelectRange(IWorkbook workbook, IAddressDefinition rangeHint);
    }
}
