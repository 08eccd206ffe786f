/*
 * Walks up from baseDirectory to the file-system root and stops at the first directory holding the
 * Grunt.slnx marker. It returns that directory's res/Content folder. It throws
 * DirectoryNotFoundException when no marker is found.
 */
using System.IO;

namespace Dratanor.Oak.Core.Environment;

public static class RepositoryContentFolder
{
    public static string Find(string baseDirectory)
    {
        for (var currentDirectory = new DirectoryInfo(baseDirectory); currentDirectory is not null; currentDirectory = currentDirectory.Parent)
        {
            var hasRepositoryMarker = File.Exists(Path.Combine(currentDirectory.FullName, "Grunt.slnx"));
            if (!hasRepositoryMarker)
            {
                continue;
            }

            var contentFolderPath = Path.Combine(currentDirectory.FullName, "res", "Content");
            // Once a marker is found, a missing content folder throws at once; the search does not
            // go on to higher directories.
            return Directory.Exists(contentFolderPath)
                ? contentFolderPath
                : throw new DirectoryNotFoundException($"Repository content folder is missing: {contentFolderPath}");
        }

        throw new DirectoryNotFoundException($"Cannot locate Grunt.slnx above {baseDirectory}.");
    }
}
