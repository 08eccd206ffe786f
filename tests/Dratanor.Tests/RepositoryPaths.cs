namespace Dratanor.Tests;

internal static class RepositoryPaths
{
    /// <summary>The checkout's root: the folder above the tests that holds Dratanor.sln.</summary>
    public static string Root
    {
        get
        {
            var directory = new DirectoryInfo(AppContext.BaseDirectory);
            while (directory != null && !File.Exists(Path.Combine(directory.FullName, "Dratanor.sln")))
                directory = directory.Parent;
            return directory?.FullName ?? throw new DirectoryNotFoundException("Dratanor.sln not found above the tests");
        }
    }
}
