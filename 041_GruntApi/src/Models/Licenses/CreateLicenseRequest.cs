/*
 * Unauthenticated body for CreateLicense; LicenseType goes out as "Tools".
 */
namespace Grunt.Api.Models.Licenses;

public sealed record CreateLicenseRequest(string Email, LicenseType LicenseType, string FirstName, string LastName);
