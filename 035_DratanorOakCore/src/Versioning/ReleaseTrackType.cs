/*
 * Lists release tracks with numeric values 10, 20 and 30; only Early and Default carry Description
 * attributes with display text.
 */
using System.ComponentModel;
using Dratanor.Serialization.Composites;
using File = System.IO.File;
using Newtonsoft.Json;

namespace Dratanor.Oak.Core.Versioning
{
    public enum ReleaseTrackType
    {
        Developer = 10,
        [Description("Early")]
        Early = 20,
        [Description("Stable (default)")]
        Default = 30,
    }
}
