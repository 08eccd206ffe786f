/*
 * Recalculates a table's tabular data through a data broker and populates the table from the
 * result. The steps run in the same order as for charts: optional clear, optional formula rewrite
 * against earlier data, calculation, then population. Because this is a record, its parameters are
 * public properties.
 */
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Infrastructure.Tabular;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.CalcEngine;
using System;
using System.Collections.Generic;

namespace Dratanor.Oak.Core.Processes.TabularProcesses;

public sealed record SetTableTabularProcess(
    IDataBroker DataBroker,
    TableObjectTabular Data,
    IEnumerable<(string Name, ITabularData Data)> ExternalSheets = null,
    ITabularData? PreviousData = null,
    bool ShouldRecalculate = false) : IProcess<TableObject, TableObject>
{
    public TableObject Resolve(TableObject table)
    {
        if (ShouldRecalculate)
        {
            DataBroker.ClearData(table.Key);
        }

        var data = Data;
        if (PreviousData is not null)
        {
            // A null rewrite result stops the process with ArgumentException instead of going on
            // to calculate.
            data = (TableObjectTabular?)FormulaRewriter.RewriteFormulas(Data, PreviousData)
                   ?? throw new ArgumentException("Expected TableObjectTabular after rewriting formulas.", nameof(table));
        }
        var calced = DataBroker.CalculateData(
            table.Key,
            data,
            ExternalSheets,
            ShouldRecalculate);
        // Only a TableObjectTabular can populate the table, so any other result type is rejected
        // with its name in the message.
        var calcedTable = calced as TableObjectTabular
            ?? throw new ArgumentException("Expected TableObjectTabular but got " + calced.GetType().Name + " after calculating formulas.", nameof(table));

        var updated = calcedTable.Populate(table);

        return updated;
    }
}
