/*
 * Records an agenda chapter key, its document chapter index and whether it is active.
 */
using System;

namespace Dratanor.Oak.Core.SyntaxStructure.Annotations;

public sealed record AgendaChapterResult(Agenda.AgendaStructureChapterKey Key, DocumentModel.ChapterIndex Index, bool IsActive);
