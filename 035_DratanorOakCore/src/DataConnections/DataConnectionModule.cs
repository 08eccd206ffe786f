using System.Linq;
using Dratanor.Data;
using Dratanor.Data.Infrastructure;
using Dratanor.Data.Readers.Excel;
using Dratanor.Oak.Core.Cloning;

// ReSharper disable All

namespace Dratanor.Oak.Core.DataConnections;

public static class DataConnectionModule
{
    /// <summary>
    /// Keys are mapped by position: old column or row i maps to new column or row i. Entries beyond
    /// the shorter list are dropped, so removed or added items get no mapping.
    /// </summary>
    public static KeyMap CreateDataKeyMap<T>(RawData<T> currentRawData, RawData<T> newRawData) where T : class
    {
        var columns = currentRawData.Columns;
        var rows = currentRawData.Rows;
        var newColumnDataDefinitions = newRawData.Columns;
        var newRowDataDefinitions = newRawData.Rows;

        var mapColumns = columns.Select((x, i) => (Key: x.Key, Index: i))
            .Where(x => x.Index < newColumnDataDefinitions.Length)
            .Select(x => (FromKey: x.Key, ToKey: newColumnDataDefinitions[x.Index].Key));

        var mapRows = rows.Select((x, i) => (Key: x.Key, Index: i))
            .Where(x => x.Index < newRowDataDefinitions.Length)
            .Select(x => (FromKey: x.Key, ToKey: newRowDataDefinitions[x.Index].Key));

        // Column and row pairs share one map, and Union removes duplicate pairs.
        return KeyMap.Create(mapColumns.Union(mapRows));
    }
}
