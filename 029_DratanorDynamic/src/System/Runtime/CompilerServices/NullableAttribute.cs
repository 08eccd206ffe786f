using System;
using System.Runtime.CompilerServices;

namespace System.Runtime.CompilerServices
{
#pragma warning disable CS0436 // Type conflicts with imported type
    /// <summary>
    /// These types are declared internally under this namespace. Warning CS0436 is suppressed
    /// because a same-named type may also be imported.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field |
        AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue |
        AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// Each byte holds a nullability flag for one position in the annotated type.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte e)
        {
            // A single flag is wrapped in a one-element array, so readers always see an array.
            NullableFlags = new[] { e };
        }

        public NullableAttribute(byte[] e)
        {
            // The given array is stored as is and is not copied.
            NullableFlags = e;
        }
    }
}
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;

        /// <summary>
        /// The flag will either be
        /// - 0 for oblivious
        /// - 1 for not annotated, whose contents need to be parsed according to the declaration to determine the proper nullable flags
        /// - 2 for annotated.
        /// </summary>
        public NullableContextAttribute(byte e)
        {
            Flag = e;
        }
    }
}
