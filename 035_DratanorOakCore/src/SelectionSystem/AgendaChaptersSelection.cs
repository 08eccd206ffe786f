using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.SelectionSystem;

/// <summary>
/// Several chapters by key; the active chapter is carried as a flag rather than by its key.
/// </summary>
public sealed record AgendaChaptersSelection(
    ImmutableArray<AgendaStructureChapterKey> Keys,
    bool ContainsActive)
    : IAgendaChapterSelection
{
    public static AgendaChaptersSelection Create(bool containsActive, params ImmutableArray<AgendaStructureChapterKey> keys) =>
        new(keys, containsActive);

    public static AgendaChaptersSelection Create(params ImmutableArray<AgendaStructureChapterKey> keys) =>
        new(keys, false);
}

/// <summary>Every chapter of the agenda, the active one included.</summary>
public sealed record AgendaAllChaptersSelection : IAgendaChapterSelection;

/// <summary>Every chapter of the agenda but the active one.</summary>
public sealed record AgendaAllInactiveChapterSelection : IAgendaChapterSelection;

/// <summary>Every chapter at one level of the agenda.</summary>
public sealed record AgendaChapterLevelSelection(ChapterLevel ChapterLevel) : IAgendaChapterSelection;
