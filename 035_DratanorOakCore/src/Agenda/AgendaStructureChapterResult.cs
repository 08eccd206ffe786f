using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// A chapter of an agenda as the agenda lists it: its data, its number (e.g. 2.1) and the page it
/// stands on.
/// </summary>
public sealed record AgendaStructureChapterResult(
    AgendaStructureChapterKey Key,
    AgendaChapterData Data,
    ChapterIndex ChapterIndex,
    PageInfo Location);
