/*
 * Chooses the "from data" number format preset type: Excel when a page object's data service is an
 * ExcelDataService, Default otherwise. One overload takes a result already in hand, and the other
 * looks the result up by page object key.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.NumberFormatting;
using Dratanor.Oak.Core.Processes;

namespace Dratanor.Oak.UI.ViewModels.ToolboxEdits
{
    public static class FromDataPresetResolver
    {
        public static FromDataNumberFormatPreset GetFromDataNumberFormatPreset(IPageObjectResult pageObjectResult)
        {
            // The pattern does not match results that are not data-driven or that use any other
            // data service, so those get Default.
            if (pageObjectResult is IDataDrivenPageObjectResult { DataService: ExcelDataService })
            {
                return new FromDataNumberFormatPreset(FromDataType.Excel);
            }

            return new FromDataNumberFormatPreset(FromDataType.Default);
        }

        public static FromDataNumberFormatPreset GetFromDataNumberFormatPreset(
            PageObjectKey pageObjectKey,
            IResultInspector resultInspector)
        {
            // A missing result or a result that is not data-driven yields null here and falls
            // through to Default.
            if (resultInspector.FindPageObjectResult<IDataDrivenPageObjectResult>(pageObjectKey)?.DataService is ExcelDataService)
            {
                return new FromDataNumberFormatPreset(FromDataType.Excel);
            }

            return new FromDataNumberFormatPreset(FromDataType.Default);
        }
    }
}
