namespace Dratanor.Oak.Core.IO;

/// <summary>
/// Keeps a cached file in place until disposed.
/// </summary>
public interface IFileCacheLease : IDisposable
{
	string FilePath { get; }
}
