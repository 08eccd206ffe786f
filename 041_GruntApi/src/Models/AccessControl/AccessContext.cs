namespace Grunt.Api.Models.AccessControl;

/// <summary>
/// What an access role is granted on.
/// </summary>
public enum AccessContext
{
    Template,
}
