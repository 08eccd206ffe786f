/*
 * Template source with a crate key, a name, permissions and the id of its template owner.
 */
namespace Dratanor.Oak.Core.Templates;

public interface ITemplateSource
{
    ICrateKey CrateKey { get; }
    string Name { get; }
    TemplateSourcePermission Permissions { get; }
    string TemplateOwnerId { get; }
}
