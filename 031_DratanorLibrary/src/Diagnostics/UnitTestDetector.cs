/*
 * Decides once, in the static constructor, whether NUnit or xUnit is loaded. It scans the current
 * AppDomain's assemblies for full names that start with "nunit.framework" or "xunit.", ignoring
 * case. The result is then fixed, so assemblies loaded afterwards are never detected.
 */
using System.Reflection;

namespace Dratanor.Library.Diagnostics;

public static class UnitTestDetector
{
    private static readonly bool s_isRunningFromUnitTest;

    static UnitTestDetector()
    {
        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
        foreach (Assembly assembly in assemblies)
        {
            if (assembly.FullName != null && (assembly.FullName.ToLowerInvariant().StartsWith("nunit.framework") || assembly.FullName.ToLowerInvariant().StartsWith("xunit.")))
            {
                s_isRunningFromUnitTest = true;
                break;
            }
        }
    }

    public static bool IsIsRunningFromUnitTest => s_isRunningFromUnitTest;
}
