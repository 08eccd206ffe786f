/*
 * Target architectures with explicit values, so reordering the members leaves each number
 * unchanged.
 */
namespace Dratanor.Oak.Core.StateMachine.Models;

public enum ArchitectureType
{
    X86 = 0,
    X64 = 1,
    OsxX64 = 2,
    OsxArm64 = 3,
    WinX64 = 4,
    WinX86 = 5,
    WinArm64 = 6,
}
