using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Agenda;

/// <summary>
/// A page of the document with its index, e.g. the page a chapter stands on.
/// </summary>
public sealed record PageInfo(Page Page, int Index);
