/*
 * Declares internal copies of attributes that the C# compiler recognises by full name, so language
 * features that need them still build where the target runtime library lacks these types.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    /// <summary>
    /// Marks a parameter that should receive a constant argument, optionally within the Min and Max
    /// bounds.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class ConstantExpectedAttribute : Attribute
    {
        public object? Min { get; set; }

        public object? Max { get; set; }
    }

    /// <summary>
    /// Tells the compiler that this constructor sets every required member, so callers need no
    /// object initializer for them.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class SetsRequiredMembersAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class UnscopedRefAttribute : Attribute
    {
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Marks types and members that use the required keyword.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class RequiredMemberAttribute : Attribute
    {
    }

    /// <summary>
    /// Among applicable overloads, the compiler prefers the one with the higher Priority.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    [ExcludeFromCodeCoverage]
    internal sealed class OverloadResolutionPriorityAttribute : Attribute
    {
        public OverloadResolutionPriorityAttribute(int priority) { Priority = priority; }

        public int Priority { get; }
    }

#nullable enable
    /// <summary>
    /// Marks parameters declared as ref readonly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [ExcludeFromCodeCoverage]
    internal sealed class RequiresLocationAttribute : Attribute
    {
    }
}

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// The compiler recognises this name on types embedded within an assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
