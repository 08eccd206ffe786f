/*
 * Command data naming the agenda page object whose chapters become sections.
 */
using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands.Agenda;

public sealed record CreateSectionsFromChaptersCommand(PageObjectKey PageObjectKey);
