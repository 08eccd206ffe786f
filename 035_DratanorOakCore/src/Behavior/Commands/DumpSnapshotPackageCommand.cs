/*
 * Declares an empty command type that carries no data.
 */
using Dratanor.Analytics;
using System.Windows;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public class DumpSnapshotPackageCommand
	{
	}
}
