/*
 * Declares an empty, sealed command type that carries no data.
 */
using Dratanor.Analytics;
using Dratanor.Oak.Core.IO;

namespace Dratanor.Oak.Core.Behavior.Commands
{
	public sealed class DumpSystemInformationCommand
	{
	}

}
