/*
 * Replaces a modifier in the project by key and, when that swap changes which plot definition the
 * modifier provides, also runs a legend replacement for the given page object. The modifier swap
 * runs first, so the legend step works on a project that already holds the new modifier.
 */
using Dratanor.Data.Localization;
using Dratanor.Oak.Core.DocumentModel;
using Dratanor.Oak.Core.Modification;
using Dratanor.Oak.Core.PlotRendering;
using Dratanor.Oak.Core.Processes;
using Dratanor.Oak.Core.Processes.PageObjectProcesses;
using Dratanor.Oak.Core.Modules;
namespace Dratanor.Oak.Core.Behavior.Processes
{
    public sealed class ChangeModifierProcess : IProcess<Project, Project>
    {
        private readonly LocalizationInfo _localizationInfo;
        private readonly IModifier _newModifier;
        private readonly PageObjectKey _pageObjectKey;

        public ChangeModifierProcess(PageObjectKey pageObjectKey, IModifier newModifier, LocalizationInfo localizationInfo)
        {
            _pageObjectKey = pageObjectKey;
            _newModifier = newModifier;
            _localizationInfo = localizationInfo;
        }

        public Project Resolve(Project project)
        {
            // Set from inside the visitor to keep the replaced modifier; stays null when no key
            // matches, and if several modifiers share the key the last one visited is kept.
            IModifier? oldModifier = null;
            project = project.VisitModifier(modifier =>
            {
                if (modifier.GetKey() != _newModifier.GetKey())
                {
                    return modifier;
                }

                oldModifier = modifier;

                return _newModifier;
            });

            // Legends are only touched when both old and new modifiers provide plot definitions
            // with different keys: old key A to new key B triggers the replacement, while A to A,
            // a non-provider modifier or a null oldModifier skips it.
            if (oldModifier is IPlotDefinitionProvider previousPlotDefinitionProvider &&
                _newModifier is IPlotDefinitionProvider replacementPlotDefinitionProvider &&
                previousPlotDefinitionProvider.PlotDefinition.Key !=
                replacementPlotDefinitionProvider.PlotDefinition.Key)
            {
                var replaceLegendObjectsProcess = new ReplaceLegendObjectsProcess(_pageObjectKey, _newModifier,
                    previousPlotDefinitionProvider.PlotDefinition.Key,
                    replacementPlotDefinitionProvider.PlotDefinition.Key, _localizationInfo);

                project = replaceLegendObjectsProcess.Resolve(project);
            }

            return project;
        }
    }
}
