/*
 * Lists chart border weights, each pinned to a fixed integer value.
 */
namespace Dratanor.PowerPoint {
    public enum BorderWeight {
        Hairline = 1,
        Medium = -4138,
        Thick = 4,
        Thin = 2
    }
}
