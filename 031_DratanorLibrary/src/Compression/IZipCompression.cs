/*
 * Declares one operation that extracts an archive file into a destination directory.
 */
namespace Dratanor.Library.Compression;

public interface IZipCompression
{
	void ExtractToDirectory(
		string sourceArchiveFileName,
		string destinationDirectoryName);
}
