/*
 * Recalculates a chart's tabular data through a data broker and writes the result back into the
 * chart. Resolve takes these steps in order: it optionally clears the broker's data for the chart
 * key, rewrites formulas against earlier data when such data is given, calculates with any
 * external sheets, then populates the chart from the calculated tabular.
 */
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.CalcEngine;

using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Processes.TabularProcesses;

public sealed class SetChartTabularProcess : IProcess<ChartObject, ChartObject>
{
    private IDataBroker _dataBroker;
    private ChartObjectTabular _data;
    private IEnumerable<(string Name, ITabularData Data)>? _externalSheets;
    private ITabularData? _previousData;
    private bool _shouldRecalculate;

    public SetChartTabularProcess(
        IDataBroker DataBroker,
        ChartObjectTabular Data,
        IEnumerable<(string Name, ITabularData Data)>? ExternalSheets = null,
        ITabularData? PreviousData = null,
        bool ShouldRecalculate = false)
    {
        _dataBroker = DataBroker;
        _data = Data;
        _externalSheets = ExternalSheets;
        _previousData = PreviousData;
        _shouldRecalculate = ShouldRecalculate;
    }

    public ChartObject Resolve(ChartObject chart)
    {
        // Clearing before the calculation means a forced recalculation starts with no data kept
        // for this chart key.
        if (_shouldRecalculate)
        {
            _dataBroker.ClearData(chart.Key);
        }
        var data = _data;
        // Formulas are rewritten only when earlier data is given; a null rewrite result stops the
        // process with ArgumentException.
        if (_previousData is not null)
        {
            data = (ChartObjectTabular?)FormulaRewriter.RewriteFormulas(_data, _previousData)
                   ?? throw new ArgumentException("Expected ChartObjectTabular after rewriting formulas.", nameof(chart));
        }

        var calced = _dataBroker.CalculateData(chart.Key, data, _externalSheets, _shouldRecalculate);
        // The broker returns a general tabular type, and only a ChartObjectTabular can populate
        // the chart, so any other type is rejected with its name in the message.
        var calcedChart = calced as ChartObjectTabular ?? throw new ArgumentException("Expected ChartObjectTabular but got " + calced.GetType().Name + " after calculating formulas.", nameof(chart));

        var updated = calcedChart.Populate(chart);

        return updated;
    }
}
