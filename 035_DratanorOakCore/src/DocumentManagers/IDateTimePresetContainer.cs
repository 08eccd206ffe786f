/*
 * Holds date-time presets, filters them by granularity flags, and resolves a preset to an
 * invariant format for given DateTimeFormatInfo.
 */
using System.Collections.Immutable;
using System.Globalization;
using Dratanor.Data.Infrastructure.Primitives;

namespace Dratanor.Oak.Core.DocumentManagers;

public interface IDateTimePresetContainer
{
    ImmutableArray<DateTimePreset> Presets { get; }
    DateTimeInvariantFormat GetFormat(DateTimePreset preset, DateTimeFormatInfo dtf);
    ImmutableArray<DateTimePreset> GetPresetsBy(DatePresetGranularityType granularityType);
}
