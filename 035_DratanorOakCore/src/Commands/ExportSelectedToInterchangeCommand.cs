/*
 * An empty record that carries no data, only its type.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed record ExportSelectedToInterchangeCommand();
