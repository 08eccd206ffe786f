/*
 * Abstracts template file storage: listing files, reading metadata and thumbnails, loading
 * content, and saving new templates.
 */
using System.Collections.Immutable;

namespace Dratanor.Oak.Core.Content
{
    public interface ITemplateLoader
    {
        ImmutableArray<PageObjectTemplateFile> GetFiles();
        (string name, string source) GetMetaData(PageObjectTemplateFile file);
        /// <summary>
        /// Returns nothing; callers learn that it has finished only because the call returns.
        /// </summary>
        void GetThumbnail(PageObjectTemplateFile file);
        IO.PageObjectResourceData Load(PageObjectTemplateFile file);
        PageObjectTemplateFile Save(string name,  IO.PageObjectResourceData data);
    }
}
