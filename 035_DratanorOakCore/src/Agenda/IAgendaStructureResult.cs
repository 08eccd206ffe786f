/*
 * Resolved agenda layout that exposes chapters, columns, table-of-contents entries and the master
 * resource, with key lookups for chapters and columns.
 */
namespace Dratanor.Oak.Core.Agenda
{
    using System.Collections.Immutable;
    using System.Diagnostics.CodeAnalysis;
    using Dratanor.Oak.Core.Resources.ResourceItems;

    public interface IAgendaStructureResult
    {
        ImmutableList<AgendaStructureChapterResult> Chapters { get; }
        ImmutableList<AgendaStructureColumnResult> Columns { get; }
        AgendaMasterResource Master { get; }
        ImmutableList<AgendaTableOfContentResult> TableOfContents { get; }

        /// <summary>
        /// TryGetChapter and TryGetColumn follow the Try pattern: when they return true, the out
        /// value is non-null, as NotNullWhen declares.
        /// </summary>
        bool TryGetChapter(
            AgendaStructureChapterKey key,
            [NotNullWhen(true)] out AgendaStructureChapterResult chapter);

        bool TryGetColumn(
            AgendaStructureColumnKey key,
            [NotNullWhen(true)] out AgendaStructureColumnResult column);
    }
}
