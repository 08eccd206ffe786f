using System;

namespace Dratanor.Oak.Core.DocumentManagers;

/// <summary>
/// A flags enum, so values can be combined; each member is a single bit.
/// </summary>
[Flags]
public enum DatePresetGranularityType
{
    Year = 1 << 0,
    Quarter = 1 << 1,
    Month = 1 << 2,
    Week = 1 << 3,
    Day = 1 << 4,
    Date = 1 << 5,
    Time = 1 << 6,
    /// <summary>
    /// Disabled is left out of All on purpose, so All with Disabled gives 0xFF while All alone is
    /// 0x7F.
    /// </summary>
    Disabled = 1 << 7,
    All = Year | Quarter | Month | Week | Day | Date | Time,
    /// <summary>
    /// The source's own pattern, offered beside the presets; outside All, so no filter picks it.
    /// </summary>
    Custom = 1 << 8,
}
