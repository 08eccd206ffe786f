using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace Dratanor.Library.IO;
/// <summary>Provides methods and properties for manipulating the local file system.</summary>
public interface IFileSystem
{
	/// <summary>
	/// Copies an existing file to a new file. Overwriting a file of the same
	/// name is allowed.
	/// </summary>
	/// <param name="sourceFileName">The source filename.</param>
	/// <param name="destFileName">The destination filename.</param>
	/// <param name="overwrite">
	/// <c>true</c> if the destination file can be overwritten; otherwise, <c>false</c>.
	/// </param>
	void Copy(string sourceFileName, string destFileName, bool overwrite);

	/// <summary>Creates all directories and sub directories as specified by path.</summary>
	/// <param name="path">The directory path to create.</param>
	/// <remarks>Performs the same as <see cref="System.IO.Directory.CreateDirectory(string)"/>.</remarks>
	void CreateDirectory(string path);

	/// <summary>Open file for access with no <see cref="FileShare"/> allowed.</summary>
	/// <param name="path">The path to the file.</param>
	/// <param name="mode">The desired <see cref="FileMode"/>.</param>
	/// <returns>A file stream for the <paramref name="path"/>.</returns>
	Stream CreateFileStream(string path, FileMode mode);

	/// <summary>
	/// Creates or opens a file stream with the specified <see cref="FileMode"/>
	/// and <see cref="FileAccess"/> with no <see cref="FileShare"/> allowed.
	/// </summary>
	/// <param name="path">The path to the file.</param>
	/// <param name="mode">The desired <see cref="FileMode"/>.</param>
	/// <param name="access">The desired <see cref="FileAccess"/>.</param>
	/// <returns>A file stream for the <paramref name="path"/>.</returns>
	Stream CreateFileStream(string path, FileMode mode, FileAccess access);

	/// <summary>
	/// Creates or opens a file stream with the specified <see cref="FileMode"/>,
	/// <see cref="FileAccess"/>, and <see cref="FileShare"/> options.
	/// </summary>
	/// <param name="path">The path to the file.</param>
	/// <param name="mode">The desired <see cref="FileMode"/>.</param>
	/// <param name="access">The desired <see cref="FileAccess"/>.</param>
	/// <param name="share">The desired <see cref="FileShare"/> options.</param>
	/// <param name="bufferSize">The desired read/write buffer size.</param>
	/// <param name="useAsync">If <c>true</c> the file option FileOptions.Asynchronous is used.</param>
	/// <returns>A file stream for the <paramref name="path"/>.</returns>
	Stream CreateFileStream(string path, FileMode mode, FileAccess access, FileShare share, int bufferSize = 4096,
		bool useAsync = true);

	/// <summary>
	/// Creates or overwrites a text file and returns a writer the caller must dispose.
	/// </summary>
	StreamWriter CreateText(string path);

	/// <summary>Deletes the directory specified by <paramref name="path"/>.</summary>
	/// <param name="path">The directory path.</param>
	/// <param name="recursive">
	/// <c>true</c> to delete subdirectories and any files they contain;
	/// otherwise, <c>false</c>.
	/// </param>
	void DeleteDirectory(string path, bool recursive);

	/// <summary>Deletes file having the filename, <paramref name="filepath"/>.</summary>
	/// <param name="filepath">The path to the file.</param>
	void DeleteFile(string filepath);

	/// <summary>
	/// Determines whether the specified directory path exists.
	/// </summary>
	/// <param name="path">The directory path.</param>
	/// <returns>true if the directory specified by <paramref name="path"/>.</returns>
	bool DirectoryExists(string path);

	/// <summary>
	/// Returns paths lazily, so I/O errors may surface while the caller enumerates rather than at
	/// the call.
	/// </summary>
	IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption options);

	/// <summary>
	/// Determines whether the specified file path exists.
	/// </summary>
	/// <param name="path">The file path.</param>
	/// <returns>True if the file path exists.</returns>
	bool FileExists(string path);

	/// <summary>
	/// The returned string depends on the file's content; comparing two results only detects
	/// changes when both come from this same method.
	/// </summary>
	string GenerateChecksum(string filepath);

	/// <summary>Gets the assembly base directory path.</summary>
	/// <returns>The base directory.</returns>
	string GetBaseDirectory();

	/// <summary>
	/// Follows Path semantics, where a root path or a bare file name can give a null or empty
	/// result.
	/// </summary>
	string GetDirectoryName(string path);

	/// <summary>
	/// Returns the text after the last directory separator, extension included, and checks nothing
	/// on disk.
	/// </summary>
	string GetFileName(string path);

	/// <summary>
	/// Gets the files in the directory specified by <paramref name="path"/> and matching
	/// <paramref name="searchPattern"/> with <paramref name="searchOption"/>.
	/// </summary>
	/// <param name="path">The path to the directory to search.</param>
	/// <param name="searchPattern">The search pattern for specifying a file extension etc.</param>
	/// <param name="searchOption">
	/// A <see cref="SearchOption"/> to specify whether to search sub-directories.
	/// </param>
	/// <returns>The file paths.</returns>
	ImmutableArray<FileInfo> GetFiles(string path, string searchPattern, SearchOption searchOption);

	/// <summary>
	/// Gets the temporary folder path for the application.
	/// </summary>
	/// <returns>The temporary folder path</returns>
	string GetTempPath();

	/// <summary>
	/// Moves a file or directory and its contents to a new location.
	/// </summary>
	/// <remarks>
	/// If the destination already exists its results will merge for
	/// directories and overwrite existing files.
	/// </remarks>
	void MoveFile(string sourceFilepath, string destinationFilepath);

	/// <summary>
	/// Opens a file stream for reading with a <see cref="FileShare"/> allowing
	/// reading by other processes.
	/// </summary>
	/// <param name="path">The path to the file.</param>
	/// <returns>The file stream for the specified <paramref name="path"/>.</returns>
	Stream OpenRead(string path);

	/// <summary>
	/// Opens for writing without truncating, so bytes past the new end of data remain unless the
	/// caller sets the length.
	/// </summary>
	Stream OpenWrite(string path);

	/// <summary>Reads streams contents into a <see cref="Byte"/> array.</summary>
	/// <param name="path">The path to the file.</param>
	/// <returns>The file stream contents as a byte array.</returns>
	byte[] ReadAllBytes(string path);

	/// <summary>
	/// Asynchronously reads all bytes from the specifed <paramref name="path"/>
	/// </summary>
	Task<byte[]> ReadAllBytesAsync(string path);

	/// <summary>
	/// Reads all text from the file specified by <paramref name="path"/> using the specified <paramref name="encoding"/>.
	/// </summary>
	/// <param name="path">The path to the file.</param>
	/// <param name="encoding">The encoding.</param>
	/// <returns>The file contents.</returns>
	string ReadAllText(string path, Encoding encoding);

	/// <summary>
	/// Reads the whole file into memory in one call, so large files cost memory in proportion to
	/// their size.
	/// </summary>
	string[] ReadAllLines(string path, Encoding encoding);
}
