namespace Dratanor.Library.Extensions;

public static class VersionExtensions
{
    /// <summary>
    /// The version as it is shown to users: its numbers up to the build, without the revision.
    /// </summary>
    public static string ToDisplay(this Version version) => version.ToString(version.Build < 0 ? 2 : 3);
}
