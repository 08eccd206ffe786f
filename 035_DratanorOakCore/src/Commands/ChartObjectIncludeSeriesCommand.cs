/*
 * Carries a chart page object key and the series keys to show on it again.
 */
using System.Collections.Immutable;

using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;

namespace Dratanor.Oak.Core.Commands;

public sealed record ChartObjectIncludeSeriesCommand(PageObjectKey PageObjectKey, ImmutableArray<SeriesKey> SeriesKeys);
