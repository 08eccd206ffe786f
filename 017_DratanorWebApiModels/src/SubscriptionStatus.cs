/*
 * Values are implicit, 0, 1 and 2 in declaration order.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using JsonConverterAttribute = Newtonsoft.Json.JsonConverterAttribute;

namespace Dratanor.WebApi.Models
{
    public enum SubscriptionStatus
    {
        AutoRenewOn,
        AutoRenewOff,
        Cancelled
    }
}
