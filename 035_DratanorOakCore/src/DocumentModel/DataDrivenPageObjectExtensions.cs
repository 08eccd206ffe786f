/*
 * Wraps a table or chart page object in its matching tabular view and passes along the data
 * service's data only when that data is IReadableData. Any other page object type throws
 * NotSupportedException.
 */
using Dratanor.Data.DataServices;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;

namespace Dratanor.Oak.Core.DocumentModel;

public static class DataDrivenPageObjectExtensions
{
    public static IStructuredTabluarData ToTabular(this IDataDrivenPageObject pageObject, IDataService? dataService)
    {
        // A null data service, or data of another type, gives the wrapper a null data argument
        // instead of failing.
        IStructuredTabluarData data = pageObject switch
        {
            TableObject tableObject => new TableObjectTabular(tableObject, dataService?.Data as IReadableData),
            ChartObject chartObject => new ChartObjectTabular(chartObject, dataService?.Data as IReadableData),
            _ => throw new NotSupportedException($@"Cannot convert page object of type {pageObject.GetType().FullName} to tabular data."),
        };
        return data;
    }
}
