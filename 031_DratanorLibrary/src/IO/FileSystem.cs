/*
 * Implements IFileSystem by passing each operation to the static System.IO File, Directory and
 * Path APIs, so callers can depend on the interface while this class works on the real disk. Most
 * members forward their arguments unchanged and let exceptions from those APIs reach the caller.
 * GetFiles and GenerateChecksum add behavior of their own.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Dratanor.Library.Conversion;

namespace Dratanor.Library.IO;

public class FileSystem : IFileSystem
{
    public void Copy(string sourceFileName, string destFileName, bool overwrite)
    {
        File.Copy(sourceFileName, destFileName, overwrite);
    }

    public void CreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    public Stream CreateFileStream(string path, FileMode mode)
    {
        return new FileStream(path, mode);
    }

    public Stream CreateFileStream(string path, FileMode mode, FileAccess access)
    {
        return new FileStream(path, mode, access);
    }

    /// <summary>
    /// Both trailing parameters have defaults, so a caller that passes only path, mode, access and
    /// share gets a 4096-byte buffer and a stream opened for asynchronous I/O.
    /// </summary>
    public Stream CreateFileStream(
        string path,
        FileMode mode,
        FileAccess access,
        FileShare share,
        int bufferSize = 4096,
        bool useAsync = true
    )
    {
        return new FileStream(path, mode, access, share, bufferSize, useAsync);
    }

    public StreamWriter CreateText(string path)
    {
        return File.CreateText(path);
    }

    public void DeleteDirectory(string path, bool recursive)
    {
        Directory.Delete(path, recursive);
    }

    public void DeleteFile(string filepath)
    {
        File.Delete(filepath);
    }

    public bool DirectoryExists(string path)
    {
        return Directory.Exists(path);
    }

    public IEnumerable<string> EnumerateFiles(string path, string searchPattern, SearchOption options)
    {
        return Directory.EnumerateFiles(path, searchPattern, options);
    }

    public bool FileExists(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// Hashes the whole file with SHA-256 and returns the digest as hex text through the ToHex
    /// extension. DownloadFileClient compares this string against an expected checksum. The share
    /// flags let other processes keep reading, writing or deleting the file while it is open here.
    /// </summary>
    public string GenerateChecksum(string filepath)
    {
        using SHA256 sha256 = SHA256.Create();

        // Open the file with the minimum required access
        using FileStream file = File.Open(
            filepath,
            FileMode.Open,
            FileAccess.Read,
            FileShare.Read | FileShare.Write | FileShare.Delete // allow other apps to read/copy/move/write while we hash
        );

        byte[] hash = sha256.ComputeHash(file);

        return hash.ToHex();
    }

    public string GetBaseDirectory()
    {
        return AppDomain.CurrentDomain.BaseDirectory;
    }
    
    public string GetDirectoryName(string path)
    {
        return Path.GetDirectoryName(path);
    }
    
    public string GetFileName(string path)
    {
        return Path.GetFileName(path);
    }

    /// <summary>
    /// EnumerateFiles lets Directory.EnumerateFiles throw for a missing directory. This method
    /// instead returns an empty array when the directory does not exist. Otherwise it reads the
    /// whole listing into an immutable array.
    /// </summary>
    public ImmutableArray<FileInfo>
        GetFiles(string path, string searchPattern, SearchOption searchOption)
    {
        var directory = new DirectoryInfo(path);

        if (!directory.Exists)
        {
            return [];
        }

        return directory.GetFiles(searchPattern, searchOption).ToImmutableArray();
    }

    public string GetTempPath()
    {
        return Path.GetTempPath();
    }

    public void MoveFile(string sourceFilepath, string destinationFilepath)
    {
        File.Move(sourceFilepath, destinationFilepath);
    }
    
    public Stream Open(string path, FileMode mode, FileAccess access)
    {
        return File.Open(path, mode, access);
    }
    
    public Stream OpenRead(string path)
    {
        return File.OpenRead(path);
    }
    
    /// <summary>
    /// FileMode.Create truncates an existing file to zero length or creates a new one.
    /// File.OpenWrite differs: it keeps the existing bytes and overwrites from the start.
    /// </summary>
    public Stream OpenWrite(string path)
    {
        return File.Open(path, FileMode.Create);
    }

    public byte[] ReadAllBytes(string path)
    {
        return File.ReadAllBytes(path);
    }

    public Task<byte[]> ReadAllBytesAsync(string path)
    {
        return File.ReadAllBytesAsync(path);
    }

    public string[] ReadAllLines(string path, Encoding encoding)
    {
        return File.ReadAllLines(path, encoding);
    }

    public string ReadAllText(string path, Encoding encoding)
    {
        return File.ReadAllText(path, encoding);
    }
}
