using System;
using System.IO;

namespace Dratanor.Library.IO;
/// <summary>
/// Abstracts the <see cref="System.IO.FileSystemWatcher"/> primarily for test purposes.
/// </summary>
public interface IFileSystemWatcher : IDisposable
{
	/// <summary>
	/// No events are raised until this is set to true, so handlers should be attached first.
	/// </summary>
	bool EnableRaisingEvents { get; set; }
	event FileSystemEventHandler Changed;
	event FileSystemEventHandler Created;
	event RenamedEventHandler Renamed;
}
