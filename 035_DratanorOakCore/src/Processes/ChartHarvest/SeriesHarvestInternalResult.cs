/*
 * Carries one series' node path, its optional text value and its series key from harvesting into
 * CreateStacked100DataPoints.
 */
using System;
using Dratanor.Data.Infrastructure;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.ChartHarvest
{
  internal struct SeriesHarvestInternalResult
  {
    public SeriesHarvestInternalResult(ISyntaxNodePath seriesPath, Maybe<ITextContent> value, SeriesKey valueSourceItemKey)
    {
      // The path is required; the value may be Empty when the series has no data.
      SeriesPath = seriesPath ?? throw new ArgumentNullException(nameof(seriesPath));
      Value = value;
      ValueSourceItemKey = valueSourceItemKey;
    }

    public ISyntaxNodePath SeriesPath { get; }

    public Maybe<ITextContent> Value { get; }

    public SeriesKey ValueSourceItemKey { get; }
  }
}
