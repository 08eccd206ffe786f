/*
 * Each Create builds a new shim over a fresh FileSystemWatcher; the caller owns and disposes the
 * returned IFileSystemWatcher.
 */
namespace Dratanor.Library.IO;

public sealed class FileSystemWatcherFactory : IFileSystemWatcherFactory
{
    public IFileSystemWatcher Create(string path)
    {
        return new FileSystemWatcherShim(path);
    }

    public IFileSystemWatcher Create(string path, string filter)
    {
        return new FileSystemWatcherShim(path, filter);
    }
}
