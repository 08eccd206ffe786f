/*
 * Parameterless command record; it carries no data to its handler.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed record InterchangeInspectorCommand();
