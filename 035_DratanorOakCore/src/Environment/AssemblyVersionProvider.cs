/*
 * Reads the version of the assembly that declares T once, at construction. It throws
 * InvalidOperationException when that assembly carries no version.
 */
using System.Reflection;

namespace Dratanor.Oak.Core.Environment;

public class AssemblyVersionProvider<T> : IAssemblyVersionProvider
{
    public AssemblyVersionProvider()
    {
        var assemblyName = typeof(T).Assembly.GetName();
        var assemblyVersion = assemblyName.Version;

        if (assemblyVersion is null)
        {
            throw new InvalidOperationException($"Assembly {assemblyName.FullName} has no version information.");
        }

        Version = assemblyVersion;
    }

    public Version Version { get; }
}
