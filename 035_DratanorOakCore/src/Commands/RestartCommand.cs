/*
 * Marker command with no data; its type alone identifies the request.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed class RestartCommand
{
}
