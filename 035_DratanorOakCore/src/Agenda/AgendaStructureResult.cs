/*
 * Holds one agenda structure (its master, columns, chapters and table of contents) and looks up
 * chapters and columns by key. The private constructor, reached only through Create, builds a map
 * from each column or chapter key to its position in the list. TryGetChapter and TryGetColumn find
 * the position in the map, then read the entry from the list.
 */
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;
using Dratanor.Oak.Core.Resources.ResourceItems;

namespace Dratanor.Oak.Core.Agenda;

public sealed class AgendaStructureResult : IAgendaStructureResult
{
    private readonly ImmutableDictionary<AgendaStructureChapterKey, int>	_chapterMap;
    private readonly ImmutableList<AgendaStructureChapterResult>			_chapters;
    private readonly ImmutableDictionary<AgendaStructureColumnKey, int>		_columnMap;
    private readonly ImmutableList<AgendaStructureColumnResult>				_columns;
    private readonly AgendaMasterResource									_master;
    private readonly ImmutableList<AgendaTableOfContentResult>				_tableOfContents;

    public static AgendaStructureResult Create(AgendaMasterResource master, ImmutableList<AgendaStructureColumnResult> columns, ImmutableList<AgendaStructureChapterResult> chapters, ImmutableList<AgendaTableOfContentResult> tableOfContentResults) => new(master, columns, chapters, tableOfContentResults);

    private AgendaStructureResult(AgendaMasterResource master, ImmutableList<AgendaStructureColumnResult> columns, ImmutableList<AgendaStructureChapterResult> chapters, ImmutableList<AgendaTableOfContentResult> tableOfContents)
    {
        _master                    = master;
        _columns                   = columns;
        _chapters                  = chapters;
        _tableOfContents           = tableOfContents;
        // Maps each column key to its index: columns A, B give A→0 and B→1. Two columns with the
        // same key make this throw, because their indices differ.
        _columnMap                 = columns.Select((x, i) => new KeyValuePair<AgendaStructureColumnKey, int>(x.Key, i)).ToImmutableDictionary();
        _chapterMap                = chapters.Select((x, i) => new KeyValuePair<AgendaStructureChapterKey, int>(x.Key, i)).ToImmutableDictionary();
    }

    public ImmutableList<AgendaStructureChapterResult>      Chapters        => _chapters;

    public ImmutableList<AgendaStructureColumnResult>       Columns         => _columns;

    public AgendaMasterResource                             Master          => _master;

    public ImmutableList<AgendaTableOfContentResult>        TableOfContents => _tableOfContents;

    public bool TryGetChapter(AgendaStructureChapterKey key, [NotNullWhen(true)] out AgendaStructureChapterResult? chapter)
    {
            bool result = _chapterMap.TryGetValue(key, out int value);

            // The index is always valid here, since the map and the list were built from the same
            // immutable list. A missing key leaves chapter null.
            chapter = result ? _chapters[value] : null;

            return result;
    }

    public bool TryGetColumn(AgendaStructureColumnKey key, [NotNullWhen(true)] out AgendaStructureColumnResult? column)
    {
            bool result = _columnMap.TryGetValue(key, out int value);

            // Works the same way as TryGetChapter, but uses the column map.
            column = result ? _columns[value] : null;

            return result;
    }
}
