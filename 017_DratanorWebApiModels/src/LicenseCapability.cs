using System;

namespace Dratanor.WebApi.Models
{
    /// <summary>
    /// The values are powers of two so that capabilities combine with bitwise OR, for example
    /// Export | Edit = 36.
    /// </summary>
    [Flags]
    public enum LicenseCapability
    {
        None = 0,
        Manipulation = 1,
        Duplication = 2,
        Export = 4,
        EditData = 8,
        PowerTools = 16,
        Edit = 32,
        Create = 64,
        Restructure = 128,
        GruntAI = 256,
    }
}
