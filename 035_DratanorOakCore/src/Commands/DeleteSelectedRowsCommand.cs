using Dratanor.Oak.Core.DocumentModel;

namespace Dratanor.Oak.Core.Commands;

/// <summary>
/// Command to delete selected rows of a table object.
/// </summary>
/// <param name="TableObjectKey">The key of the table object to delete rows from.</param>
public sealed record DeleteSelectedRowsCommand(PageObjectKey TableObjectKey);
