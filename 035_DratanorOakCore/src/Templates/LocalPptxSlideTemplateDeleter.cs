/*
 * Deletes a local PPTX slide template with its companion files, then asks the template loader to
 * refresh. CanDelete and DeleteAsync both rely on GetExistsOnPath, which accepts only
 * LocalPptxSlideTemplatePointer values whose file currently exists. The main file is deleted and
 * polled until it is gone. The .meta and .thumbnails files are deleted in background tasks that
 * are not awaited.
 */
using Dratanor.Library.IO;

namespace Dratanor.Oak.Core.Templates;

public sealed class LocalPptxSlideTemplateDeleter : ITemplateDeleter
{
    public LocalPptxSlideTemplateDeleter(
        ITemplateLoader templateLoader,
        IFileSystem fileSystem)
    {
        _templateLoader = templateLoader;
        _fileSystem = fileSystem;
    }

    public bool CanDelete(ITemplatePointer templatePointer)
    {
        return GetExistsOnPath(templatePointer) != null;
    }

    public async Task DeleteAsync(ITemplatePointer templatePointer)
    {
        var path = GetExistsOnPath(templatePointer);
        // A pointer of another type, or a file that is already gone, ends the call here without a
        // refresh.
        if (path == null)
        {
            return;
        }

        await DeleteFileAsync(path);

        // Companion names append a suffix to the full path, so deck.pptx has the companion
        // deck.pptx.meta.
        var metaFile = path + ".meta";
        if (_fileSystem.FileExists(metaFile))
        {
            _ = Task.Run(() => _fileSystem.DeleteFile(metaFile));
        }

        var thumbFile = path + ".thumbnails";
        if (_fileSystem.FileExists(thumbFile))
        {
            _ = Task.Run(() => _fileSystem.DeleteFile(thumbFile));
        }

        // Refresh follows the main file's deletion but may run before the companion deletions
        // finish.
        _templateLoader.Refresh();
    }

    private async Task DeleteFileAsync(string filePath, int maxTries = 5)
    {
        await Task.Run(() => _fileSystem.DeleteFile(filePath));

        // The loop polls at most maxTries times at 50 ms each, so the default of 5 waits about 250
        // ms at most. It stops early once the file is gone and returns silently if the file
        // remains.
        for (var tries = 0; _fileSystem.FileExists(filePath) && tries < maxTries; tries++)
        {
            await Task.Delay(50);
        }
    }

    private string? GetExistsOnPath(ITemplatePointer templatePointer)
    {
        if (templatePointer is not LocalPptxSlideTemplatePointer localPath)
        {
            return null;
        }

        var path = localPath.PptxFile.FullName;

        if (_fileSystem.FileExists(path))
        {
            return path;
        }

        return null;
    }

    private readonly IFileSystem _fileSystem;
    private readonly ITemplateLoader _templateLoader;
}
