/*
 * Carries no data, so its type alone identifies the request.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed record AddClipboardModifiersToSelectedPageObjectCommand;
