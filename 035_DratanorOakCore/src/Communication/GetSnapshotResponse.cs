using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization.Composites;

namespace Dratanor.Oak.Core.Communication
{
}
