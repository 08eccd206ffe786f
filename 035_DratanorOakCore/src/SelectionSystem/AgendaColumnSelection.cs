using Dratanor.Oak.Core.Agenda;
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>One or more agenda columns with a chapter-inclusion selection.</summary>
public sealed record AgendaColumnSelection(
    ImmutableArray<Agenda.AgendaStructureColumnKey> SelectedKeys,
    IAgendaChapterSelection Chapters)
    : IAgendaSubSelection
{
    /// <summary>Convenience factory for a single column selection.</summary>
    public static AgendaColumnSelection Create(
        Agenda.AgendaStructureColumnKey key,
        IAgendaChapterSelection chapters) =>
        new(ImmutableArray.Create(key), chapters);
}

/// <summary>Selects one specific chapter in the agenda.</summary>
public sealed record AgendaSingleChapterSelection(
    AgendaStructureChapterKey Key)
    : IAgendaChapterSelection;

/// <summary>
/// This record has no members, so every instance is equal to every other and it carries no chapter
/// key.
/// </summary>
public sealed record AgendaActiveChapterSelection
    : IAgendaChapterSelection;
