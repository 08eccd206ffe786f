/*
 * A data broker that performs no calculation: CalculateData returns the given tabular unchanged,
 * ignoring external sheets and the recalculate flag, and no page object is ever reported as
 * holding data, so clearing and removing do nothing.
 */
using System.Diagnostics.CodeAnalysis;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.DocumentModel;
using Grunt.CalculationEngine.Evaluator;
using Grunt.CalculationEngine.Primitives;

namespace Dratanor.Oak.Core.CalcEngine;

/// <summary>
/// Minimal <see cref="IDataBroker"/> that returns tabulars unchanged.
/// </summary>
public sealed class DummyDataBroker : IDataBroker
{
    public ITabularData CalculateData(
        PageObjectKey pageObjectKey,
        ITabularData data,
        IEnumerable<(string SheetName, ITabularData Data)>? externalSheets = null,
        bool recalculateAll = false)
        => data;

    public bool HasData(PageObjectKey pageObjectKey) => false;

    public void ClearData(PageObjectKey pageObjectKey) { }

    public void RemoveData(PageObjectKey pageObjectKey) { }

    public bool TryGetSpill(PageObjectKey pageObjectKey, CellReference cell, [NotNullWhen(true)] out SpreadsheetEvaluationContext.SpillArea? spillArea)
    {
        // The out value is null on the false path, which satisfies the NotNullWhen(true) contract.
        spillArea = null;
        return false;
    }
}
