using System.IO;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A pointer to a page object template saved as a .grx file in a local template folder.
/// </summary>
public sealed record LocalGrxTemplatePointer(
    LocalFolderTemplateSource Source,
    FileInfo GrxFile,
    BasicTemplateMetaData MetaData) : IMetaDataTemplatePointer
{
    /// <summary>
    /// The template file's full path.
    /// </summary>
    public ITemplateKey Key => LocalTemplateKey.Create(GrxFile.FullName);

    ITemplateSource ITemplatePointer.Source => Source;

    ITemplateMetaData IMetaDataTemplatePointer.MetaData => MetaData;

    public TemplateType TemplateType => TemplateType.Object;

    /// <summary>
    /// Deleting a template deletes its file, which the folder's permissions must allow.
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
