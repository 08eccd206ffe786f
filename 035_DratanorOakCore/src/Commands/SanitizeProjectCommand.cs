/*
 * Marker command with no payload; SanitizeProjectCommandHandler runs it against the project.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed class SanitizeProjectCommand
{
}
