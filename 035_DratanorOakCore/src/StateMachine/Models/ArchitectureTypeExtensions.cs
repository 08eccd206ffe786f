/*
 * Maps an ArchitectureType to its platform identifier string.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public static class ArchitectureTypeExtensions
{
    public static string ToIdentifier(this ArchitectureType architectureType)
    {
        // Listed values map one to one; any other value, including an undefined one, falls through
        // to "x64".
        return architectureType switch
        {
            ArchitectureType.OsxX64 => "osx-x64",
            ArchitectureType.OsxArm64 => "osx-arm64",
            ArchitectureType.WinX64 => "win-x64",
            ArchitectureType.WinX86 => "win-x86",
            ArchitectureType.WinArm64 => "win-arm64",
            ArchitectureType.X86 => "x86",
            _ => "x64",
        };
    }
}
