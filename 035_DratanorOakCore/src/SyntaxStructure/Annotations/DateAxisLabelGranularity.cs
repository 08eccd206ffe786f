/*
 * Granularities run from coarsest to finest, Years 0 through Days 4.
 */
namespace Dratanor.Oak.Core.SyntaxStructure.Annotations
{
    public enum DateAxisLabelGranularity
    {
        Years = 0,

        Quarters = 1,

        Months = 2,

        Weeks = 3,

        Days = 4
    }
}
