namespace Dratanor.Library.IO;
/// <summary>
/// Factory that creates instances of <see cref="IFileSystemWatcher"/>.
/// </summary>
public interface IFileSystemWatcherFactory
{
	/// <summary>
	/// Watches every file under path with the default filter.
	/// </summary>
	IFileSystemWatcher Create(string path);
	/// <summary>
	/// The filter is a wildcard pattern such as "*.txt", applied to the file names inside path.
	/// </summary>
	IFileSystemWatcher Create(string path, string filter);
}
