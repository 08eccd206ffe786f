namespace Grunt.Api.Models.AccessControl;

/// <summary>
/// A grant of an access role, sent as its own JSON shape.
/// </summary>
public interface IAssignAccessRoleRequest
{
}
