using Dratanor.Excel.Augmentation.Services;

namespace Dratanor.Excel.Augmentation
{
    /// <summary>
    /// Lets the user pick a range through the application's input box, starting from a suggested
    /// address.
    /// </summary>
    public sealed class ExcelRangeService : IExcelRangeService
    {
        public ExcelRangeService(IWindowService windowService)
        {
            _windowService = windowService;
        }

        private void ActivateRange(IWorkbook workbook, RangeAddressDefinition rangeHint)
        {
            // If the workbook window cannot be activated, nothing is selected, but the caller
            // still goes on to show the input box.
            if (_windowService.TryActivate(workbook) == false)
                return;

            var worksheet = workbook.GetWorksheet(rangeHint.Worksheet);
            if (worksheet == null)
                return;

            // The range is looked up before the sheet is activated; the activation order that
            // follows must stay as it is.
            var initalRange = worksheet.GetRange(rangeHint.RangeDefinition);

            // This is seemingly the only combination that works
            worksheet.Activate();
            initalRange.Select();
            initalRange.Activate();
        }

        private RangeAddressDefinition GetDefaultInitialRangeDefinition(IWorkbook workbook)
        {
            // Get the active sheet if possible, otherwise the first worksheet
            var worksheet = workbook.ActiveSheet ?? workbook.Worksheets[0];

            // Default range is simply the top / left of the worksheet
            return new RangeAddressDefinition(worksheet.Name, new RangeDefinition(0, 0, 0, 0));
        }

        /// <summary>
        /// Always returns an address: the hint when it resolves, otherwise the top-left cell of the
        /// active or first sheet.
        /// </summary>
        private RangeAddressDefinition GetInitialRangeFromHint(IWorkbook workbook, IAddressDefinition rangeHint)
        {
            // If null then we can only use the default
            if (rangeHint == null)
                return GetDefaultInitialRangeDefinition(workbook);

            // Try to determine range
            var rangeAddressDefinition = GetInitialRangeFromKnownHint(workbook, rangeHint);
            if (rangeAddressDefinition != null)
                return rangeAddressDefinition;

            // Otherwise default.
            return GetDefaultInitialRangeDefinition(workbook);
        }

        private RangeAddressDefinition GetInitialRangeFromKnownHint(IWorkbook workbook, IAddressDefinition addressDefinition)
        {
            // A direct address is accepted only if its worksheet exists in this workbook.
            if (addressDefinition is RangeAddressDefinition rangeAddressDefinition)
            {
                var worksheet = workbook.GetWorksheet(rangeAddressDefinition.Worksheet);
                if (worksheet == null)
                    return null;

                return rangeAddressDefinition;
            }

            if (addressDefinition is NamedRangeDefinition namedRangeDefinition)
            {
                var namedRange = workbook.Names.Item(namedRangeDefinition.Name, namedRangeDefinition.Scope);
                // An unknown name or a name that refers to no range gives null, so the caller
                // falls back to the default.
                var refersToRange = namedRange?.RefersToRange;
                if (refersToRange == null)
                    return null;

                return new RangeAddressDefinition(refersToRange.Worksheet.Name, refersToRange.ToRangeDefinition());
            }

            return null;
        }

        private string ToAddress(RangeAddressDefinition rangeAddressDefinition)
        {
            // Builds "Sheet!Address"; the sheet name is joined as it stands, without quoting.
            return rangeAddressDefinition.Worksheet + "!" + rangeAddressDefinition.RangeDefinition.ToAddress();
        }

        /// <summary>
        /// This method is a singular choice action against a winform excel environment.
        /// </summary>
        /// <returns>RangeSelection which might have an ActiveName</returns>
        public RangeSelection SelectRange(IWorkbook workbook, IAddressDefinition rangeHint)
        {
            // If no hint is provided then the default initial range is used.
            var initialRange = GetInitialRangeFromHint(workbook, rangeHint);

            // The application must be activated to continue
            ActivateRange(workbook, initialRange);

            // From hereon we continue on the assumption that the user has activated a range selection
            var application = workbook.Application;
            var address = ToAddress(initialRange);

            // A null result means the dialog was cancelled or failed, since RangeInputBox turns
            // both into null.
            var selectedRange = application.RangeInputBox("Select a range", "Grunt", address);
            if (selectedRange == null)
                return null;

            var rangeDefinition = selectedRange.ToRangeDefinition();

            initialRange = new RangeAddressDefinition(selectedRange.Worksheet.Name, rangeDefinition);

            var name = selectedRange.Name;
            // Only when the selection carries a name does the result hold a named-range
            // definition; otherwise that part is null.
            var namedRange = name?.ToNamedRangeDefinition();

            return new RangeSelection(initialRange, namedRange);
        }

        private readonly IWindowService _windowService;
    }
}
