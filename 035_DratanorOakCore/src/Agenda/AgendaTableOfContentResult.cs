using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// A table of contents of an agenda and the page it stands on.
/// </summary>
public sealed record AgendaTableOfContentResult(PageObjectKey Key, PageInfo Location);
