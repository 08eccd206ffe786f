/*
 * Declares an empty sealed attribute type visible only within this assembly.
 */
using System;
using System.Runtime.CompilerServices;

namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute 
    { 
    }
}
