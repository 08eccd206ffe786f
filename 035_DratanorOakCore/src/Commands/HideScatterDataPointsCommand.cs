using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using JetBrains.Annotations;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Names the chart page object and the series to hide in it.
/// </summary>
[PublicAPI]
public sealed record HideScatterDataPointsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<SeriesKey> SeriesKeys);
