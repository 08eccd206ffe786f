using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.DocumentModel.Keys;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Carries a page object key, a list of Gantt bracket keys each paired with two DateTime values,
/// and a ByShade flag.
/// </summary>
public sealed record DuplicateGanttBracketsCommand(
    PageObjectKey PageObjectKey,
    ImmutableArray<(GanttBracketKey GanttBracketKey, DateTime Value1, DateTime Value2)> Brackets,
    bool ByShade);
