/*
 * A single license kind, serialized by name as "Tools".
 */
namespace Grunt.Api.Models.Licenses;

public enum LicenseType
{
    Tools,
}
