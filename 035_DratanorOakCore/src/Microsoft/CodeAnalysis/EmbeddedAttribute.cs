#pragma warning disable

namespace Microsoft.CodeAnalysis
{
#if !Upgrade
  using System.Diagnostics.CodeAnalysis;

  [AttributeUsage(AttributeTargets.All)]
  [ExcludeFromCodeCoverage]
  internal sealed class EmbeddedAttribute : Attribute;
#endif
}
