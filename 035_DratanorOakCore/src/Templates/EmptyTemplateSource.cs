/*
 * Stands in as a source with fixed placeholder values, the empty local crate key and no
 * permissions.
 */
namespace Dratanor.Oak.Core.Templates;

public sealed class EmptyTemplateSource : ITemplateSource
{
    public ICrateKey CrateKey => LocalCrateKey.Empty;
    public string Location => "Not defined";
    public string Name => "Not defined";
    public TemplateSourcePermission Permissions => TemplateSourcePermission.None;
    public string TemplateOwnerId => "Empty";
}
