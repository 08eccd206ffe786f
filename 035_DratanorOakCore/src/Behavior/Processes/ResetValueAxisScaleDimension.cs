/*
 * Selects which value axis scale part to reset: All, Min, Max or Major.
 */
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public enum ResetValueAxisScaleDimension
    {
        All,
        Min,
        Max,
        Major,
    }
}
