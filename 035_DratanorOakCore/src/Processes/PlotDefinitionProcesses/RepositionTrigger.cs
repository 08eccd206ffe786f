/*
 * Reasons for repositioning: adding either axis, moving one, or non-axis changes.
 */
namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
    {
        public enum RepositionTrigger
        {
            AddPrimaryAxis = 0,
            AddSecondaryAxis = 1,
            MoveAxis = 2,
            NonAxis = 3
        }
    }
