/*
 * Values are implicit, 0 to 3 in declaration order; reordering changes them.
 */
using System.Text.Json.Serialization;

namespace Dratanor.WebApi.Models.RemoteResources.Primitives
{
    public enum RemoteResourceType
    {
        Logo,
        Icon,
        Template,
        Unknown
    }
}
