/*
 * Evaluates spreadsheet-like tabular data per page object, keeping one SheetContext for each
 * PageObjectKey in a concurrent dictionary. CalculateData creates a context on first use, and
 * every context shares the one FunctionContainer built in the constructor. It then sets the spill
 * switch from configuration and passes the data to that context's Update. HasData, ClearData and
 * TryGetSpill only look up existing contexts and never create one. ClearData keeps the context in
 * place, while RemoveData drops it, so the next CalculateData for that key starts fresh.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.Configuration;
using Dratanor.Oak.Core.DocumentModel;
using Grunt.CalculationEngine.Evaluator;
using Grunt.CalculationEngine.Primitives;
using Grunt.CalculationEngine.Values;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Dratanor.Oak.Core.CalcEngine;

public sealed class CalculationDataBroker : IDataBroker
{
    private readonly IConfiguration _configuration;

    private readonly FunctionContainer _functions;
    /// <summary>
    /// Entries are added only in CalculateData and removed only in RemoveData.
    /// </summary>
    private readonly ConcurrentDictionary<PageObjectKey, SheetContext> _sheets;

    public CalculationDataBroker(IConfiguration configuration)
    {
        _configuration = configuration;
        _functions = new FunctionContainer(FunctionContainer.DefaultFunctions);
        _sheets = new ConcurrentDictionary<PageObjectKey, SheetContext>();
    }

    public ITabularData CalculateData(
        PageObjectKey pageObjectKey,
        ITabularData data,
        IEnumerable<(string SheetName, ITabularData Data)>? externalSheets = null,
        bool recalculateAll = false)
    {
        if (!_sheets.TryGetValue(pageObjectKey, out var sheet))
        {
            sheet = new SheetContext(_functions);
            _sheets[pageObjectKey] = sheet;
        }

        // Dynamic arrays are supported when the 'FormulaSpill' runtime feature is enabled.
        var suppressSpill = !_configuration.IsEnabled("FormulaSpill");
        // Set on every call before Update, so a change to the feature flag applies from the next
        // calculation of each sheet.
        sheet.SetTemporarySpillSwitch(suppressSpill);

        return sheet.Update(data, externalSheets, recalculateAll);
    }

    public bool HasData(PageObjectKey pageObjectKey)
    {
        return _sheets.TryGetValue(pageObjectKey, out var sheet) && sheet.HasData;
    }

    public void ClearData(PageObjectKey pageObjectKey)
    {
        if (_sheets.TryGetValue(pageObjectKey, out var sheet))
        {
            sheet.Clear();
        }
    }

    public void RemoveData(PageObjectKey pageObjectKey)
    {
        _sheets.TryRemove(pageObjectKey, out _);
    }

    public bool TryGetSpill(
        PageObjectKey pageObjectKey,
        CellReference cell,
        [NotNullWhen(true)] out SpreadsheetEvaluationContext.SpillArea? spillArea)
    {
        if (!_sheets.TryGetValue(pageObjectKey, out var sheet))
        {
            spillArea = null;
            return false;
        }

        return sheet.TryGetSpill(cell, out spillArea);
    }
}
