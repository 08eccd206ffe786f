/*
 * Describes a request to insert an agenda chapter or a table of contents, with factory methods
 * that fill in selection, index, level and a fixed list of layout names.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

public sealed record InsertAgendaChapterCommand(
    bool IsSelected,
    int? ChapterIndex,
    ChapterLevel ChapterLevel,
    bool InsertTableOfContent,
    ImmutableArray<string> CustomLayoutHint)
{
    /// <summary>
    /// Places the chapter at the given index at the minimum level by delegating to the general
    /// factory.
    /// </summary>
    public static InsertAgendaChapterCommand InsertChapterObject(int chapterIndex) =>
        AddChapterObject(chapterIndex, ChapterLevel.MinLevel);

    public static InsertAgendaChapterCommand AddChapterObject() => AddChapterObject(null, ChapterLevel.MinLevel);

    public static InsertAgendaChapterCommand AddChapterObject(int? chapterIndex, ChapterLevel chapterLevel) =>
        new InsertAgendaChapterCommand(true, chapterIndex, chapterLevel, false,
        [
            "Grunt Agenda",
            "Title Only",
            "Blank",
            "Title and Content"
        ]);

    /// <summary>
    /// Like the parameterless AddChapterObject, but at explicit level 1 instead of
    /// ChapterLevel.MinLevel.
    /// </summary>
    public static InsertAgendaChapterCommand AddSubChapterObject() =>
        AddChapterObject(null, new ChapterLevel(1u));

    /// <summary>
    /// Only factory that sets InsertTableOfContent to true; it repeats the same four layout names
    /// inline instead of calling AddChapterObject.
    /// </summary>
    public static InsertAgendaChapterCommand AddTableOfContentObject() => new InsertAgendaChapterCommand(true, null,
        ChapterLevel.MinLevel, true,
        [
            "Grunt Agenda",
            "Title Only",
            "Blank",
            "Title and Content"
        ]);
}
