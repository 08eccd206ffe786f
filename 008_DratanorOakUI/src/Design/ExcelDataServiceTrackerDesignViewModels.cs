/*
 * Provides design-time data for the Excel data service tracker editor. The base class holds a
 * current workbook and address and reports no new values. Each subclass overrides a few virtual
 * members to show another case: both new values, a new address while applying, a new workbook
 * only, or both error flags set. HasNewAddress, HasNewWorkbook and HasNewData are derived from the
 * overridable values, so subclasses get them without overriding them.
 */
using Dratanor.UI.Services;

namespace Dratanor.Oak.UI.Design
{
  internal class ExcelDataServiceTrackerDVM
  {
    #region Properties
    public string ApplyButtonText => "Apply";
    public virtual string CurrentAddress => @"Sheet1!A1:F23";
    public virtual string CurrentWorkbook => "C:/../InteropTest - with changes - v3.xlsx";
    public virtual bool HasAddressError => false;
    public bool HasNewAddress => NewAddress != null;
    /// <summary>
    /// HasNewData is true when either new value is non-null. In the base class both are null, so it
    /// is false, while DVM2, DVM3 and DVM4 each set at least one value and make it true.
    /// </summary>
    public bool HasNewData => HasNewAddress || HasNewWorkbook;
    public bool HasNewWorkbook => NewWorkbook != null;
    public virtual bool HasWorkbookError => false;
    public bool IsApplyButtonEnabled => false;
    public virtual bool IsApplying => true;
    public virtual string NewAddress => null;
    public virtual string NewWorkbook => null;
    public bool WorksheetNotFound => false;
    #endregion

    #region Fields
    public string AddressError = "Bad address";
    public IMeasuredStringContraction MeasuredStringContraction = new MeasuredURLStringContraction();
    public string WorkbookError = "Faulty book";
    #endregion
  }

  internal sealed class ExcelDataServiceTrackerEditorDVM2 : ExcelDataServiceTrackerDVM
  {
    #region Properties
    public override string NewAddress => "Customers!A1:F13";
    public override string NewWorkbook => "C:/../AnotherBook.xlsx";
    #endregion
  }

  internal sealed class ExcelDataServiceTrackerEditorDVM3 : ExcelDataServiceTrackerDVM
  {
    #region Properties
    public override bool IsApplying => true;
    public override string NewAddress => "Customers!A1:F13";
    #endregion
  }

  internal sealed class ExcelDataServiceTrackerEditorDVM4 : ExcelDataServiceTrackerDVM
  {
    #region Properties
    public override string NewWorkbook => "C:/../AnotherBook.xlsx";
    #endregion
  }

  internal sealed class ExcelDataServiceTrackerEditorDVM5 : ExcelDataServiceTrackerDVM
  {
    #region Properties
    public override bool HasAddressError => true;
    public override bool HasWorkbookError => true;
    #endregion
  }
}
