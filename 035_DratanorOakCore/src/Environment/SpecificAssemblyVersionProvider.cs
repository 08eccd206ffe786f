/*
 * Reports the version given at construction, unchanged, instead of reading an assembly.
 */
namespace Dratanor.Oak.Core.Environment;

public class SpecificAssemblyVersionProvider : IAssemblyVersionProvider
{
    public SpecificAssemblyVersionProvider(Version version)
    {
        Version = version;
    }

    public Version Version { get; }
}
