using Dratanor.Data.NumberFormatting;
using Dratanor.Foundation;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.Modification.Modifiers;
using Dratanor.Oak.Core.Modification.Styling;
using Dratanor.Oak.Core.SyntaxStructure;

namespace Dratanor.Oak.Core.Processes.PlotDefinitionProcesses
{
    /// <summary>
    /// SetLabelNumberFormatProcess
    /// </summary>
    public sealed class SetLabelNumberFormatProcess : IProcess<Project, Project>
    {
        private readonly ICompositeNumberFormat _numberFormat;
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructs a new instance of the SetLabelNumberFormatProcess.
        /// </summary>
        /// <param name="plotDefinitionKey">The key for the plot definition, to contain this label.</param>
        /// <param name="target">The customization target.</param>
        /// <param name="numberFormat">The number format.</param>
        public SetLabelNumberFormatProcess(PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target, ICompositeNumberFormat numberFormat)
        {
            _plotDefinitionKey = plotDefinitionKey;
            // The format is stored without a null check; it is only wrapped and passed on.
            _numberFormat = numberFormat;
            _target = target;
        }

        /// <summary>
        /// Returns a new project
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns> Returns a new project</returns>
        public Project Resolve(Project project)
        {
            // The given format is wrapped as an actual value and passed to the shared value
            // process, which finds the plot definition by key inside the project.
            project = new SetLabelNumberFormatValueProcess(_plotDefinitionKey, _target, new ActualNumberFormatValue(_numberFormat))
                .Resolve(project);
            return project;
        }
    }
}
