using System;

namespace Dratanor.Oak.Core.Environment
{
    /// <summary>
    /// X86 is 0 by implicit numbering, so default(ArchitectureType) is X86.
    /// </summary>
    public enum ArchitectureType
    {
        /// <summary>
        /// Indicates a 32 bits (int) architecture.
        /// </summary>
        X86,

        /// <summary>
        /// Indicates a 64 bits (long) architecture.
        /// </summary>
        X64
    }

}
