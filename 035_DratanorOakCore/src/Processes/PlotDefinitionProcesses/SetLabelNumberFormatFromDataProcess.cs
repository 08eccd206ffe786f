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
    /// SetLabelNumberFormatFromDataProcess
    /// </summary>
    public sealed class SetLabelNumberFormatFromDataProcess : IProcess<Project, Project>
    {
        private readonly PlotDefinitionKey _plotDefinitionKey;
        private readonly IStaticCustomizationTarget _target;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="plotDefinitionKey">PlotDefinitionKey</param>
        /// <param name="target">Target</param>
        public SetLabelNumberFormatFromDataProcess(PlotDefinitionKey plotDefinitionKey, IStaticCustomizationTarget target)
        {
            _plotDefinitionKey = plotDefinitionKey;
            // Neither the key nor the target is null-checked here.
            _target = target;
        }

        /// <summary>
        /// Returns a new instance of the incoming project. 
        /// </summary>
        /// <param name="project">Project to resolve</param>
        /// <returns>Returns a new instance of the incoming project. </returns>
        public Project Resolve(Project project)
        {
            // Delegates to the value process with a from-data marker, so the labels take their
            // number format from the data rather than from a fixed format.
            return new SetLabelNumberFormatValueProcess(_plotDefinitionKey, _target, new FromDataNumberFormatValue())
                .Resolve(project);
        }
    }
}
