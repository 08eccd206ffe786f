/*
 * Record holding an ExcelDataService, a second IDataService named Original and a KeyMap; record
 * equality compares all three.
 */
using Dratanor.Data.DataServices;
using Dratanor.Oak.Core.Cloning;

namespace Dratanor.Oak.Core.Data
{
    public sealed record ExcelConnectionResult(ExcelDataService ExcelDataService,
                                               IDataService Original,
                                               KeyMap DataKeyMap)
    {
    }
}
