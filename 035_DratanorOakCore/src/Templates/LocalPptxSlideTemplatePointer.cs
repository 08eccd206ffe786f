using System.IO;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A pointer to one slide of a .pptx file in a local template folder: the file, the slide's index
/// in it, and the checksum of the file when the slide was listed.
/// </summary>
public sealed record LocalPptxSlideTemplatePointer(
    string Checksum,
    int Index,
    string Name,
    LocalFolderTemplateSource Source,
    FileInfo PptxFile,
    BasicTemplateMetaData MetaData) : IMetaDataTemplatePointer
{
    /// <summary>
    /// The file path and the slide index, so every slide of a file has a key of its own.
    /// </summary>
    public ITemplateKey Key => LocalTemplateKey.Create($"{PptxFile.FullName}#{Index}");

    ITemplateSource ITemplatePointer.Source => Source;

    ITemplateMetaData IMetaDataTemplatePointer.MetaData => MetaData;

    public TemplateType TemplateType => TemplateType.Slide;

    /// <summary>
    /// True for a pointer that stands for one slide of its file; the listings leave out the others.
    /// </summary>
    public bool SingleSlide { get; init; } = true;

    /// <summary>
    /// Deleting a slide template deletes its file, which the folder's permissions must allow.
    /// </summary>
    public bool IsDeletable => Source.Permissions.HasFlag(TemplateSourcePermission.Write);

    public string DeleteTooltip => "The template folder is read-only";

    public int CompareTo(ITemplatePointer? other)
    {
        if (other is null)
            return -1;

        if (other is IMetaDataTemplatePointer { MetaData: BasicTemplateMetaData otherMetaData })
            return StringComparer.InvariantCultureIgnoreCase.Compare(MetaData.DisplayName, otherMetaData.DisplayName);

        return Key.CompareTo(other.Key);
    }
}
