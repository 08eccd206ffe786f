/*
 * Defines an empty command record that asks for a dump of the native structure.
 */
namespace Dratanor.Oak.Core.Commands;

public record DumpNativeStructureCommand;
