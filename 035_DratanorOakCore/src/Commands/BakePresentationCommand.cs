/*
 * Declares an empty record used as a command with no parameters.
 */
namespace Dratanor.Oak.Core.Commands;

public record BakePresentationCommand;
