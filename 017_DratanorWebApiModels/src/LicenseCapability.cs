/*
 * Capability flags, each a distinct power of two, so they combine with |; for example Export |
 * Charts is 4 + 2048 = 2052, and None (0) means no bits set.
 */
using System;

namespace Dratanor.WebApi.Models
{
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
        Agenda200 = 512,
        Agenda500 = 1024,
        Charts = 2048,
        Gantt = 4096,
        ModifyPageObjectSizePositions = 8192,
        TranslationCounts = 16384,
        ChartEditor = 32768,
        Pro = 65536,
    }
}
