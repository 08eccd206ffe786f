/*
 * Sets the label placement on a Gantt object's style for one customization target. Resolve wraps
 * the target and the placement in a StaticCustomization and pushes it onto the style's current
 * LabelPlacement value. It then rebuilds the style with WithLabelPlacement and the Gantt object
 * with WithStyle.
 */
using System;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.Modification.Modifiers.Settings;
using Dratanor.Foundation;
using Dratanor.Oak.Core.Plotting;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetGanttLabelPlacementProcess
    /// </summary>
    public sealed class SetGanttLabelPlacementProcess : IProcess<GanttObject, GanttObject>
    {
        private readonly ILabelPlacement _labelPlacement;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructs a new instance of the SetGanttLabelPlacementProcess.
        /// </summary>
        /// <param name="labelPlacement">LabelPlacement.</param>
        public SetGanttLabelPlacementProcess(ILabelPlacement labelPlacement, IStaticCustomizationTarget target)
        {
            // Both arguments are null-checked here, so the customization built in Resolve always
            // has a non-null target and value.
            _labelPlacement = labelPlacement
                ?? throw new ArgumentNullException(nameof(labelPlacement));
            _target = target
                ?? throw new ArgumentNullException(nameof(target));
        }

        /// <summary>
        /// Resolves a new GanttObject
        /// </summary>
        /// <param name="input">The input GanttObject.</param>
        /// <returns>Resolves a new GanttObject</returns>
        public GanttObject Resolve(GanttObject input)
        {
            // The push starts from the existing LabelPlacement value rather than an empty one, so
            // earlier customizations in it are the base the new one is added to.
            return input
                .Style
                .LabelPlacement
                .Push(
                    new StaticCustomization<ILabelPlacement>(
                        _target,
                        _labelPlacement))
                .Pipe(input.Style.WithLabelPlacement)
                .Pipe(input.WithStyle);
        }
    }
}
