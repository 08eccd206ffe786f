/*
 * Lays a long and a double over the same eight bytes; writing either one reinterprets the other's
 * bits.
 */
using System.Runtime.InteropServices;

namespace Dratanor.Data.Infrastructure.DataLayers;

[StructLayout(LayoutKind.Explicit)]
public struct LongOrDouble {
    [FieldOffset(0)]
    public long LongValue;

    [FieldOffset(0)]
    public double DoubleValue;
}
