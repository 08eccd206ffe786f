/*
 * Three access levels, written by name under the client's serializer options.
 */
namespace Grunt.Api.Models.AccessControl;

public enum AccessRole
{
    Read,
    Edit,
    ShareWithEdit,
}
