/*
 * Content placeholder; ColorSchemeConverter also writes its "unknown" tag for schemes it does not
 * recognise.
 */
#nullable enable annotations
using Dratanor.WebApi.Models.Converters;
using Newtonsoft.Json;

namespace Dratanor.WebApi.Models.UserGuide
{
    public class UnknownContent : IContent
    {
        public const string TYPE = "unknown";
    }
}
