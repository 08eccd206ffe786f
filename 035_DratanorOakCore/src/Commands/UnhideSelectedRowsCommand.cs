/*
 * Parameterless command type, carrying no data, for unhiding selected rows.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed class UnhideSelectedRowsCommand
{
}
