using System.IO;
using Grunt.Api.Models;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// A pointer to a whole .pptx file in a local template folder; isolating it lists the single
/// slides whose checksum equals its own.
/// </summary>
public sealed record LocalPptxDeckTemplatePointer(
    string Checksum,
    LocalFolderTemplateSource Source,
    FileInfo PptxFile) : ITemplatePointer
{
    public ITemplateKey Key => LocalTemplateKey.Create(PptxFile.FullName);

    ITemplateSource ITemplatePointer.Source => Source;

    public TemplateType TemplateType => TemplateType.Presentation;

    public int CompareTo(ITemplatePointer? other) => other is null ? -1 : Key.CompareTo(other.Key);
}
