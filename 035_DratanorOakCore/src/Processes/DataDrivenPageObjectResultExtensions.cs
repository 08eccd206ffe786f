using System;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.CalcEngine;

namespace Dratanor.Oak.Core.Processes;

/// <summary>
/// Provides extension methods for converting data-driven page object results.
/// </summary>
public static class DataDrivenPageObjectResultExtensions
{
    /// <summary>
    /// Gets the tabular representation of the specified data-driven page object result.
    /// </summary>
    /// <param name="result">The data-driven page object result to convert.</param>
    /// <returns>The tabular representation of the page object result.</returns>
    public static IStructuredTabluarData ToTabular(this IDataDrivenPageObjectResult result) => result switch
    {
        TableObjectResult tableObjectResult => new TableObjectTabular(tableObjectResult),
        ChartObjectResult chartObjectResult => new ChartObjectTabular(chartObjectResult),
        _ => throw new NotSupportedException($"Cannot convert page object result of type {result.GetType().FullName} to tabular data.")
    };
}
