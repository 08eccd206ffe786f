/*
 * Implements ISystemEnvironment by forwarding special-folder lookups to
 * System.Environment.GetFolderPath.
 */
namespace Dratanor.Library.Environment;

public sealed class EnvironmentShim : ISystemEnvironment
{
    public string GetFolderPath(System.Environment.SpecialFolder specialFolder)
    {
        return System.Environment.GetFolderPath(specialFolder);
    }
}
