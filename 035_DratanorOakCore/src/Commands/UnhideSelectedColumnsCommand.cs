/*
 * Parameterless command for unhiding hidden columns around the current selection.
 */
namespace Dratanor.Oak.Core.Commands;

public sealed class UnhideSelectedColumnsCommand
{
}
