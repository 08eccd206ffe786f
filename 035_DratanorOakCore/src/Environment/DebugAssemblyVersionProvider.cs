/*
 * Supplies a fixed version set in the constructor instead of reading any assembly.
 */
namespace Dratanor.Oak.Core.Environment;

public class DebugAssemblyVersionProvider : IAssemblyVersionProvider
{
    public DebugAssemblyVersionProvider()
    {
        Version = new Version(24, 0, 256, 0);
    }

    public Version Version { get; }
}
