using System.Net.Http;
using System.Net.Http.Headers;
using Dratanor.Communication;
using Dratanor.Oak.Core.Testing;
using Dratanor.Serialization.Composites;
using Dratanor.Serialization.Core;
using Dratanor.Serialization.Fuzzy;
using Dratanor.Serialization.Primitives;

namespace Dratanor.Oak.Core.Communication
{
}
