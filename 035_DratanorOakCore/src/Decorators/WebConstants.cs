/*
 * Groups compile-time strings for the debug and production API base addresses and a software
 * identifier.
 */
namespace Dratanor.Oak.Core.Decorators;

public static class WebConstants
{
    public const string ApiUrlDebug = "http://api.debug.example/";
    public const string ApiUrlProduction = "https://api.production.example/";
    public const string SoftwareId = "YOUR_SOFTWARE_ID";
}
