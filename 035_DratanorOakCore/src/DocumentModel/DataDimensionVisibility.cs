/*
 * Decides whether a data dimension is visible. If the chart structure's version lacks the
 * visibility-from-data flag, every key is visible. Otherwise only keys mapped to true in the given
 * dictionary are visible.
 */
using System.Collections.Immutable;
using Dratanor.Data.Infrastructure;
using Dratanor.Oak.Core.Migration;

namespace Dratanor.Oak.Core.DocumentModel;

public sealed class DataDimensionVisibility
{
    private readonly bool _isVisibleFromData;
    private readonly ImmutableDictionary<DataDimensionKey, bool> _visibility;

    public static DataDimensionVisibility Empty(ChartStructure chartStructure) => new(chartStructure, ImmutableDictionary<DataDimensionKey, bool>.Empty);

    public DataDimensionVisibility(ChartStructure chartStructure, ImmutableDictionary<DataDimensionKey, bool> visibility)
    {
        _visibility = visibility;
        _isVisibleFromData = chartStructure.Version.IsEnabled(ObjectVersionFlag.VisibilityFromData);
    }

    public bool IsVisible(DataDimensionKey key)
    {
        if (!_isVisibleFromData)
        {
            return true;
        }
        // A key that is missing from the dictionary counts as hidden, so Empty hides every
        // dimension once the flag is on.
        if (!_visibility.TryGetValue(key, out var isVisible))
        {
            isVisible = false;
        }

        return isVisible;
    }
}
