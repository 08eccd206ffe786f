using System.Collections.Immutable;
using Dratanor.Oak.Core.Agenda;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Indents or outdents agenda chapters by one level.
/// </summary>
public sealed record AgendaUpdateChapterLevelCommand(ImmutableArray<AgendaStructureChapterKey> Keys, ChapterLevelOperation Operation);
