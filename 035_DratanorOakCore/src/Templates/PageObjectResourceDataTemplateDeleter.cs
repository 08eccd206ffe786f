/*
 * Deletes the file behind a local page-object resource data template, along with its .meta and
 * .png companions, and then has the loader refresh the template's source. GetExistsOnPath decides
 * eligibility for both CanDelete and DeleteAsync. A template qualifies only when it is a
 * PageObjectResourceDataTemplate with a non-empty LocalTemplateKey whose file currently exists.
 */
using Dratanor.Library.IO;

namespace Dratanor.Oak.Core.Templates;

public sealed class PageObjectResourceDataTemplateDeleter : ITemplateDeleter
{
    public PageObjectResourceDataTemplateDeleter(ITemplateLoader templateLoader, IFileSystem fileSystem)
    {
        _templateLoader = templateLoader;
        _fileSystem = fileSystem;
    }

    /// <summary>
    /// Deletes on the thread pool, then polls until the file is gone. With the default of 5 tries,
    /// polling waits at most 250 ms and returns quietly even if the file is still present.
    /// </summary>
    private async Task DeleteFileAsync(string filePath, int maxTries = 5)
    {
        await Task.Run(() =>
        {
            _fileSystem.DeleteFile(filePath);
        });

        for (int tries = 0; _fileSystem.FileExists(filePath) && tries < maxTries; tries++)
        {
            await Task.Delay(50);
        }
    }

    private string? GetExistsOnPath(ITemplate template)
    {
        if (template is not PageObjectResourceDataTemplate)
        {
            return null;
        }
        if (template.Key is not LocalTemplateKey localKey)
        {
            return null;
        }
        if (localKey.IsEmpty)
        {
            return null;
        }
        string filePath = localKey.Filepath;
        if (_fileSystem.FileExists(filePath))
        {
            return filePath;
        }
        return null;
    }

    /// <summary>
    /// True only when DeleteAsync would actually remove a file.
    /// </summary>
    public bool CanDelete(ITemplate template)
    {
        return GetExistsOnPath(template) is not null;
    }

    public async Task DeleteAsync(ITemplate template)
    {
        string? path = GetExistsOnPath(template);
        // A template that is ineligible or whose file is missing is a silent no-op.
        if (path is null)
        {
            return;
        }

        await DeleteFileAsync(path);

        // This swaps only the extension, so for example a/b.xml becomes a/b.meta.
        string metaFile = Path.ChangeExtension(path, ".meta");
        if (_fileSystem.FileExists(metaFile))
        {
            // Started on the thread pool and not awaited.
            Task.Run(() =>
            {
                _fileSystem.DeleteFile(metaFile);
            });
        }

        string pngFile = Path.ChangeExtension(path, ".png");
        if (_fileSystem.FileExists(pngFile))
        {
            Task.Run(() =>
            {
                _fileSystem.DeleteFile(pngFile);
            });
        }

        // Runs after the main file's deletion wait, so the loader rescans without that file.
        await _templateLoader.UpdateSourceAsync(template.Pointer.Source);
    }

    private readonly IFileSystem _fileSystem;
    private readonly ITemplateLoader _templateLoader;
}
