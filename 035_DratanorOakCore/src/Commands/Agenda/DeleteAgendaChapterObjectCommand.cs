/*
 * Command data holding the agenda chapter keys to delete, without duplicates.
 */
using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record DeleteAgendaChapterObjectCommand(ImmutableHashSet<AgendaStructureChapterKey> ChapterKeys);
