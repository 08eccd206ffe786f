/*
 * Contract for file helpers: string operations on paths and extensions, display icon and path for
 * an IFilePath, its local path and suggested local folder name, and RequestAccess, which
 * asynchronously yields an IDisposable.
 */
using System;
using System.Threading.Tasks;
using Dratanor.Library.Meta;

namespace Dratanor.Library.Serializable.Storage;

public interface IFileService
{
    string ChangeExtension(string path, string extension);

    bool CompareExtensions(string extensionA, string extensionB);

    AbstractIcons GetDisplayIcon(IFilePath filePath);

    string GetDisplayPath(IFilePath filePath);

    string GetExtension(string path);

    IFilePath GetFilePath(string path);

    string GetLocalFilePath(IFilePath filePath);

    Task<IDisposable> RequestAccess(IFilePath filePath);

    string SuggestLocalFolderName(IFilePath filePath);

    string SuggestLocalFolderName(string filename);
}
