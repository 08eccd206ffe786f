/*
 * Crate of templates with a display name, key, permission, source and owner id; WithDisplayName
 * returns a crate carrying the new name.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSourceCrate
{
    string DisplayName { get; }
    ICrateKey Key { get; }
    TemplateSourcePermission Permission { get; }
    ITemplateSource Source { get; }
    string TemplateOwnerId { get; }
    ITemplateSourceCrate WithDisplayName(string displayName);
}
