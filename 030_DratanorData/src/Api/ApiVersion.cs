/*
 * Names the request format versions; Unknown is the zero default, V1 the only other.
 */
namespace Dratanor.Data.Api;

public enum ApiVersion {
  Unknown,
  V1
}
