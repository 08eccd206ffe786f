using Grunt.Api.Models.AccessControl;

namespace Dratanor.Oak.Core.Templates;

/// <summary>
/// Maps a Grunt <see cref="AccessRole"/> onto a <see cref="TemplateSourcePermission"/>
/// level.
/// </summary>
public static class TemplateSourcePermissionExtensions
{
    /// <summary>
    /// Converts an access role to its template-source permission equivalent.
    /// </summary>
    public static TemplateSourcePermission ToTemplateSourcePermission(this AccessRole role) => role switch
    {
        AccessRole.Edit => TemplateSourcePermission.Write,
        AccessRole.Read => TemplateSourcePermission.Read,
        AccessRole.ShareWithEdit => TemplateSourcePermission.Full,
        _ => TemplateSourcePermission.None,
    };
}
