/*
 * Declares a data-free record whose instances carry meaning only through their type.
 */
namespace Dratanor.Oak.Core.Commands;

public record DumpSystemInformationCommand;
