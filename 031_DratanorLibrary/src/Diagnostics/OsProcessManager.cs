using System.Diagnostics;

namespace Dratanor.Library.Diagnostics;

/// <summary>
/// Starts processes of the operating system: a file is opened with the program the shell associates
/// with it.
/// </summary>
public sealed class OsProcessManager : IOsProcessManager
{
	public void Execute(ProcessStartInfo processStartInfo)
	{
		Process.Start(processStartInfo)?.Dispose();
	}

	public IOsProcess Start(string fileName)
	{
		var process = Process.Start(new ProcessStartInfo(fileName) { UseShellExecute = true });
		return process == null ? null : new ProcessShim(process);
	}
}
